using System;
using System.Collections.Generic;
using RALDATIA_SmartM.DbModels.Models;
using RALDATIA_SmartM.IServices.Mes;

namespace RALDATIA_SmartM.Services.Mes
{
    /// <summary>
    /// Data access of the off-line station over Qdata and BaseDb.
    /// </summary>
    public class OffLineStationServices : IOffLineStationServices
    {
        public List<Manu_Shift> GetShiftList()
        {
            throw new NotImplementedException();
        }

        public List<tblAFOList> GetAfoListDatas()
        {
            throw new NotImplementedException();
        }

        public tblRecObjects GetRecObject(string engineNumber)
        {
            throw new NotImplementedException();
        }

        public tblRecObjects GetEngineInfo(string engineNumber)
        {
            throw new NotImplementedException();
        }

        public (bool, string, tblRecObjects) OffLineComfim(tblRecObjects recObjects, tblRecUnitData recUnitData, List<tblRecDMCData> dmcDatas, List<tblRecDMCTargetData> dmcTargetDatas, List<tblRecSpecDataWorkJob> specDataWorkJobs, List<tblRecAfoStatusData> afoStatusDatas, List<tblRecJobStatusData> jobStatusDatas, List<tblRecScrewDriverResultData> screwDriverResultDatas, List<tblRecLeakTestData> leakTestDatas, List<tblRecPressingData> pressingDatas, List<tblRecOilData> oilDatas, List<tblRecFrictionTestData> frictionTestDatas, List<tblRecDisplaceData> displaceDatas)
        {
            throw new NotImplementedException();
        }

        public (List<tblRecDMCTargetData>, List<tblRecDMCData>) DmcDataChecks(int objectId)
        {
            throw new NotImplementedException();
        }

        public (bool, string) UpdateCheckDmcData(tblRecObjects recObjects)
        {
            throw new NotImplementedException();
        }

        public (bool, tblSortNr, tblRecObjects, tblRecUnitData) GetPrintDataByEngineNumber(tblRecObjects recObjects)
        {
            throw new NotImplementedException();
        }

        public List<tblRecObjects> GetTblRecObjects(string engineNo, string startTime, string endTime)
        {
            throw new NotImplementedException();
        }
    }
}
