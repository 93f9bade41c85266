/*
 * Builds a bad-character jump table for a byte pattern and finds the nth place that pattern occurs
 * in a byte array, calling Search repeatedly.
 */
namespace Calnevio.Decoder.Algorithm
{
    public partial class BoyerMoore
    {
        private int[] _jumpTable;
        private byte[] _pattern;
        private int _patternLength;

        public BoyerMoore()
        {

        }

        public BoyerMoore(byte[] pattern)
        {
            SetPattern(pattern);
        }

        public void SetPattern(byte[] pattern)
        {
            _pattern = pattern;
            _jumpTable = new int[256];
            _patternLength = _pattern.Length;
            //初始化跳转表
            for (int i = 0; i < 256; i++)
            {
                _jumpTable[i] = _patternLength;
            }
            // Each byte except the last gets its distance to the pattern's end, and later
            // occurrences overwrite earlier ones: {1,2,1,3} maps 1 to 1 and 2 to 2, while 3 keeps
            // 4.
            for (int i = 0; i < _patternLength - 1; i++)
            {
                _jumpTable[_pattern[i]] = _patternLength - i - 1;
            }
        }

        /// <summary>  
        /// 超强匹配，查找第 nth 个匹配的位置
        /// </summary>  
        public int SuperSearch(byte[] searchArray, int nth, int start = 0)
        {
            var index = start;
            var count = 0;
            // The loop runs at least once, so nth of zero or less returns the first match;
            // stepping one past each hit lets overlapping matches count.
            do
            {
                index = Search(searchArray, index);
                if (index == -1)
                {
                    return -1;
                }
                count++;
                index++;
            } while (count < nth);
            return index - 1;
        }
    }
}
