// Stand-in for the Zebra Link-OS SDK's Zebra.Sdk.Comm (not served here): sends bytes to the
// printer's raw TCP port.
using System;
using System.Net.Sockets;

namespace Zebra.Sdk.Comm
{
    /// <summary>
    /// Raw TCP connection to a printer.
    /// </summary>
    public class TcpConnection : Connection
    {
        private readonly string address;
        private readonly int port;
        private TcpClient client;

        public TcpConnection(string address, int port)
        {
            this.address = address;
            this.port = port;
        }

        /// <summary>
        /// Connects; throws ConnectionException when nobody listens.
        /// </summary>
        public void Open()
        {
            try
            {
                client = new TcpClient();
                client.Connect(address, port);
            }
            catch (Exception ex)
            {
                throw new ConnectionException("Could not connect to " + address + ":" + port + ": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Sends the bytes; throws ConnectionException when the connection is not open or breaks.
        /// </summary>
        public void Write(byte[] data)
        {
            try
            {
                client.GetStream().Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                throw new ConnectionException("Could not write to " + address + ":" + port + ": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Closes the connection; safe when Open failed.
        /// </summary>
        public void Close()
        {
            client?.Close();
            client = null;
        }
    }
}
