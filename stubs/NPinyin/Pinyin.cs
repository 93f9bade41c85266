// Stand-in for NPinyin (NPinyin.dll, pinyin of Chinese characters), which NuGet does not serve
// here. Like NPinyin it knows the 6763 characters of GB2312, each under one toneless reading
// (the table is PinyinTable.txt, built into the assembly); any other character comes back as is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NPinyin
{
    public static class Pinyin
    {
        private static readonly Lazy<Dictionary<char, string>> Table = new Lazy<Dictionary<char, string>>(LoadTable);

        /// <summary>The lower-case pinyin of a character without tone, "lv" for lü; a character
        /// outside the table is returned as a string of itself.</summary>
        public static string GetPinyin(char ch)
        {
            string pinyin;
            return Table.Value.TryGetValue(ch, out pinyin) ? pinyin : ch.ToString();
        }

        private static Dictionary<char, string> LoadTable()
        {
            var table = new Dictionary<char, string>();
            using (var stream = typeof(Pinyin).Assembly.GetManifestResourceStream("NPinyin.PinyinTable.txt"))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0 || line[0] == '#') continue;
                    var tab = line.IndexOf('\t');
                    var pinyin = line.Substring(0, tab);
                    for (var i = tab + 1; i < line.Length; i++)
                        table[line[i]] = pinyin;
                }
            }
            return table;
        }
    }
}
