/*
 * Holds the general area of one stored pallet. OffLineComfim inserts it as a single row under the
 * new ObjectID, and GetPrintDataByEngineNumber reads it back for the label data.
 */
namespace RALDATIA_SmartM.DbModels.Models
{
    /// <summary>
    /// General area of the pallet buffer.
    /// </summary>
    public class tblRecUnitData
    {
        /// <summary>
        /// GetPrintDataByEngineNumber finds this row by the newest object's id. If OffLineComfim
        /// received null unit data, no row exists, so the print lookup returns false for that
        /// pallet.
        /// </summary>
        public int ObjectID { get; set; }

        public bool PalletOccupied { get; set; }

        public int BatchNr { get; set; }

        public int BatchSize { get; set; }

        public int BatchCounter { get; set; }

        public string MainBearing1 { get; set; }

        public string MainBearing2 { get; set; }

        public int RotationServo { get; set; }

        public string InfoText { get; set; }

        public int StackPointerDMCData { get; set; }

        public int StackPointerNAData { get; set; }

        public int StackPointerQData { get; set; }

        public int PalletNr { get; set; }

        public string PalletType { get; set; }

        public string CamCylinder1 { get; set; }

        public string CamCylinder2 { get; set; }

        public string CamCylinder3 { get; set; }

        public string CamCylinder4 { get; set; }

        public string IntakeSensorWheel { get; set; }

        public string ExhaustSensorWheel { get; set; }

        public string CrankShaftSensor { get; set; }
    }
}
