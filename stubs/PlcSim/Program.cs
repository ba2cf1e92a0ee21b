// Stand-in for the station's S7 PLC: runs the simulated PLC by hand until Enter is pressed.
using System;

namespace PlcSim
{
    /// <summary>
    /// Starts the simulated PLC on 127.0.0.1:102.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var server = new PlcServer();
            server.Start();
            Console.WriteLine("S7 stand-in listening on 127.0.0.1:102 (DB660, DB661); Enter stops it.");
            Console.ReadLine();
            server.Stop();
        }
    }
}
