/*
 * Stores each user account's split-screen choices in an INI file. The constructor takes a given
 * path or falls back to UserInfor.ini in a folder named after the executing assembly under the
 * user's Personal folder, creating the folder and an empty file when missing. SetAccount records
 * the account in a static field shared by every instance, and every getter and setter reads or
 * writes keys in the INI section named by that account. SetAccount should therefore be called
 * before the other methods, and every call opens the file through a new IniHelper.
 */
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using DrareTra.Helpers;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 用户应用配置文件管理
    /// </summary>
    public class IniUser
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="INIPath"></param>
        public IniUser(string INIPath = "")
        {
            // Null, empty or whitespace-only paths all fall back to the default location.
            this.path = INIPath;
            if (string.IsNullOrWhiteSpace(this.path))
            {
                this.path = GetFilePath();
            }
        }

        /// <summary>
        /// 获取配置文件路径
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private string GetFilePath()
        {
            // For example, with an assembly named App, this returns <Personal>\App\UserInfor.ini.
            string filepath = "";
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                // _FileName is a field initializer, so it is already set when the constructor body
                // calls this method.
                filepath = path + @"\" + _FileName;
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                if (!System.IO.File.Exists(filepath))
                {
                    // Dispose closes the handle that File.Create returns, so the empty file is not
                    // left open when IniHelper later uses it.
                    System.IO.File.Create(filepath).Dispose();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return filepath;
        }

        /// <summary>
        /// 设置当前账号的Ini配置文件项(选中分屏模式)
        /// </summary>
        /// <param name="Account"></param>
        public void SetAccount(string Account)
        {
            // _Account is static, so this changes the section used by every IniUser instance, not
            // only this one.
            _Account = Account;
            //创建配置文件节点项
            IniHelper helper = new IniHelper(path);
            // Writing the placeholder key "other" makes the account's section exist in the file.
            helper.IniWriteValue(Account, "other", "");
        }

        /// <summary>
        /// 获取当前账号的配置文件指定分屏模式
        /// </summary>
        /// <returns></returns>
        public string GetUserChoose()
        {
            IniHelper helper = new IniHelper(path);
            return helper.IniReadValue(_Account, "SquaredChoose");
        }

        /// <summary>
        /// 设置当前账号的Ini配置文件指定分屏模式
        /// </summary>
        /// <param name="SquaredChoose"></param>
        public void SetUserChoose(string SquaredChoose)
        {
            IniHelper helper = new IniHelper(path);
            helper.IniWriteValue(_Account, "SquaredChoose", SquaredChoose);
        }

        /// <summary>
        /// 设置当前账号的Ini配置文件指定1分屏模式节点
        /// </summary>
        /// <param name="SquaredChoose"></param>
        public void SetSquared1Id(string SquaredChoose)
        {
            IniHelper helper = new IniHelper(path);
            helper.IniWriteValue(_Account, "Squared1_ID", SquaredChoose);
        }

        /// <summary>
        /// 获取当前账号的Ini配置文件1分屏模式节点
        /// </summary>
        public string GetSquared1Id()
        {
            IniHelper helper = new IniHelper(path);
            return helper.IniReadValue(_Account, "Squared1_ID");
        }

        /// <summary>
        /// 设置当前账号的Ini配置文件指定4分屏模式节点
        /// </summary>
        /// <param name="list"></param>
        public void SetSquared4IdList(List<string> list)
        {
            // Writes keys Squared4_ID0, Squared4_ID1 and so on in list order. A list of 2 writes
            // only ID0 and ID1, so ID2 and ID3 keep their earlier values.
            int i = 0; ;
            IniHelper helper = new IniHelper(path);
            foreach (var item in list)
            {
                helper.IniWriteValue(_Account, string.Format("Squared4_ID{0}", i), item);
                i++;
            }
        }

        /// <summary>
        /// 获取当前账号的Ini配置文件指定4分屏模式节点
        /// </summary>
        public List<string> GetSquared4IdList()
        {
            List<string> rs = new List<string>();
            IniHelper helper = new IniHelper(path);
            // Always returns exactly four entries, read from keys Squared4_ID0 to Squared4_ID3,
            // whatever count was last written.
            for (int i = 0; i < 4; i++)
            {
                rs.Add(helper.IniReadValue(_Account, string.Format("Squared4_ID{0}", i)));
            }
            return rs;
        }
        public string path;
        private string _FileName = "UserInfor.ini";
        /// <summary>
        /// Static and public, and shared by every instance and any caller. SetAccount is the only
        /// method here that assigns it.
        /// </summary>
        public static string _Account = string.Empty;
    }
}
