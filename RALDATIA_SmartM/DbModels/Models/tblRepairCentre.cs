namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// Repair centre record; the label printer window only declares a collection of it.
    /// </summary>
    public class tblRepairCentre
    {
    }
}
