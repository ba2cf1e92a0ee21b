/*
 * Holds one friction test result of a stored pallet. It is inserted as a row whose columns match
 * the public properties one for one.
 */
namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Friction test quality record.
    /// </summary>
    public class tblRecFrictionTestData
    {
        /// <summary>
        /// OffLineComfim sets this to the id of the newly inserted tblRecObjects row before it
        /// inserts this row; until then it is zero.
        /// </summary>
        public int ObjectID { get; set; }

        public int AfoId { get; set; }

        public int Offset { get; set; }

        public int JobNo { get; set; }

        public int TextIdentifier { get; set; }

        public int OperationType { get; set; }

        public int RepairTimesInStation { get; set; }

        public int RepairTimesInRepairCenter { get; set; }

        public int Channel { get; set; }

        public int TorqueBreakaway { get; set; }

        public int AngleFinal { get; set; }

        public int TorqueMin { get; set; }

        public int TorqueActual { get; set; }

        public int TorqueMax { get; set; }
    }
}
