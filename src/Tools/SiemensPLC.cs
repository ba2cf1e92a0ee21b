using System;
using System.IO;
using System.Net.Sockets;
using RALDATIA_SmartM.Commons;

namespace OffLineStation.Tools
{
    /// <summary>
    /// S7 link to the station PLC over ISO-on-TCP (TPKT + COTP on port 102, rack 0 slot 1):
    /// reads and writes bits and bytes of data blocks.
    /// </summary>
    public class SiemensPLC
    {
        private const int Port = 102;
        private const int TimeoutMs = 3000;
        private const byte AreaDb = 0x84;
        private const byte SizeBit = 0x01;
        private const byte SizeByte = 0x02;
        private const byte FunctionRead = 0x04;
        private const byte FunctionWrite = 0x05;

        private static readonly object instanceLock = new object();
        private static SiemensPLC instance;

        private readonly object exchangeLock = new object();
        private TcpClient client;
        private NetworkStream stream;
        private ushort pduRef;
        private int pduLength;

        private SiemensPLC()
        {
        }

        /// <summary>
        /// The one link to the PLC; connects when there is none yet or when the last exchange
        /// failed (res == -1).
        /// </summary>
        public static SiemensPLC Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new SiemensPLC();
                        instance.Connect();
                    }
                    else if (instance.res == -1)
                    {
                        instance.Connect();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// 0 after a good exchange, -1 when the connection failed or broke.
        /// </summary>
        public int res;

        /// <summary>
        /// Reads bit <paramref name="bit"/> of byte <paramref name="byteAddr"/> of the DB; the value
        /// stays as it was when the PLC refuses the item or the link fails.
        /// </summary>
        public void ReadBit(int db, int byteAddr, int bit, ref bool value)
        {
            byte[] data = Read(db, byteAddr * 8 + bit, SizeBit, 1);
            if (data != null && data.Length > 0)
            {
                value = data[0] != 0;
            }
        }

        /// <summary>
        /// Writes one bit of the DB; the other bits of that byte are left as they are.
        /// </summary>
        public void WriteBit(int db, int byteAddr, int bit, bool value)
        {
            Write(db, byteAddr * 8 + bit, SizeBit, new byte[] { (byte)(value ? 1 : 0) });
        }

        /// <summary>
        /// Writes one byte of the DB.
        /// </summary>
        public void WriteByte(int db, int byteAddr, byte value)
        {
            Write(db, byteAddr * 8, SizeByte, new byte[] { value });
        }

        /// <summary>
        /// Writes a 16-bit INT (big-endian) at the byte address of the DB.
        /// </summary>
        public void WriteInt(int db, int byteAddr, int value)
        {
            Write(db, byteAddr * 8, SizeByte, new byte[] { (byte)(value >> 8), (byte)value });
        }

        /// <summary>
        /// Reads <paramref name="length"/> bytes of the DB from <paramref name="start"/>; data is null
        /// when the PLC refuses the item (e.g. past the DB's end) or the link fails.
        /// </summary>
        public void ReadByteData(int db, int start, int length, ref byte[] data)
        {
            data = Read(db, start * 8, SizeByte, length);
        }

        /// <summary>
        /// True when the given bit (0 to 7) of the byte is set.
        /// </summary>
        public bool ByteToBool(byte value, int bit)
        {
            return value.ByteToBool(bit);
        }

        /// <summary>
        /// Opens TCP, the COTP connection and the S7 communication (asks for PDU 480, keeps the PDU
        /// length that the PLC grants); sets res.
        /// </summary>
        private void Connect()
        {
            lock (exchangeLock)
            {
                Close();
                try
                {
                    client = new TcpClient { ReceiveTimeout = TimeoutMs, SendTimeout = TimeoutMs };
                    if (!client.ConnectAsync(Common.PlcIP, Port).Wait(TimeoutMs))
                    {
                        throw new IOException("Connect timed out");
                    }
                    stream = client.GetStream();
                    // COTP connection request: TPDU size 1024, source TSAP 0x0100, destination TSAP
                    // 0x0101 (PG connection, rack 0 slot 1).
                    byte[] request = { 0x03, 0x00, 0x00, 0x16, 0x11, 0xE0, 0x00, 0x00, 0x00, 0x01, 0x00,
                        0xC0, 0x01, 0x0A, 0xC1, 0x02, 0x01, 0x00, 0xC2, 0x02, 0x01, 0x01 };
                    stream.Write(request, 0, request.Length);
                    byte[] confirm = ReadFrame();
                    if (confirm.Length < 6 || confirm[5] != 0xD0)
                    {
                        throw new IOException("No COTP connection confirm");
                    }
                    // Setup communication: one job each way, PDU length 480; the ack's parameters
                    // end with the granted PDU length.
                    var (ack, _) = Exchange(new byte[] { 0xF0, 0x00, 0x00, 0x01, 0x00, 0x01, 0x01, 0xE0 }, new byte[0]);
                    pduLength = (ack[25] << 8) | ack[26];
                    res = 0;
                }
                catch (Exception)
                {
                    Close();
                    res = -1;
                }
            }
        }

        /// <summary>
        /// Reads one item in pieces whose answers fit in the granted PDU (12 header, 2 parameter and
        /// 4 data header bytes besides the data); null when a piece gets an item error or the link
        /// fails (res -1).
        /// </summary>
        private byte[] Read(int db, int bitAddress, byte size, int count)
        {
            lock (exchangeLock)
            {
                try
                {
                    byte[] data = new byte[count];
                    for (int done = 0; done < count; done += pduLength - 18)
                    {
                        int piece = Math.Min(pduLength - 18, count - done);
                        var (answer, dataStart) = Exchange(Item(FunctionRead, db, bitAddress + done * 8, size, piece), new byte[0]);
                        res = 0;
                        if (answer[dataStart] != 0xFF)
                        {
                            return null;
                        }
                        int length = (answer[dataStart + 2] << 8) | answer[dataStart + 3];
                        if (answer[dataStart + 1] == 0x04)
                        {
                            length /= 8;
                        }
                        Array.Copy(answer, dataStart + 4, data, done, length);
                    }
                    return data;
                }
                catch (Exception)
                {
                    Close();
                    res = -1;
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes one item; an item error keeps the link, a failed link sets res -1.
        /// </summary>
        private void Write(int db, int bitAddress, byte size, byte[] values)
        {
            lock (exchangeLock)
            {
                try
                {
                    int bits = size == SizeBit ? 1 : values.Length * 8;
                    byte[] data = new byte[4 + values.Length];
                    data[1] = (byte)(size == SizeBit ? 0x03 : 0x04);
                    data[2] = (byte)(bits >> 8);
                    data[3] = (byte)bits;
                    values.CopyTo(data, 4);
                    Exchange(Item(FunctionWrite, db, bitAddress, size, values.Length), data);
                    res = 0;
                }
                catch (Exception)
                {
                    Close();
                    res = -1;
                }
            }
        }

        /// <summary>
        /// Read Var / Write Var parameter block with one DB item (S7ANY addressing).
        /// </summary>
        private static byte[] Item(byte function, int db, int bitAddress, byte size, int count)
        {
            return new byte[] { function, 0x01, 0x12, 0x0A, 0x10, size, (byte)(count >> 8), (byte)count,
                (byte)(db >> 8), (byte)db, AreaDb, (byte)(bitAddress >> 16), (byte)(bitAddress >> 8), (byte)bitAddress };
        }

        /// <summary>
        /// Sends one S7 job and returns the ack's S7 PDU with the offset of its data block; throws on
        /// a broken link or a refused job. Callers hold exchangeLock.
        /// </summary>
        private (byte[] Answer, int DataStart) Exchange(byte[] parameters, byte[] data)
        {
            if (stream == null)
            {
                throw new IOException("Not connected");
            }
            pduRef++;
            int length = 7 + 10 + parameters.Length + data.Length;
            byte[] frame = new byte[length];
            byte[] head = { 0x03, 0x00, (byte)(length >> 8), (byte)length, 0x02, 0xF0, 0x80,
                0x32, 0x01, 0x00, 0x00, (byte)(pduRef >> 8), (byte)pduRef,
                (byte)(parameters.Length >> 8), (byte)parameters.Length, (byte)(data.Length >> 8), (byte)data.Length };
            head.CopyTo(frame, 0);
            parameters.CopyTo(frame, 17);
            data.CopyTo(frame, 17 + parameters.Length);
            stream.Write(frame, 0, frame.Length);

            byte[] answer = ReadFrame();
            // TPKT (4) + COTP data (3), then the S7 ack header (12) with error class and code.
            if (answer.Length < 19 || answer[7] != 0x32 || answer[8] != 0x03
                || answer[17] != 0 || answer[18] != 0 || ((answer[11] << 8) | answer[12]) != pduRef)
            {
                throw new IOException("PLC refused the job");
            }
            int paramLength = (answer[13] << 8) | answer[14];
            return (answer, 19 + paramLength);
        }

        /// <summary>
        /// Reads one whole TPKT frame.
        /// </summary>
        private byte[] ReadFrame()
        {
            byte[] header = ReadExactly(4);
            int length = (header[2] << 8) | header[3];
            if (header[0] != 0x03 || length < 7)
            {
                throw new IOException("Bad TPKT frame");
            }
            byte[] frame = new byte[length];
            header.CopyTo(frame, 0);
            ReadExactly(length - 4).CopyTo(frame, 4);
            return frame;
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0; done < count;)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read <= 0)
                {
                    throw new IOException("Connection closed");
                }
                done += read;
            }
            return buffer;
        }

        private void Close()
        {
            client?.Close();
            client = null;
            stream = null;
        }
    }
}
