// Stand-in for the station's S7 PLC: a small S7 server (ISO-on-TCP, port 102) holding DB660 and
// DB661 in memory, answering COTP connect, setup communication, Read Var and Write Var. Like an
// S7-300 or S7-1200 it grants a PDU of at most 240 bytes and refuses a read whose answer won't fit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PlcSim
{
    /// <summary>
    /// Simulated S7 PLC on the loopback address; reads or writes past a DB's end or of an unknown
    /// DB get an item error.
    /// </summary>
    public class PlcServer
    {
        private const int Port = 102;
        private const int MaxPdu = 240;
        private readonly Dictionary<int, byte[]> dbs = new Dictionary<int, byte[]>
        {
            { 660, new byte[10] },
            { 661, new byte[65534] },
        };
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private TcpListener listener;

        /// <summary>
        /// The bytes of a data block, for a test to read or fill.
        /// </summary>
        public byte[] Db(int number)
        {
            return dbs[number];
        }

        /// <summary>
        /// Starts listening and serving clients on background threads; the DBs keep their bytes
        /// across Stop and Start.
        /// </summary>
        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            TcpListener current = listener;
            new Thread(() => Accept(current)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and drops every connection.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(c => c.Close());
                clients.Clear();
            }
        }

        private void Accept(TcpListener current)
        {
            try
            {
                while (true)
                {
                    TcpClient client = current.AcceptTcpClient();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var reader = new BinaryReader(client.GetStream());
                    int pdu = MaxPdu;
                    while (true)
                    {
                        byte[] header = reader.ReadBytes(4);
                        byte[] frame = header.Concat(reader.ReadBytes(((header[2] << 8) | header[3]) - 4)).ToArray();
                        byte[] answer = frame[5] == 0xE0 ? Confirm(frame) : Answer(frame, ref pdu);
                        client.GetStream().Write(answer, 0, answer.Length);
                    }
                }
                catch (Exception)
                {
                    // The client left or the server stopped.
                }
            }
        }

        /// <summary>
        /// COTP connection confirm: the request with type CC and the references swapped.
        /// </summary>
        private static byte[] Confirm(byte[] request)
        {
            byte[] confirm = (byte[])request.Clone();
            confirm[5] = 0xD0;
            new byte[] { request[8], request[9], 0x00, 0x01 }.CopyTo(confirm, 6);
            return confirm;
        }

        /// <summary>
        /// Ack data for an S7 job (TPKT + COTP data + S7 header from byte 7); setup communication
        /// sets the connection's PDU length.
        /// </summary>
        private byte[] Answer(byte[] frame, ref int pdu)
        {
            int paramLength = (frame[13] << 8) | frame[14];
            byte function = frame[17];
            var parameters = function == 0xF0 ? frame.Skip(17).Take(paramLength).ToList() : new List<byte> { function, frame[18] };
            if (function == 0xF0)
            {
                pdu = Math.Min((frame[23] << 8) | frame[24], MaxPdu);
                parameters[6] = (byte)(pdu >> 8);
                parameters[7] = (byte)pdu;
            }
            var data = new List<byte>();
            int dataAt = 17 + paramLength;
            for (int i = 0; function != 0xF0 && i < frame[18]; i++)
            {
                int item = 19 + i * 12;
                byte size = frame[item + 3];
                int count = (frame[item + 4] << 8) | frame[item + 5];
                int address = (frame[item + 9] << 16) | (frame[item + 10] << 8) | frame[item + 11];
                lock (dbs)
                {
                    var (code, mem, start, bit) = Locate((frame[item + 6] << 8) | frame[item + 7], frame[item + 8], size, count, address);
                    if (function == 0x04)
                    {
                        Read(data, code, mem, start, bit, size, count);
                        continue;
                    }
                    if (code == 0xFF && size == 0x01)
                    {
                        mem[start] = (byte)(frame[dataAt + 4] != 0 ? mem[start] | (1 << bit) : mem[start] & ~(1 << bit));
                    }
                    else if (code == 0xFF)
                    {
                        Array.Copy(frame, dataAt + 4, mem, start, count);
                    }
                    data.Add(code);
                    int length = size == 0x01 ? 1 : count;
                    dataAt += 4 + length + length % 2;
                }
            }
            var answer = new List<byte> { 0x03, 0x00, 0, 0, 0x02, 0xF0, 0x80, 0x32, 0x03, 0x00, 0x00, frame[11], frame[12],
                (byte)(parameters.Count >> 8), (byte)parameters.Count, (byte)(data.Count >> 8), (byte)data.Count, 0x00, 0x00 };
            answer.AddRange(parameters);
            answer.AddRange(data);
            if (function == 0x04 && answer.Count - 7 > pdu)
            {
                // Error class 0x85, code 0x00: the answer is larger than the PDU.
                answer = answer.Take(19).ToList();
                answer[13] = answer[14] = answer[15] = answer[16] = 0x00;
                answer[17] = 0x85;
            }
            answer[2] = (byte)(answer.Count >> 8);
            answer[3] = (byte)answer.Count;
            return answer.ToArray();
        }

        /// <summary>
        /// Return code (0xFF ok, 0x05 out of range, 0x06 type not supported, 0x0A no such object)
        /// with the DB bytes and the byte and bit address of one item.
        /// </summary>
        private (byte Code, byte[] Mem, int Start, int Bit) Locate(int db, byte area, byte size, int count, int address)
        {
            if (area != 0x84 || !dbs.TryGetValue(db, out byte[] mem))
            {
                return (0x0A, null, 0, 0);
            }
            if (size != 0x01 && size != 0x02)
            {
                return (0x06, null, 0, 0);
            }
            int start = address >> 3;
            int length = size == 0x01 ? 1 : count;
            return (start + length > mem.Length ? (byte)0x05 : (byte)0xFF, mem, start, address & 7);
        }

        private static void Read(List<byte> data, byte code, byte[] mem, int start, int bit, byte size, int count)
        {
            if (data.Count % 2 == 1)
            {
                data.Add(0x00);
            }
            if (code != 0xFF)
            {
                data.AddRange(new byte[] { code, 0x00, 0x00, 0x00 });
            }
            else if (size == 0x01)
            {
                data.AddRange(new byte[] { 0xFF, 0x03, 0x00, 0x01, (byte)((mem[start] >> bit) & 1) });
            }
            else
            {
                data.AddRange(new byte[] { 0xFF, 0x04, (byte)((count * 8) >> 8), (byte)(count * 8) });
                data.AddRange(new ArraySegment<byte>(mem, start, count));
            }
        }
    }
}
