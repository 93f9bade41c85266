/*
 * Splits an Annex B H.265 byte stream into NAL units. ExtractNals resets the scan offset and
 * buffer size, then calls FindStartCode to find each 00 00 01 and read the NAL type from the byte
 * after it. It copies the bytes up to the next start code or the end of the buffer, without the
 * start code, into an H265NalUnit. The offset, size and the length of the following start code are
 * instance state shared by both methods, so one instance must not scan two buffers at once.
 */
using System;
using System.Collections.Generic;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet.H265
{
    public class H265Transform
    {
        private int _bufferSize;
        private int _currentOffset;
        private int _nextStartCodeLength;

        public H265Transform()
        {
            _nextStartCodeLength = 3;
            LengthSize = 4;
        }

        public byte LengthSize { get; set; }

        private HevcNalType FindStartCode(byte[] buffer)
        {
            // The bound keeps offset + 3, the NAL header byte, inside the buffer.
            while (_currentOffset < _bufferSize - 3)
            {
                if (buffer[_currentOffset] == 0 && buffer[_currentOffset + 1] == 0 && buffer[_currentOffset + 2] == 1)
                {
                    // The type is bits 1–6 of the first header byte; 0x40 gives 32.
                    var nalType = ((buffer[_currentOffset + 3 ] >> 1) & 0x3f);
                    if (_currentOffset > 0)
                    {
                        // A zero before 00 00 01 makes a 4-byte start code, and that zero must
                        // then be cut from the previous NAL's tail.
                        _nextStartCodeLength = buffer[_currentOffset - 1] == 0 ? 4 : 3;
                    }
                    return (HevcNalType)nalType;
                }
                _currentOffset++;
            }
            return HevcNalType.Unknown;
        }

        public List<H265NalUnit> ExtractNals(byte[] inputBuffer)
        {
            var nalus = new List<H265NalUnit>();

            _currentOffset = 0;
            _bufferSize = inputBuffer.Length;

            var nalType = FindStartCode(inputBuffer);
            while (_currentOffset < _bufferSize - 3)
            {
                if (nalType == HevcNalType.Unknown)
                {
                    break;
                }
                if (nalType != HevcNalType.Unknown)
                {
                    var nalUnitOffset = _currentOffset;
                    // The offset steps off the current start code so the search finds the next one
                    // instead.
                    _currentOffset++;
                    FindStartCode(inputBuffer);

                    // When no further start code exists, the search stops at size − 3, and adding
                    // 3 takes the trailing bytes; for a 20-byte buffer with one NAL at 0, the copy
                    // is bytes 3 to 19.
                    if (_currentOffset == _bufferSize - 3)
                    {
                        _currentOffset += 3;
                    }
                    else if (_nextStartCodeLength == 4)
                    {
                        _currentOffset--;
                    }
                    // Skips the 3-byte start code, so the copied unit begins at its NAL header.
                    nalUnitOffset += 3;
                    var size = _currentOffset - nalUnitOffset;
                    var tmp = new byte[size];
                    Array.Copy(inputBuffer, nalUnitOffset, tmp, 0, size);
                    nalus.Add(new H265NalUnit(tmp, nalType));

                    nalType = FindStartCode(inputBuffer);
                }
            }
            return nalus;
        }
    }
}
