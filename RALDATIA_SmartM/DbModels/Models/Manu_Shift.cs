namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// One shift; StartTime and EndTime are times of day such as 06:00.
    /// </summary>
    public class Manu_Shift
    {
        public int ShiftId { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }
    }
}
