using System;
using System.Collections.Generic;
using System.Text;

namespace TORBENIX.Conversion
{
    /// <summary>
    /// A string field of the receiver protocol (<see cref="MediaFileProtocol"/>): bytes as they
    /// come, the text ending at the first NUL; sent back as a field of 256 bytes.
    /// </summary>
    public class TerminatedString
    {
        public const Int32 FIELD_LENGTH = 256;

        private readonly List<Byte> _data = new List<Byte>();

        public TerminatedString()
        {
        }

        public TerminatedString(Int32 firstByte)
        {
            AddData(firstByte);
        }

        public void AddData(Int32 b)
        {
            _data.Add((Byte)b);
        }

        public void AddData(Byte[] b, Int32 offset, Int32 count)
        {
            for (Int32 i = offset; i < offset + count; i++)
                _data.Add(b[i]);
        }

        /// <summary>The text up to the first NUL.</summary>
        public String Data
        {
            get
            {
                Int32 end = _data.IndexOf(0);
                return Encoding.ASCII.GetString(_data.ToArray(), 0, end < 0 ? _data.Count : end);
            }
        }

        /// <summary>The bytes, filled up with NULs to at least 256.</summary>
        public Byte[] Bytes
        {
            get
            {
                Byte[] b = new Byte[Math.Max(FIELD_LENGTH, _data.Count)];
                _data.CopyTo(b);
                return b;
            }
        }

        public override String ToString()
        {
            return Data;
        }
    }
}
