/*
 * Holds one screwdriver result of a stored pallet. It is stored as a row whose columns match its
 * public properties one for one, so adding a property needs a matching table column.
 */
namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Screwdriver quality record.
    /// </summary>
    public class tblRecScrewDriverResultData
    {
        public int ObjectID { get; set; }

        public int AfoId { get; set; }

        /// <summary>
        /// Db.Column writes this column name in double quotes on insert, because PostgreSQL
        /// reserves Offset.
        /// </summary>
        public int Offset { get; set; }

        public int JobNo { get; set; }

        public int TextIdentifier { get; set; }

        public int OperationType { get; set; }

        public int RepairTimesInStation { get; set; }

        public int RepairTimesInRepairCenter { get; set; }

        public int Channel { get; set; }

        public int Location { get; set; }

        public int QualityCode { get; set; }

        public float TorqueActual { get; set; }

        public float TorqueMax { get; set; }

        public float TorqueMin { get; set; }

        public int AngleActual { get; set; }

        public int AngleMax { get; set; }

        public int AngleMin { get; set; }
    }
}
