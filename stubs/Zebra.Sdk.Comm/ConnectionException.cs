// Stand-in for the Zebra Link-OS SDK's Zebra.Sdk.Comm (not served here).
using System;

namespace Zebra.Sdk.Comm
{
    /// <summary>
    /// Connecting to or writing to the printer failed.
    /// </summary>
    public class ConnectionException : Exception
    {
        public ConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
