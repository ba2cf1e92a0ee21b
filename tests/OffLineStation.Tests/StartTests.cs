/*
 * Checks start-up prerequisites. The shipped OffLineStation.exe.config must carry a non-empty
 * connection string for every name the app reads. MonitorValueChange must raise each change event
 * exactly once per real change.
 */
using System;
using System.Configuration;
using System.IO;
using OffLineStation.Tools;
using Xunit;

namespace OffLineStation.Tests
{
    /// <summary>
    /// Start-up: the shipped config and the signal monitor.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void ExeConfigHoldsEveryEntryAppReads()
        {
            // The map opens the config copied beside the test binaries by its path, not the test
            // host's own config.
            var map = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OffLineStation.exe.config") };
            Configuration cfa = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            foreach (var name in new[] { "BaseDb", "OrderDb", "Andon", "Qdata", "PrintIP", "PlcIP", "SapUser", "SapPwd", "ServerIP" })
            {
                // The entry name is the failure message, so a failing run names the missing entry.
                Assert.False(string.IsNullOrEmpty(cfa.ConnectionStrings.ConnectionStrings[name]?.ConnectionString), name);
            }
            // MainWindow appends "Connect Timeout=2;" to Qdata.
            Assert.EndsWith(";", cfa.ConnectionStrings.ConnectionStrings["Qdata"].ConnectionString);
        }

        [Fact]
        public void MonitorRaisesEachEventOnceOnChange()
        {
            var monitor = new MonitorValueChange();
            int request = 0, released = 0, work = 0, hotTest = 0, present = 0, blocked = 0, release = 0;
            monitor.OnRequestValueChanged += (s, e) => request++;
            monitor.OnPalletReleasedValueChanged += (s, e) => released++;
            monitor.OnWorkEnableValueChanged += (s, e) => work++;
            monitor.OnHotTestValueChanged += (s, e) => hotTest++;
            monitor.OnPalletExitValueChanged += (s, e) => present++;
            monitor.OnStationBlockedValueChanged += (s, e) => blocked++;
            monitor.OnRequestReleaseValueChanged += (s, e) => release++;
            // The second pass sets the same values again, and it must raise no further events.
            for (int i = 0; i < 2; i++)
            {
                monitor.IsRequest = true;
                monitor.IsPalletReleased = true;
                monitor.IsWorkEnable = true;
                monitor.IsHotTest = true;
                monitor.IsPalletRepresent = true;
                monitor.IsStationBlocked = true;
                monitor.IsRequestRelease = true;
            }
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1 }, new[] { request, released, work, hotTest, present, blocked, release });
            // The property still keeps the value it was given.
            Assert.True(monitor.IsRequest);
        }
    }
}
