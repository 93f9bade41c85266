/*
 * Reads a Stream bit by bit, most significant bit first, for the parameter-set parsers. Bytes are
 * shifted into a 64-bit accumulator as needed, and _pointer counts how many of its low bits are
 * still unread. Each read takes bits from just below that count.
 */
using System.IO;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet
{
    public sealed class BitStreamReader
    {
        private readonly Stream _inputStream;

        /// <summary>
        /// For i from 1 to 64, entry i has its low i bits set (entry 8 is 0xFF), so masking after
        /// the shift leaves exactly the requested bits.
        /// </summary>
        private readonly ulong[] _maskLookUp;

        private ulong _buffer;
        private sbyte _pointer;

        public BitStreamReader(Stream inputStream)
        {
            _inputStream = inputStream;
            var bits = ulong.MaxValue;
            _maskLookUp = new ulong[65];
            for (var i = 0; i <= 64; i++)
            {
                _maskLookUp[i] = bits >> (64 - i);
            }
        }

        #region · Properties ·

        /// <summary>
        /// Counts only bytes still in the stream, not bits already moved into the accumulator.
        /// </summary>
        public long DataLength
        {
            get
            {
                lock (_inputStream)
                {
                    return (_inputStream.Length - _inputStream.Position);
                }
            }
        }

        public long Position
        {
            get { return _inputStream.Position; }
            set { _inputStream.Position = value; }
        }

        #endregion

        public bool NextBit()
        {
            return NextBits(1) == 1;
        }

        /// <summary>
        /// Loads whole bytes until n bits are held, then lowers _pointer by n and returns the n
        /// bits above it. Requests of up to 57 bits always fit the accumulator. Example: with
        /// unread bits 101 and next byte 0x80, NextBits(4) holds 11 bits, returns 1011 = 11 and
        /// leaves 7 bits.
        /// </summary>
        public long NextBits(int n)
        {
            while (_pointer - n < 0) read_byte();
            return (long)(_buffer >> ((_pointer -= (sbyte)n) & 0x3F)) & (long)_maskLookUp[n];
        }

        /// <summary>
        /// Like NextBits, but _pointer is unchanged, so the same bits come back on the next read;
        /// it may still pull bytes from the stream.
        /// </summary>
        internal long ShowBits(int n)
        {
            while (_pointer - n < 0) read_byte();
            return (long)(_buffer >> (_pointer - n) & _maskLookUp[n]);
        }

        private void UnGetBits(int n)
        {
            _pointer += (sbyte)n;
            return;
        }

        private void read_byte()
        {
            long c = _inputStream.ReadByte();
            // Running out of input throws instead of padding with zeros.
            if (c == -1) throw new EndOfStreamException();
            _buffer = (_buffer << 8) + (ulong)(c & 0xFF);
            _pointer += 8;
        }

        private void SkipBits(int n)
        {
            while (_pointer - n < 0) read_byte();
            _pointer -= (sbyte)n;
            return;
        }

        private void SkipBit()
        {
            while (_pointer <= 0) read_byte();
            _pointer--;
            return;
        }
        private bool IsByteAligned()
        {
            return _pointer % 8 == 0;
        }

        private void DoByteAlign()
        {
            SkipBits(_pointer % 8);
        }

        /// <summary>
        /// Bytes still held in the accumulator are returned first, and the rest is read straight
        /// from the stream.
        /// </summary>
        public byte[] GetBuffer(int n)
        {
            Precondition.Evaluate(n > 0, "Cannot read a buffer of negative size.");
            Precondition.Evaluate(IsByteAligned(), "GetBuffer can only be called on byte aligned bitstream.");
            var x = new byte[n];
            var offset = 0;
            while (_pointer != 0)
            {
                x[offset] = (byte)NextBits(8);
                offset++;
            }
            _inputStream.Read(x, offset, n - offset);
            return x;
        }

        public byte[] GetBuffer(long n)
        {
            return GetBuffer((int)n);
        }
    }
}
