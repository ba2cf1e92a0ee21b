namespace OffLineStation.Tools
{
    /// <summary>
    /// PLC data blocks of the off-line station.
    /// </summary>
    public class CalrilioTagStationPlc
    {
        /// <summary>
        /// DB numbers used with SiemensPLC.
        /// </summary>
        public static class TagAddr
        {
            /// <summary>
            /// Handshake DB: signals, work enable, result byte 5, week number and print bits.
            /// </summary>
            public const int orderComlete = 660;

            /// <summary>
            /// Request buffer DB holding the pallet's 65534-byte data.
            /// </summary>
            public const int reqReadBuf = 661;
        }
    }
}
