/*
 * Reads 16- and 32-bit integers stored in big-endian byte order. Each value is read through the
 * base BinaryReader, which decodes little-endian. Its bytes are then taken back out with
 * BitConverter, reversed, and decoded again. The swap gives the big-endian value when BitConverter
 * uses little-endian order, as it does on common desktop machines.
 */
using System;
using System.Text;
using System.IO;

namespace BelraLor
{
    public class BigEndianBinaryReader : BinaryReader
    {
        public BigEndianBinaryReader(Stream stream) : base(stream) { }

        public override UInt64 ReadUInt64()
        {
            throw new NotImplementedException();
        }

        public override UInt32 ReadUInt32()
        {
            // Worked example: the stream bytes 00 00 01 02 come back from the base reader as
            // 0x02010000. GetBytes gives 00 00 01 02, reversing gives 02 01 00 00, and decoding
            // that gives 0x102, which is 258.
            UInt32 swapped = base.ReadUInt32();
            return BitConverter.ToUInt32(
              ReverseBytes(
                BitConverter.GetBytes(swapped)
              ), 0
            );
        }

        public override UInt16 ReadUInt16()
        {
            UInt16 swapped = base.ReadUInt16();
            // Works like ReadUInt32 on two bytes: the stream bytes 01 00 read as 0x0001
            // little-endian and come back as 0x0100, which is 256.
            return BitConverter.ToUInt16(
              ReverseBytes(
                BitConverter.GetBytes(swapped)
              ), 0
            );
        }

        public override string ReadString()
        {
            throw new NotImplementedException();
        }

        public override float ReadSingle()
        {
            throw new NotImplementedException();
        }

        public override sbyte ReadSByte()
        {
            throw new NotImplementedException();
        }

        public override Int64 ReadInt64()
        {
            throw new NotImplementedException();
        }

        public override Int32 ReadInt32()
        {
            // The sign comes from the first stream byte once the bytes are reversed: FF FF FF FE
            // gives -2.
            Int32 swapped = base.ReadInt32();
            return BitConverter.ToInt32(
              ReverseBytes(
                BitConverter.GetBytes(swapped)
              ), 0
            );
        }

        public override Int16 ReadInt16()
        {
            throw new NotImplementedException();
        }

        public override double ReadDouble()
        {
            throw new NotImplementedException();
        }

        public override decimal ReadDecimal()
        {
            throw new NotImplementedException();
        }

        public override char[] ReadChars(int count)
        {
            throw new NotImplementedException();
        }

        public override char ReadChar()
        {
            throw new NotImplementedException();
        }

        public override byte[] ReadBytes(int count)
        {
            throw new NotImplementedException();
        }

        public override bool ReadBoolean()
        {
            throw new NotImplementedException();
        }

        public override int Read(char[] buffer, int index, int count)
        {
            throw new NotImplementedException();
        }

        public override int Read(byte[] buffer, int index, int count)
        {
            throw new NotImplementedException();
        }

        public override int Read()
        {
            throw new NotImplementedException();
        }

        public override int PeekChar()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Swaps the array in place and returns the same array. The loop stops at Length / 2, so
        /// the middle byte of an odd-length array stays put and an empty array comes back
        /// unchanged.
        /// </summary>
        private byte[] ReverseBytes(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length / 2; i++)
            {
                byte tmp = bytes[i];
                bytes[i] = bytes[bytes.Length - (i + 1)];
                bytes[bytes.Length - (i + 1)] = tmp;
            }
            return bytes;
        }
    }
}
