namespace RALDATIA_SmartM.UiModels.VwModels
{
    /// <summary>
    /// One line of the run or alarm grid.
    /// </summary>
    public class OperatingLog
    {
        public string Context { get; set; }

        public bool IsSuccess { get; set; }

        public string Time { get; set; }
    }
}
