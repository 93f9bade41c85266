/*
 * Reads and writes key/value pairs in an INI file through the Windows kernel32 private-profile
 * API. The constructor fixes the target path. A caller-supplied path is used as given; otherwise
 * the constructor uses appconfig.ini in a TYClient folder under the user's Documents folder,
 * creating it if needed. Every later read and write goes to that path.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DrareTra.Helpers
{
    public class IniHelper
    {
        /// <summary>
        /// The full file path passed to every API call; it is public, so changing it redirects
        /// later reads and writes.
        /// </summary>
        public string path;
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key,
           string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,
           string def, StringBuilder retVal, int size, string filePath);

        // 写入ini文件时的文件名
        private string _FileName = "appconfig.ini";
        /// <summary>
        /// 初始化INI文件
        /// </summary>
        /// <param name="INIPath">INI文件路径,不包括文件名，直接赋值为空字符串</param>
        public IniHelper(string INIPath = "")
        {
            this.path = INIPath;
            // 如果未对文件目录赋值 或为空时将调用赋值方法,需要返回文件目录及文件名
            if (string.IsNullOrWhiteSpace(this.path))
            {
                // Empty or whitespace-only input also falls back to the default file.
                this.path = GetFilePath();
            }
        }

        /// <summary>
        /// 获得ini文件路径（文件路径由用户创建
        /// </summary>
        /// <returns>返回文件路径包含文件名</returns>
        private string GetFilePath()
        {
            string _FilePath = "";
            //这里获得的是登陆用户的文件目录
            //（不会存在权限问题）
            string _FolderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal)+ @"\TYClient";
            _FilePath = _FolderPath + "\\" + this._FileName;
            try
            {
                // Creates the folder and an empty file up front; Close releases the handle that
                // File.Create returns.
                if (!Directory.Exists(_FolderPath))
                    Directory.CreateDirectory(_FolderPath);
                if (!System.IO.File.Exists(_FilePath))
                    File.Create(_FilePath).Close();
            }
            catch (Exception ex)
            {
                // Rethrows, so the constructor fails if the folder or file cannot be created.
                throw ex;
            }

            return _FilePath;
        }
        /// <summary>
        /// 写入INI文件
        /// </summary>
        /// <param name="Section">INI配置节</param>
        /// <param name="Key">INI配置key</param>
        /// <param name="Value">INI配置value</param>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// 读出INI文件
        /// </summary>
        /// <param name="Section">INI配置节</param>
        /// <param name="Key">INI配置key</param>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key)
        {
            // The buffer and size allow values up to 99998 characters plus the terminator, and
            // longer values are cut off. A missing section or key returns the empty default.
            StringBuilder value = new StringBuilder(99999);
            GetPrivateProfileString(Section, Key, "", value, 99999, path);
            return value.ToString();
        }

    }
}
