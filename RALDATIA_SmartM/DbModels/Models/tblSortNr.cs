namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Label group of a sort number; group 2 prints the crank offset labels.
    /// </summary>
    public class tblSortNr
    {
        public string SortNr { get; set; }

        public int SortNrGroup { get; set; }
    }
}
