/*
 * Runs OffLineStationServices and SCADAServices against PostgreSQL databases named by the test
 * assembly's connection strings. Records go in through OffLineComfim, mostly by way of Store. They
 * are read back through the service's getters or by direct Dapper queries on the Qdata connection.
 * The databases are shared and are not reset between tests. Tests that seed lookup tables first
 * delete their own keys, and every assertion looks only at rows the test itself writes. The engine
 * numbers carry a per-test prefix, T1 to T6.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using Dapper;
using Npgsql;
using RALDATIA_SmartM.Commons;
using RALDATIA_SmartM.DbModels.Models;
using RALDATIA_SmartM.Services.Mes;
using Xunit;

namespace OffLineStation.Tests
{
    /// <summary>
    /// The data layer against the PostgreSQL stand-in, called as MainWindow and WndLabelPrinter
    /// call it. Every test uses its own engine numbers.
    /// </summary>
    public class OffLineStationServicesTests
    {
        private readonly OffLineStationServices service = new OffLineStationServices();

        /// <summary>
        /// xUnit builds a new instance for every test, so the static connection strings on Common
        /// are set again before each test runs.
        /// </summary>
        public OffLineStationServicesTests()
        {
            // As App does, from this assembly's config (OffLineStation.Tests.dll.config).
            Common.SqlBaseConnStr = ConfigurationManager.ConnectionStrings["BaseDb"].ConnectionString;
            Common.SqlOrderConnStr = ConfigurationManager.ConnectionStrings["OrderDb"].ConnectionString;
            Common.SqlQdataConnStr = ConfigurationManager.ConnectionStrings["Qdata"].ConnectionString;
        }

        /// <summary>
        /// Opens and disposes a connection for each call; Dapper opens a closed connection itself.
        /// </summary>
        private static void Sql(string sql, object param = null)
        {
            using (var connection = new NpgsqlConnection(Common.SqlQdataConnStr))
            {
                connection.Execute(sql, param);
            }
        }

        /// <summary>
        /// Returns the first column of the first row, converted to T.
        /// </summary>
        private static T Scalar<T>(string sql, object param)
        {
            using (var connection = new NpgsqlConnection(Common.SqlQdataConnStr))
            {
                return connection.ExecuteScalar<T>(sql, param);
            }
        }

        /// <summary>
        /// Fixes the order, shift and flag fields, sets loading one hour before unloading and uses
        /// a default unit on pallet 7. It passes the scan, target and job lists (or null) and null
        /// for the eight remaining child lists. The result is the success flag, a message and the
        /// stored object.
        /// </summary>
        private (bool, string, tblRecObjects) Store(string engine, DateTime unloaded, string sortNr = "01234", tblRecUnitData unit = null, List<tblRecSpecDataWorkJob> jobs = null, List<tblRecDMCTargetData> targets = null, List<tblRecDMCData> scans = null)
        {
            var obj = new tblRecObjects { EngineNumber = engine, SortNr = sortNr, OrderNumber = "ORD1", ScheduleType = 1, OperationType = 1, ShiftId = 3, WorkDoneOK = true, IsHotTest = 1, DataSource = 1, TLCheck = "N", AllDMC = "", LoadingTimestamp = unloaded.AddHours(-1), UnLoadingTimestamp = unloaded };
            return service.OffLineComfim(obj, unit ?? new tblRecUnitData { PalletNr = 7 }, scans, targets, jobs, null, null, null, null, null, null, null, null);
        }

        [Fact]
        public void OffLineComfimStoresObjectAndChildrenUnderNewId()
        {
            // Every child list is given, and the scan list has two entries, so every child table
            // should hold one row for the new ObjectID except tblRecDMCData, which holds two.
            var result = service.OffLineComfim(
                new tblRecObjects { EngineNumber = "T1E000001", SortNr = "01234", WorkDoneOK = true, UnLoadingTimestamp = DateTime.Now },
                new tblRecUnitData { PalletOccupied = true, CrankShaftSensor = "A*1" },
                new List<tblRecDMCData> { new tblRecDMCData { AfoId = 5, JobNo = 2, DMCResult = "X" }, new tblRecDMCData { AfoId = 6 } },
                new List<tblRecDMCTargetData> { new tblRecDMCTargetData { Offset = 15104, StdValue = "X", AfoId = 9, JobNo = 9 } },
                new List<tblRecSpecDataWorkJob> { new tblRecSpecDataWorkJob { Program = 1, OperationType = 3, Socket2 = true } },
                new List<tblRecAfoStatusData> { new tblRecAfoStatusData { AfoId = 62, CompletedTime = DateTime.Now, OK = true } },
                new List<tblRecJobStatusData> { new tblRecJobStatusData { AfoId = 62, JobNo = 1, NOK = true } },
                new List<tblRecScrewDriverResultData> { new tblRecScrewDriverResultData { TorqueActual = 12.5f, AngleMax = 90 } },
                new List<tblRecLeakTestData> { new tblRecLeakTestData { RateActual = 0.25f } },
                new List<tblRecPressingData> { new tblRecPressingData { PressActual = 3.5f } },
                new List<tblRecOilData> { new tblRecOilData { OilMin = 1.2345m, OilDate = new DateTime(2024, 5, 6, 7, 8, 9) } },
                new List<tblRecFrictionTestData> { new tblRecFrictionTestData { TorqueBreakaway = 4 } },
                new List<tblRecDisplaceData> { new tblRecDisplaceData { Count = 3, DisplaceActual = 0.5f } });

            // The message in Item2 becomes the failure text when the store fails.
            Assert.True(result.Item1, result.Item2);
            int id = result.Item3.ObjectID;
            Assert.Equal(id, Scalar<int>("SELECT MAX(ObjectID) FROM tblRecObjects WHERE EngineNumber = @E", new { E = "T1E000001" }));
            // The table order here matches the order of the expected counts below.
            var counts = new[] { "tblRecUnitData", "tblRecDMCData", "tblRecDMCTargetData", "tblRecSpecDataWorkJob", "tblRecAfoStatusData", "tblRecJobStatusData", "tblRecScrewDriverResultData", "tblRecLeakTestData", "tblRecPressingData", "tblRecOilData", "tblRecFrictionTestData", "tblRecDisplaceData" }
                .Select(t => Scalar<int>($"SELECT COUNT(*) FROM {t} WHERE ObjectID = @Id", new { Id = id }));
            Assert.Equal(new[] { 1, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }, counts);
            // These check that values come back unchanged: a decimal with four places, a float and
            // a bool.
            Assert.Equal(1.2345m, Scalar<decimal>("SELECT OilMin FROM tblRecOilData WHERE ObjectID = @Id", new { Id = id }));
            Assert.Equal(12.5f, Scalar<float>("SELECT TorqueActual FROM tblRecScrewDriverResultData WHERE ObjectID = @Id", new { Id = id }));
            Assert.True(Scalar<bool>("SELECT Socket2 FROM tblRecSpecDataWorkJob WHERE ObjectID = @Id", new { Id = id }));

            // A child row the table refuses (DMCResult longer than its column) rolls all back.
            var failed = Store("T1E000002", DateTime.Now, scans: new List<tblRecDMCData> { new tblRecDMCData { DMCResult = new string('x', 300) } });
            // A failed store returns no object and leaves no row that GetEngineInfo can find.
            Assert.False(failed.Item1);
            Assert.Null(failed.Item3);
            Assert.Null(service.GetEngineInfo("T1E000002"));
        }

        [Fact]
        public void GetRecObjectIsNewestAndGetEngineInfoFindsByNumber()
        {
            Store("T2E000001", DateTime.Now);
            Store("T2E000002", DateTime.Now);

            // The engine number passed has not been stored, yet the newest stored object
            // (T2E000002) is expected back.
            Assert.Equal("T2E000002", service.GetRecObject("T2E000003").EngineNumber);
            Assert.Equal("T2E000001", service.GetEngineInfo("T2E000001").EngineNumber);
            // An unknown engine number gives null, not an exception.
            Assert.Null(service.GetEngineInfo("T2E999999"));
        }

        [Fact]
        public void DmcDataChecksPairsDmcJobWithTargetEntryAndUpdateKeepsResult()
        {
            // With these jobs and targets, the expected single target is the second one (offset
            // 15104 + 150), tagged with AfoId 5 and JobNo 2 from the first job. The NOTUSED target
            // is not expected.
            var jobs = new List<tblRecSpecDataWorkJob>
            {
                new tblRecSpecDataWorkJob { AfoId = 5, JobNo = 2, OperationType = 3, Program = 2 },
                new tblRecSpecDataWorkJob { AfoId = 6, JobNo = 1, OperationType = 1, Program = 1 },
            };
            var targets = new List<tblRecDMCTargetData>
            {
                new tblRecDMCTargetData { Offset = 15104, StdValue = "NOTUSED", Alt1Value = "", Alt2Value = "" },
                new tblRecDMCTargetData { Offset = 15104 + 150, StdValue = "AB*12", Alt1Value = "CD", Alt2Value = "" },
            };
            var scans = new List<tblRecDMCData> { new tblRecDMCData { AfoId = 5, JobNo = 2, DMCResult = "XAB12Y" } };
            var stored = Store("T3E000001", DateTime.Now, jobs: jobs, targets: targets, scans: scans).Item3;

            var (target, scanned) = service.DmcDataChecks(stored.ObjectID);

            var entry = Assert.Single(target);
            Assert.Equal((5, 2, "AB*12", "CD", ""), (entry.AfoId, entry.JobNo, entry.StdValue, entry.Alt1Value, entry.Alt2Value));
            Assert.Equal("XAB12Y", Assert.Single(scanned).DMCResult);

            // UpdateCheckDmcData writes AllDMC and Remark of the stored row and returns (true, "")
            // on success; the values are then read back by engine number.
            stored.AllDMC = "NOK";
            stored.Remark = "can not match";
            Assert.Equal((true, ""), service.UpdateCheckDmcData(stored));
            var read = service.GetEngineInfo("T3E000001");
            Assert.Equal(("NOK", "can not match"), (read.AllDMC, read.Remark));
        }

        [Fact]
        public void GetPrintDataByEngineNumberGivesSortGroupAndUnitData()
        {
            // Deleting before inserting keeps exactly one T4S01 row with group 2, whatever earlier
            // runs left.
            Sql("DELETE FROM tblSortNr WHERE SortNr = @S; INSERT INTO tblSortNr (SortNr, SortNrGroup) VALUES (@S, 2)", new { S = "T4S01" });
            Store("T4E000001", DateTime.Now, "T4S01", new tblRecUnitData { CrankShaftSensor = "12*3", CamCylinder1 = "C1" });
            // No tblSortNr row is inserted for T4S99, and the print lookup for this engine is
            // expected to fail.
            Store("T4E000002", DateTime.Now, "T4S99");

            // Only EngineNumber is set on the query object.
            var (isOk, sortNr, recObject, unitData) = service.GetPrintDataByEngineNumber(new tblRecObjects { EngineNumber = "T4E000001" });

            Assert.True(isOk);
            Assert.Equal(2, sortNr.SortNrGroup);
            Assert.Equal("T4E000001", recObject.EngineNumber);
            Assert.Equal(("12*3", "C1"), (unitData.CrankShaftSensor, unitData.CamCylinder1));
            Assert.False(service.GetPrintDataByEngineNumber(new tblRecObjects { EngineNumber = "T4E000002" }).Item1);
        }

        [Fact]
        public void GetTblRecObjectsFiltersByEngineNumberAndDates()
        {
            // A fixed date in 2001 keeps these rows apart from the ones other tests store at the
            // current time.
            var day = new DateTime(2001, 3, 10);
            Store("T5A000001", day.AddHours(8));
            Store("T5A000002", day.AddDays(1).AddHours(23.9));
            Store("T5B000001", day.AddDays(1).AddHours(1));
            Store("T5A000003", day.AddDays(-1).AddHours(23.9));
            Store("T5A000004", day.AddDays(2));
            // Both bounds are short-date strings in the current culture, e.g. 3/10/2001 and
            // 3/11/2001 under en-US.
            string from = day.ToString("d", CultureInfo.CurrentCulture), to = day.AddDays(1).ToString("d", CultureInfo.CurrentCulture);

            // The 23:54 entry on the second day is in range, while the previous day's 23:54 entry
            // and the midnight entry two days on are not. This means the end date counts as a
            // whole day, and results come newest first by unloading time.
            Assert.Equal(new[] { "T5A000002", "T5A000001" }, service.GetTblRecObjects("T5A", from, to).Select(o => o.EngineNumber));
            // An empty engine filter returns every record in the date range, T5B000001 included.
            Assert.Equal(new[] { "T5A000002", "T5B000001", "T5A000001" }, service.GetTblRecObjects("", from, to).Select(o => o.EngineNumber));
        }

        [Fact]
        public void BaseDbListsAndWipDeletion()
        {
            // Removes rows from earlier runs so that the inserts below do not collide on their
            // keys.
            Sql("DELETE FROM tblAFOList WHERE AFOID IN (901, 902, 903); DELETE FROM Manu_Shift WHERE ShiftId = 9");
            // The AFO ids go in out of order, 903 then 901 then 902, so the next check shows that
            // the list comes back sorted by AFOID.
            foreach (int afo in new[] { 903, 901, 902 })
            {
                Sql("INSERT INTO tblAFOList (AFOID, AFOType, AFOStation) VALUES (@Id, 'R', @Station)", new { Id = afo, Station = "ST" + afo });
            }
            // The shift runs across midnight; StartTime and EndTime are expected back as the same
            // strings.
            Sql("INSERT INTO Manu_Shift (ShiftId, StartTime, EndTime) VALUES (9, '22:00', '06:00')");
            var afos = service.GetAfoListDatas();
            Assert.Equal(afos.Select(a => a.AFOID).OrderBy(a => a), afos.Select(a => a.AFOID));
            Assert.Equal("ST902", afos.Single(a => a.AFOID == 902).AFOStation);
            Assert.Contains(service.GetShiftList(), s => s.ShiftId == 9 && s.StartTime == "22:00" && s.EndTime == "06:00");

            var wip = new SCADAServices();
            foreach (string engine in new[] { "T6W000001", "T6W000002", "T6W000003" })
            {
                Sql("INSERT INTO tblWipData (EngineNumber) VALUES (@E)", new { E = engine });
            }
            // As MainWindow.RemoveFromWip does.
            wip.DeleteWipData(wip.GetWipDatas().Where(w => w.EngineNumber.Trim().Contains("T6W000002")).ToList());
            // Only the row whose trimmed number contains T6W000002 is deleted. Filtering on the
            // T6W prefix and sorting keep rows from other runs out of the comparison.
            Assert.Equal(new[] { "T6W000001", "T6W000003" }, wip.GetWipDatas().Select(w => w.EngineNumber).Where(e => e.StartsWith("T6W")).OrderBy(e => e));
        }
    }
}
