using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dapper;
using RALDATIA_SmartM.Commons;
using RALDATIA_SmartM.Core.Loggers;
using RALDATIA_SmartM.DbModels.Models;
using RALDATIA_SmartM.IServices.Mes;

namespace RALDATIA_SmartM.Services.Mes
{
    /// <summary>
    /// Data access of the off-line station over Qdata and BaseDb.
    /// </summary>
    public class OffLineStationServices : IOffLineStationServices
    {
        /// <summary>
        /// The newest stored object with the engine number @EngineNumber.
        /// </summary>
        private const string NewestByEngine = "SELECT * FROM tblRecObjects WHERE ObjectID = (SELECT MAX(ObjectID) FROM tblRecObjects WHERE EngineNumber = @EngineNumber)";

        /// <summary>
        /// All shifts.
        /// </summary>
        public List<Manu_Shift> GetShiftList()
        {
            using (var connection = Db.Open("BaseDb", Common.SqlBaseConnStr))
            {
                return connection.Query<Manu_Shift>("SELECT ShiftId, StartTime, EndTime FROM Manu_Shift").ToList();
            }
        }

        /// <summary>
        /// All AFOs ordered by AFOID.
        /// </summary>
        public List<tblAFOList> GetAfoListDatas()
        {
            using (var connection = Db.Open("BaseDb", Common.SqlBaseConnStr))
            {
                return connection.Query<tblAFOList>("SELECT AFOID, AFOType, AFOStation FROM tblAFOList ORDER BY AFOID").ToList();
            }
        }

        /// <summary>
        /// The newest stored object (highest ObjectID), or null; the caller compares its engine
        /// number with the current one.
        /// </summary>
        public tblRecObjects GetRecObject(string engineNumber)
        {
            using (var connection = Db.Open("Qdata", Common.SqlQdataConnStr))
            {
                return connection.QueryFirstOrDefault<tblRecObjects>("SELECT * FROM tblRecObjects WHERE ObjectID = (SELECT MAX(ObjectID) FROM tblRecObjects)");
            }
        }

        /// <summary>
        /// A stored object with this engine number (the newest), or null.
        /// </summary>
        public tblRecObjects GetEngineInfo(string engineNumber)
        {
            using (var connection = Db.Open("Qdata", Common.SqlQdataConnStr))
            {
                return connection.QueryFirstOrDefault<tblRecObjects>(NewestByEngine, new { EngineNumber = engineNumber });
            }
        }

        /// <summary>
        /// Stores the object and all its child rows in one transaction under the object's new
        /// ObjectID; null lists count as empty. Returns (true, "", the stored object), or
        /// (false, the error, null) after a rollback.
        /// </summary>
        public (bool, string, tblRecObjects) OffLineComfim(tblRecObjects recObjects, tblRecUnitData recUnitData, List<tblRecDMCData> dmcDatas, List<tblRecDMCTargetData> dmcTargetDatas, List<tblRecSpecDataWorkJob> specDataWorkJobs, List<tblRecAfoStatusData> afoStatusDatas, List<tblRecJobStatusData> jobStatusDatas, List<tblRecScrewDriverResultData> screwDriverResultDatas, List<tblRecLeakTestData> leakTestDatas, List<tblRecPressingData> pressingDatas, List<tblRecOilData> oilDatas, List<tblRecFrictionTestData> frictionTestDatas, List<tblRecDisplaceData> displaceDatas)
        {
            try
            {
                using (var connection = Db.Open("Qdata", Common.SqlQdataConnStr))
                using (var transaction = connection.BeginTransaction())
                {
                    Db.Insert(connection, transaction, new[] { recObjects }, nameof(tblRecObjects.ObjectID));
                    int id = connection.ExecuteScalar<int>("SELECT MAX(ObjectID) FROM tblRecObjects WHERE EngineNumber = @EngineNumber", new { recObjects.EngineNumber }, transaction);
                    recObjects.ObjectID = id;
                    if (recUnitData is not null)
                    {
                        recUnitData.ObjectID = id;
                    }
                    dmcDatas?.ForEach(r => r.ObjectID = id);
                    dmcTargetDatas?.ForEach(r => r.ObjectID = id);
                    specDataWorkJobs?.ForEach(r => r.ObjectID = id);
                    afoStatusDatas?.ForEach(r => r.ObjectID = id);
                    jobStatusDatas?.ForEach(r => r.ObjectID = id);
                    screwDriverResultDatas?.ForEach(r => r.ObjectID = id);
                    leakTestDatas?.ForEach(r => r.ObjectID = id);
                    pressingDatas?.ForEach(r => r.ObjectID = id);
                    oilDatas?.ForEach(r => r.ObjectID = id);
                    frictionTestDatas?.ForEach(r => r.ObjectID = id);
                    displaceDatas?.ForEach(r => r.ObjectID = id);
                    Db.Insert(connection, transaction, recUnitData is null ? null : new[] { recUnitData });
                    Db.Insert(connection, transaction, dmcDatas);
                    Db.Insert(connection, transaction, dmcTargetDatas, nameof(tblRecDMCTargetData.AfoId), nameof(tblRecDMCTargetData.JobNo));
                    Db.Insert(connection, transaction, specDataWorkJobs);
                    Db.Insert(connection, transaction, afoStatusDatas);
                    Db.Insert(connection, transaction, jobStatusDatas);
                    Db.Insert(connection, transaction, screwDriverResultDatas);
                    Db.Insert(connection, transaction, leakTestDatas);
                    Db.Insert(connection, transaction, pressingDatas);
                    Db.Insert(connection, transaction, oilDatas);
                    Db.Insert(connection, transaction, frictionTestDatas);
                    Db.Insert(connection, transaction, displaceDatas);
                    transaction.Commit();
                    return (true, "", recObjects);
                }
            }
            catch (Exception ex)
            {
                // Disposing the uncommitted transaction rolls it back.
                LogHelper.WriteErrorLog(typeof(OffLineStationServices), "OffLineComfim: " + ex.Message);
                return (false, ex.Message, null);
            }
        }

