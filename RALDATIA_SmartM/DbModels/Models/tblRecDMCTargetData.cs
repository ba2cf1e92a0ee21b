namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// One target DMC entry; AfoId and JobNo are not stored, DmcDataChecks fills them from the DMC job that uses the entry.
    /// </summary>
    public class tblRecDMCTargetData
    {
        public int ObjectID { get; set; }

        public int Offset { get; set; }

        public string StdValue { get; set; }

        public int StdValueLen { get; set; }

        public string Alt1Value { get; set; }

        public int Alt1ValueLen { get; set; }

        public string Alt2Value { get; set; }

        public int Alt2valueLen { get; set; }

        public int AfoId { get; set; }

        public int JobNo { get; set; }
    }
}
