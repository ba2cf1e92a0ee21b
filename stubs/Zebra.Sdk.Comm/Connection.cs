// Stand-in for the Zebra Link-OS SDK's Zebra.Sdk.Comm (not served here): the connection types
// that CommonServices uses to send labels over raw TCP.
namespace Zebra.Sdk.Comm
{
    /// <summary>
    /// A connection to a printer.
    /// </summary>
    public interface Connection
    {
        void Open();

        void Write(byte[] data);

        void Close();
    }
}
