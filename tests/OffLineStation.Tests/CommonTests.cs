using RALDATIA_SmartM.Commons;
using Xunit;

namespace OffLineStation.Tests
{
    /// <summary>
    /// The share check that decides where raw files go and whether the restore runs.
    /// </summary>
    public class CommonTests
    {
        [Fact]
        public void PingIpAddressAnswersOnlyForAReachableHost()
        {
            // MainWindow pings the host left of the shipped share path "\\127.0.0.1\RawData".
            Assert.True(Common.PingIpAddress(@"\\127.0.0.1\RawData".Replace("\\", "").Replace("RawData", "")));
            Assert.False(Common.PingIpAddress("no-such-host.invalid"));
        }
    }
}
