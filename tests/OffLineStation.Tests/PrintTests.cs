/*
 * Checks that CommonServices fills the label templates under PrintTemplate and sends labels over
 * TCP. Each label getter reads its template through a path relative to the current directory, so
 * each test first points that directory at the test output folder. The expected field values are
 * built from the same engine and unit records that the getters receive. The print test gives
 * CallPrintServer a loopback listener in place of a printer. It then checks the exact bytes that
 * arrive.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using OffLineStation.Tools;
using RALDATIA_SmartM.Commons;
using RALDATIA_SmartM.DbModels.Models;
using Xunit;

namespace OffLineStation.Tests
{
    /// <summary>
    /// Label printing through CommonServices, with the templates copied beside the exe.
    /// </summary>
    public class PrintTests
    {
        /// <summary>
        /// A Wednesday in week 9 (the week count drops by one in 2026, whose 1 January is a Thursday).
        /// </summary>
        private static readonly DateTime Unloaded = new DateTime(2026, 3, 4, 14, 5, 9);

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. The directory
        /// reset undoes any change left by the missing-template test. Setting PrintIP to loopback
        /// sends CallPrintServer to this test's own listener.
        /// </summary>
        public PrintTests()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Common.PrintIP = "127.0.0.1";
        }

        private static tblRecObjects Engine()
        {
            return new tblRecObjects { EngineNumber = "DTB096141", SortNr = "012", UnLoadingTimestamp = Unloaded };
        }

        private static tblRecUnitData Unit()
        {
            return new tblRecUnitData { CrankShaftSensor = "12*34", CamCylinder1 = "A*1", CamCylinder2 = "B2", CamCylinder3 = "C3", CamCylinder4 = "D4", IntakeSensorWheel = "E5", ExhaustSensorWheel = "F6" };
        }

        /// <summary>
        /// "005" + type + " " + serial + "II" + year of the unloading date + week 09 + day 3, then the mod 43
        /// check character; the characters before the year sum to 165.
        /// </summary>
        private static string Module()
        {
            int yy = Unloaded.Year % 100;
            // For 2026, yy is 26, so the index is (165 + 2 + 6) % 43 = 173 % 43 = 1, which gives
            // the check character '1'.
            char check = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%"[(165 + yy / 10 + yy % 10) % 43];
            // yy is appended as an int, so 2026 adds "26". The result is "005DTB 096141II26093"
            // followed by the check character.
            return "005DTB 096141II" + yy + "093" + check;
        }

        [Fact]
        public void Group1LabelsFillEveryPlaceholder()
        {
            string module = CommonServices.GetEngineModuleLabel(Engine());
            string timingCover = CommonServices.GetTimingCoverLable(Engine());

            Assert.Contains("^FD" + Module() + "^FS", module);
            // Barcode "0" + serial + sort number without its leading zero + "05": digits sum to 29, 'T'.
            foreach (var field in new[] { "DTB 096 141", "04.03.26  14:05 09", "00961411205T", "12", "05-T" })
            {
                Assert.Contains("^FD" + field + "^FS", timingCover);
            }
            // A leftover "{{" would show a placeholder that no value replaced.
            Assert.DoesNotContain("{{", module + timingCover);
        }

        [Fact]
        public void Group2LabelsKeepTheRawCrankValueOnlyOnTheTimingCover()
        {
            string timingCover = CommonServices.GetTimingCoverLableType2(Engine(), Unit());
            string offsetData = CommonServices.GetOffsetDataLable(Engine(), Unit());

            // The crank value keeps its '*' here, while the offset-data label drops it and shows
            // "1234".
            Assert.Contains("^FD12*34^FS", timingCover);
            Assert.Contains("^FD00961411205T^FS", timingCover);
            // The QA field joins the module code and each unit value with '&' after the '*' is
            // removed, then ends with '='.
            Assert.Contains("^FDQA," + Module() + "&1234&A1&B2&C3&D4&E5&F6=^FS", offsetData);
            foreach (var field in new[] { Module(), "1234", "A1", "B2", "C3", "D4", "E5", "F6" })
            {
                Assert.Contains("^FD" + field + "^FS", offsetData);
            }
            Assert.DoesNotContain("{{", timingCover + offsetData);
        }

        [Fact]
        public async Task CallPrintServerSendsTheLabelsInOrder()
        {
            string module = CommonServices.GetEngineModuleLabel(Engine());
            string timingCover = CommonServices.GetTimingCoverLableType2(Engine(), Unit());
            string offsetData = CommonServices.GetOffsetDataLable(Engine(), Unit());
            var listener = new TcpListener(IPAddress.Loopback, 9100);
            listener.Start();
            try
            {
                // The accept runs on a worker task, so the connection is taken while
                // CallPrintServer blocks. ReadToEnd returns only once the client closes the
                // stream, so the labels must come over one connection in order, with no separator.
                Task<string> received = Task.Run(() =>
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                });

                Assert.True(CommonServices.CallPrintServer(module, timingCover, offsetData));
                Assert.Equal(module + timingCover + offsetData, await received);
            }
            finally
            {
                listener.Stop();
            }

            // Once the listener is stopped, nothing answers on the port, so CallPrintServer must
            // report false rather than throw.
            Assert.False(CommonServices.CallPrintServer(module));
        }

        [Fact]
        public void MissingTemplateGivesNullForThatLabel()
        {
            // The fresh folder holds only the engine-module template. The timing-cover and
            // offset-data templates are missing, so those two getters must return null while the
            // module label still builds.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "PrintTemplate"));
            File.Copy(Path.Combine("PrintTemplate", "1.5L_3&1.0L_2.txt"), Path.Combine(folder, "PrintTemplate", "1.5L_3&1.0L_2.txt"));
            try
            {
                Directory.SetCurrentDirectory(folder);
                Assert.Null(CommonServices.GetTimingCoverLable(Engine()));
                Assert.Null(CommonServices.GetOffsetDataLable(Engine(), Unit()));
                Assert.NotNull(CommonServices.GetEngineModuleLabel(Engine()));
            }
            finally
            {
                // The working directory goes back first, so the folder is no longer current when
                // it is deleted and later tests find PrintTemplate again.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                Directory.Delete(folder, true);
            }
        }
    }
}
