/*
 * Holds one oil pressure result of a stored pallet. It is inserted under the new object's ObjectID
 * as a row whose columns match its public properties.
 */
using System;

namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Oil pressure quality record.
    /// </summary>
    public class tblRecOilData
    {
        public int ObjectID { get; set; }

        public int AfoId { get; set; }

        public int Offset { get; set; }

        public int JobNo { get; set; }

        public int TextIdentifier { get; set; }

        public int OperationType { get; set; }

        public int RepairTimesInStation { get; set; }

        public int RepairTimesInRepairCenter { get; set; }

        public float OilActual { get; set; }

        public float OilMax { get; set; }

        public decimal OilMin { get; set; }

        /// <summary>
        /// Nullable, so a record without a date is stored as NULL.
        /// </summary>
        public DateTime? OilDate { get; set; }
    }
}
