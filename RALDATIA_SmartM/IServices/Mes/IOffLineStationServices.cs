using System.Collections.Generic;
using RALDATIA_SmartM.DbModels.Models;

namespace RALDATIA_SmartM.IServices.Mes
{
    /// <summary>
    /// Data access of the off-line station: shifts and AFOs, the stored pallet records, the DMC
    /// check and the label print data.
    /// </summary>
    public interface IOffLineStationServices
    {
        /// <summary>
        /// All shifts.
        /// </summary>
        List<Manu_Shift> GetShiftList();

        /// <summary>
        /// All AFOs ordered by AFOID.
        /// </summary>
        List<tblAFOList> GetAfoListDatas();

        /// <summary>
        /// The newest stored object (highest ObjectID), or null.
        /// </summary>
        tblRecObjects GetRecObject(string engineNumber);

        /// <summary>
        /// A stored object with this engine number, or null.
        /// </summary>
        tblRecObjects GetEngineInfo(string engineNumber);

        /// <summary>
        /// Stores the object and all its child rows in one transaction; returns the stored object.
        /// </summary>
        (bool, string, tblRecObjects) OffLineComfim(tblRecObjects recObjects, tblRecUnitData recUnitData, List<tblRecDMCData> dmcDatas, List<tblRecDMCTargetData> dmcTargetDatas, List<tblRecSpecDataWorkJob> specDataWorkJobs, List<tblRecAfoStatusData> afoStatusDatas, List<tblRecJobStatusData> jobStatusDatas, List<tblRecScrewDriverResultData> screwDriverResultDatas, List<tblRecLeakTestData> leakTestDatas, List<tblRecPressingData> pressingDatas, List<tblRecOilData> oilDatas, List<tblRecFrictionTestData> frictionTestDatas, List<tblRecDisplaceData> displaceDatas);

        /// <summary>
        /// The object's target DMC entries paired with its DMC jobs, and its scanned DMC rows.
        /// </summary>
        (List<tblRecDMCTargetData>, List<tblRecDMCData>) DmcDataChecks(int objectId);

        /// <summary>
        /// Saves AllDMC and Remark of the object.
        /// </summary>
        (bool, string) UpdateCheckDmcData(tblRecObjects recObjects);

        /// <summary>
        /// The newest stored object with this engine number, its unit data and its sort group.
        /// </summary>
        (bool, tblSortNr, tblRecObjects, tblRecUnitData) GetPrintDataByEngineNumber(tblRecObjects recObjects);

        /// <summary>
        /// Stored objects whose engine number contains engineNo, unloaded within the two dates.
        /// </summary>
        List<tblRecObjects> GetTblRecObjects(string engineNo, string startTime, string endTime);
    }
}
