/*
 * Circular buffer: _head indexes the oldest byte, _length counts the queued bytes, and data may
 * wrap past the array end. Each copy in or out is therefore split into at most two Array.Copy
 * calls.
 */
using System;

namespace Calnevio.Decoder.Utils
{
    /// <summary>
    /// First-in first-out byte buffer that grows as needed.
    /// </summary>
    public class ByteQueue
    {
        private byte[] _buffer = new byte[2048];
        private int _head;
        private int _length;

        /// <summary>
        /// Bytes waiting to be dequeued.
        /// </summary>
        public int Length
        {
            get { return _length; }
        }

        public void Enqueue(byte[] buffer, int offset, int count)
        {
            if (_length + count > _buffer.Length)
            {
                // Grows to double the size or to the exact need, whichever is larger; for example,
                // 2048 with 1500 queued plus 1000 gives 4096. The non-removing Dequeue unwraps the
                // contents to index 0 without changing _length.
                byte[] bigger = new byte[Math.Max(_buffer.Length * 2, _length + count)];
                Dequeue(bigger, 0, _length, false);
                _buffer = bigger;
                _head = 0;
            }

            int tail = (_head + _length) % _buffer.Length;
            int first = Math.Min(count, _buffer.Length - tail);
            Array.Copy(buffer, offset, _buffer, tail, first);
            Array.Copy(buffer, offset + first, _buffer, 0, count - first);
            _length += count;
        }

        /// <summary>
        /// Moves up to count bytes into buffer and returns how many were moved.
        /// </summary>
        public int Dequeue(byte[] buffer, int offset, int count)
        {
            return Dequeue(buffer, offset, count, true);
        }

        private int Dequeue(byte[] buffer, int offset, int count, bool remove)
        {
            // Asking for more than is queued copies only what there is, and an empty queue returns
            // 0.
            count = Math.Min(count, _length);
            int first = Math.Min(count, _buffer.Length - _head);
            Array.Copy(_buffer, _head, buffer, offset, first);
            Array.Copy(_buffer, 0, buffer, offset + first, count - first);
            if (remove)
            {
                _head = (_head + count) % _buffer.Length;
                _length -= count;
            }

            return count;
        }
    }
}
