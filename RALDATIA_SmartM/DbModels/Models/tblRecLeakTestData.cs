/*
 * Holds one leak test result of a stored pallet. OffLineComfim stores it under the new object's
 * ObjectID, with one column per public property.
 */
namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Leak test quality record.
    /// </summary>
    public class tblRecLeakTestData
    {
        public int ObjectID { get; set; }

        public int AfoId { get; set; }

        /// <summary>
        /// Inserted into a column whose name is quoted, because PostgreSQL reserves Offset.
        /// </summary>
        public int Offset { get; set; }

        public int JobNo { get; set; }

        public int TextIdentifier { get; set; }

        public int OperationType { get; set; }

        public int RepairTimesInStation { get; set; }

        public int RepairTimesInRepairCenter { get; set; }

        public int Channel { get; set; }

        public float RateActual { get; set; }

        public float RateMax { get; set; }

        public float RateMin { get; set; }

        public float TestPressure { get; set; }
    }
}
