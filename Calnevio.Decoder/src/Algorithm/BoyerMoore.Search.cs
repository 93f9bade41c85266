using System.Collections.Generic;

namespace Calnevio.Decoder.Algorithm
{
    public partial class BoyerMoore
    {
        /// <summary>
        /// Position of the first match at or after start, or -1 (Boyer-Moore-Horspool: on a
        /// mismatch the window moves by the jump of the byte under its last position).
        /// </summary>
        public int Search(byte[] searchArray, int start = 0)
        {
            int index = start;
            int limit = searchArray.Length - _patternLength;
            while (index <= limit)
            {
                int j = _patternLength - 1;
                while (j >= 0 && _pattern[j] == searchArray[index + j])
                {
                    j--;
                }

                if (j < 0)
                {
                    return index;
                }

                index += _jumpTable[searchArray[index + _patternLength - 1]];
            }

            return -1;
        }

        /// <summary>
        /// Positions of all matches at or after start, in order; a match ends before the next
        /// one is looked for.
        /// </summary>
        public List<int> SearchAll(byte[] searchArray, int start = 0)
        {
            List<int> positions = new List<int>();
            int index = Search(searchArray, start);
            while (index >= 0)
            {
                positions.Add(index);
                index = Search(searchArray, index + _patternLength);
            }

            return positions;
        }
    }
}
