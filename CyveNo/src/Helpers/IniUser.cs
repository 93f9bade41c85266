/*
 * Keeps per-account settings in an INI file. The constructor settles the file path, creating the
 * default folder and an empty file when no path is given. Every getter and setter opens a fresh
 * IniHelper on that path. Entries are keyed by the static _Account, which SetAccount fills, so the
 * account is shared by all instances and must be set before the other methods are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DrareTra.Helpers;

namespace CyveNo.Helpers
{
    /// <summary>
    /// 存放用户选择的方案 with their account
    /// </summary>
    public class IniUser
    {
        /// <summary>
        /// path
        /// </summary>
        public string path;

        /// <summary>
        /// 文件名
        /// </summary>
        private string _FileName = "UserInfor.ini";

        /// <summary>
        /// 当传入字符参数时，这个参数就是Ini文件的绝对路径
        /// 传入空时使用C#代码识别路径
        /// </summary>
        /// <param name="INIPath"></param>
        public IniUser(String INIPath = "")
        {
            // A null, empty or whitespace-only argument falls back to the default file.
            path = INIPath;

            if (string.IsNullOrWhiteSpace(path))
            {
                path = GetFilePath();
            }
        }

        /// <summary>
        /// 初始化文件信息
        /// </summary>
        private string GetFilePath()
        {
            string _FilePath = "";

            try
            {
                //获取存储用户信息的文件夹路径
                string _StorageFloder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                    "\\" + Assembly.GetExecutingAssembly().GetName().Name;

                // The default path is the user's Personal folder, then a folder named after the
                // executing assembly, then UserInfor.ini inside it.
                _FilePath = _StorageFloder + "\\" + _FileName;

                //获取存储的文件夹路径
                if (!Directory.Exists(_StorageFloder))
                {
                    Directory.CreateDirectory(_StorageFloder);
                }

                //判断文件是否存在
                if (!File.Exists(_FilePath))
                {
                    // File.Create returns an open stream; disposing it at once releases the handle
                    // so that IniHelper can open the new empty file later.
                    File.Create(_FilePath).Dispose();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _FilePath;
        }

        #region Param save to the local ini file
        public static string _Account = string.Empty;
        public void SetAccount(string Account)
        {
            _Account = Account;
            IniHelper _iniHelper = new IniHelper(path);
            // Writes an empty "other" entry under the new account.
            _iniHelper.IniWriteValue(Account, "other", "");
        }

        public string GetUserChoose()
        {
            IniHelper _iniHelper = new IniHelper(path);
            return _iniHelper.IniReadValue(_Account, "SquaredChoose");
        }

        public void SetUserChoose(string SquaredChoose)
        {
            IniHelper _iniHelper = new IniHelper(path);
            _iniHelper.IniWriteValue(_Account, "SquaredChoose", SquaredChoose);
        }

        public void SetSquared1Id(string SquaredChoose)
        {
            IniHelper _iniHelper = new IniHelper(path);
            _iniHelper.IniWriteValue(_Account, "Squared1_ID", SquaredChoose);
        }

        public string GetSquared1Id()
        {
            IniHelper _iniHelper = new IniHelper(path);
            return _iniHelper.IniReadValue(_Account, "Squared1_ID");
        }

        public void SetSquared4IdList(List<string> list)
        {
            int i = 0;
            IniHelper _iniHelper = new IniHelper(path);
            // Writes one key per item, numbered from 0: a list of three writes Squared4_ID0 to
            // Squared4_ID2 and leaves any Squared4_ID3 from an earlier save in place.
            foreach (var item in list)
            {
                _iniHelper.IniWriteValue(_Account, $"Squared4_ID{i}", item);
                i++;
            }
        }

        public List<string> GetSquared4IdList()
        {
            List<string> squared4Ids = new List<string>();
            IniHelper _iniHelper = new IniHelper(path);

            // Always reads exactly four keys, Squared4_ID0 to Squared4_ID3, so the result has four
            // entries whatever was saved, and saved items beyond the fourth are not returned.
            for (int i = 0; i < 4; i++)
            {
                string Squared4_ID = _iniHelper.IniReadValue(_Account, $"Squared4_ID{i}");
                squared4Ids.Add(Squared4_ID);
            }

            return squared4Ids;
        }
        #endregion
    }
}