        /// <summary>
        /// Item1: the object's target DMC entries, each paired with the DMC job (OperationType 3)
        /// whose Program n selects entry n (Offset 15104 + (n - 1) * 150), with that job's AfoId
        /// and JobNo. Item2: the object's scanned DMC rows.
        /// </summary>
        public (List<tblRecDMCTargetData>, List<tblRecDMCData>) DmcDataChecks(int objectId)
        {
            using (var connection = Db.Open("Qdata", Common.SqlQdataConnStr))
            {
                var targets = connection.Query<tblRecDMCTargetData>(
                    "SELECT t.*, j.AfoId, j.JobNo FROM tblRecDMCTargetData t INNER JOIN tblRecSpecDataWorkJob j ON j.ObjectID = t.ObjectID " +
                    "AND t.\"Offset\" = 15104 + (j.Program - 1) * 150 " +
                    "WHERE t.ObjectID = @ObjectID AND j.OperationType = 3 AND j.Program BETWEEN 1 AND 50 ORDER BY j.AfoId, j.JobNo",
                    new { ObjectID = objectId }).ToList();
                var scans = connection.Query<tblRecDMCData>("SELECT * FROM tblRecDMCData WHERE ObjectID = @ObjectID ORDER BY AfoId, JobNo", new { ObjectID = objectId }).ToList();
                return (targets, scans);
            }
        }

        /// <summary>
        /// Saves AllDMC and Remark of the object; (true, "") or (false, the error).
        /// </summary>
        public (bool, string) UpdateCheckDmcData(tblRecObjects recObjects)
        {
            try
            {
                using (var connection = Db.Open("Qdata", Common.SqlQdataConnStr))
                {
                    connection.Execute("UPDATE tblRecObjects SET AllDMC = @AllDMC, Remark = @Remark WHERE ObjectID = @ObjectID", new { recObjects.AllDMC, recObjects.Remark, recObjects.ObjectID });
                    return (true, "");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(typeof(OffLineStationServices), "UpdateCheckDmcData: " + ex.Message);
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// The newest stored object with the engine number of the given one, its unit data and the
        /// sort number row of its SortNr; isOk is false when any of them is missing.
        /// </summary>
        public (bool, tblSortNr, tblRecObjects, tblRecUnitData) GetPrintDataByEngineNumber(tblRecObjects recObjects)
        {
            tblRecObjects stored;
            tblRecUnitData unitData = null;
            tblSortNr sortNr = null;
            using (var connection = Db.Open("Qdata", Common.SqlQdataConnStr))
            {
                stored = connection.QueryFirstOrDefault<tblRecObjects>(NewestByEngine, new { recObjects.EngineNumber });
                if (stored is not null)
                {
                    unitData = connection.QueryFirstOrDefault<tblRecUnitData>("SELECT * FROM tblRecUnitData WHERE ObjectID = @ObjectID", new { stored.ObjectID });
                }
            }
            if (stored is not null)
            {
                using (var connection = Db.Open("BaseDb", Common.SqlBaseConnStr))
                {
                    sortNr = connection.QueryFirstOrDefault<tblSortNr>("SELECT SortNr, SortNrGroup FROM tblSortNr WHERE SortNr = @SortNr", new { stored.SortNr });
                }
            }
            return (stored is not null && unitData is not null && sortNr is not null, sortNr, stored, unitData);
        }

        /// <summary>
        /// Stored objects whose engine number contains engineNo (all when it is empty), unloaded
        /// from the start date 00:00 to the end of the end date, newest first. The dates are the
        /// date pickers' text in the current culture.
        /// </summary>
        public List<tblRecObjects> GetTblRecObjects(string engineNo, string startTime, string endTime)
        {
            DateTime start = DateTime.Parse(startTime, CultureInfo.CurrentCulture).Date;
            DateTime end = DateTime.Parse(endTime, CultureInfo.CurrentCulture).Date.AddDays(1);
            using (var connection = Db.Open("Qdata", Common.SqlQdataConnStr))
            {
                return connection.Query<tblRecObjects>(
                    "SELECT * FROM tblRecObjects WHERE EngineNumber LIKE @Pattern AND UnLoadingTimestamp >= @Start AND UnLoadingTimestamp < @End ORDER BY UnLoadingTimestamp DESC, ObjectID DESC",
                    new { Pattern = "%" + (engineNo ?? "").Trim() + "%", Start = start, End = end }).ToList();
            }
        }
    }
}
