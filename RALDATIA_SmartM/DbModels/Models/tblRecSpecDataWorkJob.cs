/*
 * Holds one job slot of a stored pallet. DmcDataChecks joins these rows to the target DMC entries
 * of the same ObjectID.
 */
namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// One job slot of the work area.
    /// </summary>
    public class tblRecSpecDataWorkJob
    {
        public int ObjectID { get; set; }

        public int AfoId { get; set; }

        public int JobNo { get; set; }

        public int Offset { get; set; }

        /// <summary>
        /// For a job with OperationType 3 and a Program n from 1 to 50, DmcDataChecks pairs the job
        /// with the target entry at Offset 15104 + (n - 1) * 150. For example, Program 3 gives
        /// 15404.
        /// </summary>
        public int Program { get; set; }

        public int TextIdentifier { get; set; }

        public int OperationType { get; set; }

        public bool Socket1 { get; set; }

        public bool Socket2 { get; set; }

        public bool Socket3 { get; set; }

        public bool Socket4 { get; set; }

        public int NumIterations { get; set; }

        public bool DataStorage { get; set; }

        public bool ExtSensor { get; set; }

        public bool RlsButton { get; set; }

        public int CheckJob { get; set; }

        public int CheckStation { get; set; }
    }
}
