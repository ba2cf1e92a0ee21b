using System;

namespace OffLineStation.Tools
{
    /// <summary>
    /// S7 link to the station PLC.
    /// </summary>
    public class SiemensPLC
    {
        public static SiemensPLC Instance
        {
            get { throw new NotImplementedException(); }
        }

        public int res;

        public void ReadBit(int db, int byteAddr, int bit, ref bool value)
        {
            throw new NotImplementedException();
        }

        public void WriteBit(int db, int byteAddr, int bit, bool value)
        {
            throw new NotImplementedException();
        }

        public void WriteByte(int db, int byteAddr, byte value)
        {
            throw new NotImplementedException();
        }

        public void WriteInt(int db, int byteAddr, int value)
        {
            throw new NotImplementedException();
        }

        public void ReadByteData(int db, int start, int length, ref byte[] data)
        {
            throw new NotImplementedException();
        }

        public bool ByteToBool(byte value, int bit)
        {
            throw new NotImplementedException();
        }
    }
}
