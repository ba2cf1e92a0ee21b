/*
 * Exercises SiemensPLC.Instance reads and writes against a local S7 server whose data blocks the
 * tests set and inspect as byte arrays. IClassFixture makes xUnit create PlcFixture once for the
 * class, which sets PlcIP before the server starts. xUnit runs the tests of one class one after
 * another, so the shared static link and the block contents are never touched concurrently. Each
 * test checks res afterwards, where 0 means the calls succeeded.
 */
using System;
using System.Linq;
using OffLineStation.Tools;
using PlcSim;
using RALDATIA_SmartM.Commons;
using Xunit;

namespace OffLineStation.Tests
{
    /// <summary>
    /// The stand-in PLC on 127.0.0.1:102, started once for the PLC tests.
    /// </summary>
    public class PlcFixture : IDisposable
    {
        public PlcFixture()
        {
            // PlcIP must be set before any test first reads SiemensPLC.Instance, so the link
            // connects to loopback.
            Common.PlcIP = "127.0.0.1";
            Server.Start();
        }

        public PlcServer Server { get; } = new PlcServer();

        public void Dispose()
        {
            Server.Stop();
        }
    }

    /// <summary>
    /// The S7 link as MainWindow uses it, against the stand-in PLC. All PLC tests stay in this one
    /// class because SiemensPLC.Instance is one static link.
    /// </summary>
    public class SiemensPLCTests : IClassFixture<PlcFixture>
    {
        private readonly PlcServer server;

        public SiemensPLCTests(PlcFixture fixture)
        {
            server = fixture.Server;
        }

        [Fact]
        public void WriteBitThenReadBitKeepsTheOtherBits()
        {
            // 0xA5 is 1010 0101. Setting bit 1 gives 1010 0111 (0xA7), and then clearing bit 0
            // gives 1010 0110 (0xA6). Every other bit stays as it was.
            server.Db(660)[4] = 0xA5;
            SiemensPLC plc = SiemensPLC.Instance;
            bool value = false;

            plc.WriteBit(660, 4, 1, true);
            plc.ReadBit(660, 4, 1, ref value);
            Assert.True(value);
            Assert.Equal(0xA7, server.Db(660)[4]);

            plc.WriteBit(660, 4, 0, false);
            plc.ReadBit(660, 4, 0, ref value);
            Assert.False(value);
            Assert.Equal(0xA6, server.Db(660)[4]);
            Assert.Equal(0, plc.res);
        }

        [Fact]
        public void WriteByteAndWriteIntLandInDb660()
        {
            // The 0xFF fill proves the high byte 0 of the int was really written.
            server.Db(660)[6] = 0xFF;
            server.Db(660)[7] = 0xFF;
            SiemensPLC plc = SiemensPLC.Instance;

            plc.WriteByte(CalrilioTagStationPlc.TagAddr.orderComlete, 5, 23);
            plc.WriteInt(CalrilioTagStationPlc.TagAddr.orderComlete, 6, 52);

            Assert.Equal(23, server.Db(660)[5]);
            // The int 52 lands high byte first, as 0, 52, in bytes 6 and 7.
            Assert.Equal(new byte[] { 0, 52 }, server.Db(660).Skip(6).Take(2).ToArray());
            Assert.Equal(0, plc.res);
        }

        [Fact]
        public void ReadByteDataGivesAChunkAndNullPastTheDbEnd()
        {
            // The pattern i * 7 + 1, truncated to a byte, gives each of the 255 positions a known
            // value. It is placed at offset 765 of the block behind reqReadBuf.
            byte[] expected = Enumerable.Range(0, 255).Select(i => (byte)(i * 7 + 1)).ToArray();
            expected.CopyTo(server.Db(661), 3 * 255);
            SiemensPLC plc = SiemensPLC.Instance;
            byte[] datas = new byte[] { };

            plc.ReadByteData(CalrilioTagStationPlc.TagAddr.reqReadBuf, 3 * 255, 255, ref datas);
            Assert.Equal(expected, datas);

            // Offset 65280 lies past the block end, so datas is set to null.
            plc.ReadByteData(CalrilioTagStationPlc.TagAddr.reqReadBuf, 256 * 255, 255, ref datas);
            Assert.Null(datas);
            // datas is reset, so the next null can only come from the read at 65535.
            datas = new byte[] { };
            plc.ReadByteData(CalrilioTagStationPlc.TagAddr.reqReadBuf, 257 * 255, 255, ref datas);
            Assert.Null(datas);
            Assert.Equal(0, plc.res);
        }

        [Fact]
        public void NoPlcGivesMinusOneAndInstanceConnectsOncePlcIsUp()
        {
            SiemensPLC plc = SiemensPLC.Instance;
            // Stopping the server drops the link. The write then fails with res -1, and Instance
            // keeps reporting -1 while nothing listens.
            server.Stop();
            try
            {
                plc.WriteBit(660, 4, 0, true);
                Assert.Equal(-1, plc.res);
                Assert.Equal(-1, SiemensPLC.Instance.res);
            }
            finally
            {
                // The restart sits in finally so later tests find the server again. After it,
                // Instance reconnects and res returns to 0.
                server.Start();
            }
            Assert.Equal(0, SiemensPLC.Instance.res);
        }
    }
}
