/*
 * Holds one displacement measurement of a stored pallet. OffLineComfim inserts it under the new
 * object's ObjectID, one column per public property.
 */
namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Displacement quality record.
    /// </summary>
    public class tblRecDisplaceData
    {
        public int ObjectID { get; set; }

        public int AfoId { get; set; }

        /// <summary>
        /// Db.Column puts this column name in double quotes in every insert, because PostgreSQL
        /// reserves Offset.
        /// </summary>
        public int Offset { get; set; }

        public int JobNo { get; set; }

        public int TextIdentifier { get; set; }

        public int OperationType { get; set; }

        public int RepairTimesInStation { get; set; }

        public int RepairTimesInRepairCenter { get; set; }

        public int Count { get; set; }

        public float DisplaceActual { get; set; }

        public float DisplaceMin { get; set; }

        public float DisplaceMax { get; set; }
    }
}
