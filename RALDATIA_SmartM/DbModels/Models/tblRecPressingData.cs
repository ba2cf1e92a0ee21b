/*
 * Holds one press-fit result of a stored pallet. OffLineComfim inserts it, with one column per
 * public property, under the new ObjectID.
 */
namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Press-fit quality record.
    /// </summary>
    public class tblRecPressingData
    {
        /// <summary>
        /// Zero until OffLineComfim copies in the id that the header row received.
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

        public float PressActual { get; set; }

        public float PressMax { get; set; }

        public float PressMin { get; set; }
    }
}
