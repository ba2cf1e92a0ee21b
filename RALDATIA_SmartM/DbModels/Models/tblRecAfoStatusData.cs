/*
 * Holds one row per AFO of a stored pallet. OffLineComfim gives it the new object's ObjectID and
 * inserts every public property as a column of the table of the same name.
 */
using System;

namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Status, operator and completion time of one AFO.
    /// </summary>
    public class tblRecAfoStatusData
    {
        public int ObjectID { get; set; }

        public int AfoId { get; set; }

        public int Offset { get; set; }

        public string OperatorID { get; set; }

        public int CycleTime { get; set; }

        /// <summary>
        /// Nullable, so a row with no completion time is stored as NULL.
        /// </summary>
        public DateTime? CompletedTime { get; set; }

        public bool OK { get; set; }

        public bool NOK { get; set; }

        public bool OKset { get; set; }

        public bool NOKset { get; set; }
    }
}
