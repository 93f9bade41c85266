/*
 * Turns Chinese text into uppercase pinyin initials, one letter for each input character.
 */
using System;
using System.Text;
using Microsoft.International.Converters.PinYinConverter;
using NPinyin;

namespace CyveNo.Device
{
    public class SpellHelper
    {
        /// <summary>
        /// 获得首字母
        /// </summary>
        /// <param name="strChinese"></param>
        /// <returns></returns>
        public static string GetFirstSpell(string strChinese)
        {
            try
            {
                // Null input throws here and is caught below, so both null and empty input return
                // an empty string. A failure on any single character also discards the whole
                // result.
                if (strChinese.Length == 0)
                    return string.Empty;
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < strChinese.Length; i++)
                {
                    char chr = strChinese[i];
                    sb.Append(GetSpell(chr)[0]);
                }
                return sb.ToString().ToUpper();
            }
            catch (Exception ex)
            {
                Console.WriteLine("首字母转化出错！" + ex.Message);
            }
            return string.Empty;
        }
        /// <summary>
        /// 先解决浙江、长城等多音字的问题
        /// </summary>
        /// <param name="chr"></param>
        /// <returns></returns>
        private static string GetSpell(char chr)
        {
            // If the first character of the NPinyin result is itself a Chinese character, the
            // Microsoft converter's first non-empty reading is used with its trailing tone digit
            // removed.
            string pinyinSingle = Pinyin.GetPinyin(chr);
            if (ChineseChar.IsValidChar(pinyinSingle[0]))
            {
                ChineseChar cc = new ChineseChar(pinyinSingle[0]);
                foreach (var f in cc.Pinyins)
                {
                    if (!string.IsNullOrEmpty(f))
                    {
                        return f.Remove(f.Length - 1, 1);
                    }
                }
            }
            return pinyinSingle;
        }
    }
}
