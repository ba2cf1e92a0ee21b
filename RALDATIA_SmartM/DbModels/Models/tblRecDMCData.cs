/*
 * Holds one scanned DMC row of a stored pallet. DmcDataChecks reads these rows by ObjectID,
 * ordered by AfoId and JobNo, and returns them beside the pallet's target entries.
 */
namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// One scanned DMC record.
    /// </summary>
    public class tblRecDMCData
    {
        public int ObjectID { get; set; }

        public int AfoId { get; set; }

        public int Offset { get; set; }

        public int JobNo { get; set; }

        public int TextIdentifier { get; set; }

        public int OperationType { get; set; }

        public int ScanCounter { get; set; }

        public int RepairTimesInStation { get; set; }

        public int RepairTimesInRepairCenter { get; set; }

        public string DMCResult { get; set; }
    }
}
