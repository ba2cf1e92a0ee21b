namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// One engine in the line's work in process.
    /// </summary>
    public class tblWipData
    {
        public string EngineNumber { get; set; }
    }
}
