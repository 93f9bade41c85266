/*
 * Searches byte arrays for a fixed pattern using a per-byte skip table, and SuperSearch repeats
 * Search to reach the nth match.
 */
namespace CyveNo.Sdk
{
    public partial class BoyerMoore
    {
        int[] _jumpTable;
        byte[] _pattern;
        int _patternLength;

        public BoyerMoore() { }

        public BoyerMoore(byte[] pattern)
        {
            this.SetPattern(pattern);
        }

        public void SetPattern(byte[] pattern)
        {
            _pattern = pattern;
            _jumpTable = new int[256];
            _patternLength = _pattern.Length;
            for (int i = 0; i < 256; i++)
            {
                _jumpTable[i] = _patternLength;
            }

            // Each byte except the last gets its distance from the pattern end. For 00 00 00 01
            // the entry for 0x00 ends at 1, while 0x01 keeps 4.
            for (int i = 0; i < _patternLength - 1; i++)
            {
                _jumpTable[_pattern[i]] = _patternLength - i - 1;
            }
        }

        /// <summary>
        /// Steps one byte past each hit so overlapping matches count. With nth 2 and hits at 3 and
        /// 7 it returns 7; nth 0 acts like 1, and -1 means too few matches.
        /// </summary>
        public int SuperSearch(byte[] searchArray, int nth, int start = 0)
        {
            int offset = start;
            int count = 0;
            do
            {
                offset = this.Search(searchArray, offset);
                if (offset == -1)
                {
                    return -1;
                }
                else
                {
                    count ++;
                }
                offset ++;
            } while (count < nth);

            return offset - 1;
        }
    }
}
