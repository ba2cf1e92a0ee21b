namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Status of one job of an AFO.
    /// </summary>
    public class tblRecJobStatusData
    {
        public int ObjectID { get; set; }

        public int AfoId { get; set; }

        public int JobNo { get; set; }

        public int Offset { get; set; }

        public bool OK { get; set; }

        public bool NOK { get; set; }

        public bool OKset { get; set; }

        public bool NOKset { get; set; }
    }
}
