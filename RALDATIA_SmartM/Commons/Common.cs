using System;
using System.Net.NetworkInformation;

namespace RALDATIA_SmartM.Commons
{
    /// <summary>
    /// Station settings that App reads from the exe's config, and small helpers shared by the
    /// program.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Connection string of BaseDb (AFO list, shifts, sort numbers).
        /// </summary>
        public static string SqlBaseConnStr { get; set; }

        /// <summary>
        /// Connection string of OrderDb (the WIP table).
        /// </summary>
        public static string SqlOrderConnStr { get; set; }

        /// <summary>
        /// Connection string of Andon.
        /// </summary>
        public static string SqlAndonConnStr { get; set; }

        /// <summary>
        /// Connection string of Qdata (the stored pallet records).
        /// </summary>
        public static string SqlQdataConnStr { get; set; }

        /// <summary>
        /// Host of the label printer (raw TCP port 9100).
        /// </summary>
        public static string PrintIP { get; set; }

        /// <summary>
        /// Host of the S7 PLC.
        /// </summary>
        public static string PlcIP { get; set; }

        public static string SapUser { get; set; }

        public static string SapPwd { get; set; }

        /// <summary>
        /// Root of the raw-data share, from the config entry ServerIP.
        /// </summary>
        public static string ServerPath { get; set; }

        /// <summary>
        /// True when the host answers one ping within two seconds; any failure gives false.
        /// </summary>
        public static bool PingIpAddress(string host)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(host, 2000).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Converts decimal text to a 16-bit integer.
        /// </summary>
        public static short ToInt16(this string value)
        {
            return Convert.ToInt16(value);
        }

        /// <summary>
        /// Instance form of string.IsNullOrEmpty.
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// True when the given bit (0 to 7) of the byte is set.
        /// </summary>
        public static bool ByteToBool(this byte value, int bit)
        {
            return ((value >> bit) & 1) == 1;
        }
    }
}
