// Stand-in for ChnCharInfo (ChnCharInfo.dll of the Microsoft Visual Studio International Pack,
// namespace Microsoft.International.Converters.PinYinConverter), which NuGet does not serve here.
// It knows the CJK Unified Ideographs U+4E00-U+9FFF with all their readings, in upper case with a
// tone digit (5 for the neutral tone), the usual reading first (the table is ChineseCharTable.txt,
// built into the assembly).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        private static readonly Lazy<Dictionary<char, ReadOnlyCollection<string>>> Table =
            new Lazy<Dictionary<char, ReadOnlyCollection<string>>>(LoadTable);

        private readonly char _chineseCharacter;
        private readonly ReadOnlyCollection<string> _pinyins;

        public ChineseChar(char ch)
        {
            if (!Table.Value.TryGetValue(ch, out _pinyins))
                throw new NotSupportedException("The character is not a supported Chinese character.");
            _chineseCharacter = ch;
        }

        public char ChineseCharacter
        {
            get { return _chineseCharacter; }
        }

        public short PinyinCount
        {
            get { return (short)_pinyins.Count; }
        }

        public ReadOnlyCollection<string> Pinyins
        {
            get { return _pinyins; }
        }

        public static bool IsValidChar(char ch)
        {
            return Table.Value.ContainsKey(ch);
        }

        private static Dictionary<char, ReadOnlyCollection<string>> LoadTable()
        {
            var table = new Dictionary<char, ReadOnlyCollection<string>>();
            using (var stream = typeof(ChineseChar).Assembly.GetManifestResourceStream("ChnCharInfo.ChineseCharTable.txt"))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0 || line[0] == '#') continue;
                    var tab = line.IndexOf('\t');
                    var pinyins = new ReadOnlyCollection<string>(line.Substring(0, tab).Split(' '));
                    for (var i = tab + 1; i < line.Length; i++)
                        table[line[i]] = pinyins;
                }
            }
            return table;
        }
    }
}
