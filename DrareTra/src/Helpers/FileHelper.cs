/*
 * Local file utilities: hashing a file to lowercase hex MD5, reading a whole file into bytes or a
 * MemoryStream, writing bytes to a path, renaming by substring, and deleting a named file in a
 * folder. The rename and delete helpers join folder and name with a backslash, so they expect
 * Windows-style paths. Errors surface differently: hashing rethrows a wrapped exception, rename
 * logs its errors, delete logs only failed deletions, and the read and write helpers let
 * exceptions propagate.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DrareTra.Helpers
{
    public class FileHelper
    {
        /// <summary>
        /// 计算文件的md5值
        /// </summary>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                // FileShare.ReadWrite lets the hash be computed while another process has the file
                // open for writing.
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // "x2" gives two lowercase hex digits per byte, so the 16-byte MD5 becomes a
                    // 32-character string.
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // The caught exception is reduced to its message inside a new generic Exception.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }

        /// <summary>
        /// 文件转byte[]
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static byte[] File2Bytes(string path)
        {
            // A missing file returns an empty array rather than throwing.
            if (!File.Exists(path))
                return new byte[0];
            FileInfo fi = new FileInfo(path);
            byte[] buff = new byte[fi.Length];
            FileStream fs = fi.OpenRead();
            fs.Read(buff, 0, Convert.ToInt32(fs.Length));
            fs.Close();
            return buff;
        }

        /// <summary>
        /// byte数组 转文件
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="savepath"></param>
        public static void Bytes2File(byte[] buff, string savepath)
        {
            // Any existing file is deleted first because FileMode.CreateNew throws if the path
            // already exists.
            if (File.Exists(savepath)) File.Delete(savepath);
            FileStream fs = new FileStream(savepath, FileMode.CreateNew);
            BinaryWriter bw = new BinaryWriter(fs);
            // Writes the whole buffer; closing the writer flushes it before the underlying stream
            // is closed.
            bw.Write(buff, 0, buff.Length);
            bw.Close();
            fs.Close();
        }


        /// <summary>
        /// 文件转流
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Stream FileToStream(string path)
        {
            // 打开文件
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            // 读取文件的byte[]
            byte[] bytes = new byte[fileStream.Length];
            // The file is read in full and closed, so the returned MemoryStream holds no handle on
            // the file and starts at position 0.
            fileStream.Read(bytes, 0, bytes.Length);
            fileStream.Close();
            // 把byte[]转换成Stream
            return new MemoryStream(bytes);
        }


        /// <summary>
        /// 文件重命名
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="oldname"></param>
        /// <param name="newname"></param>
        public static void UpdateFileName(string folderPath, string oldname, string newname)
        {
            // Identical names mean there is nothing to rename.
            if (oldname == newname) return;

            try
            {
                DirectoryInfo di = new DirectoryInfo(folderPath);
                string name = oldname;
                bool isFind = false;
                int i = 0;              
                // Scans the folder for the first file whose name contains oldname and adopts that
                // full name. If nothing matches, it rescans and gives up after 101 passes, because
                // i runs from 0 to 100.
                while (isFind == false)
                {
                    foreach (FileInfo fi in di.GetFiles())
                    {
                        string fileName = fi.Name;

                        if (fileName.Contains(name))
                        {
                            name = fileName;
                            isFind = true;
                            break;
                        }
                    }
                    if (i == 100)
                        break;
                    i++;
                }
                FileInfo foundFile = new FileInfo(folderPath + "\\" + name);
                // Only the matched part of the name changes, so oldname "a_01" with newname "a_02"
                // turns "a_01.txt" into "a_02.txt". If no file matched, name is still oldname, the
                // move throws, and the error is logged.
                string renamedName = name.Replace(oldname, newname);
                foundFile.MoveTo(folderPath + "\\" + renamedName);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString(), LogType.Error);
            }
        }

        /// <summary>
        /// 删除指定路径下的指定文件
        /// </summary>
        /// <param name="directoryPath"></param>
        /// <param name="fileName"></param>
        public static void DeleteFileName(string directoryPath, string fileName)
        {
            // The folder listing is re-read on every iteration. A match requires the exact full
            // path formed by the folder, a backslash and fileName.
            for (int i = 0; i < Directory.GetFiles(directoryPath).ToList().Count; i++)
            {
                if (Directory.GetFiles(directoryPath)[i] == directoryPath + "\\" + fileName)
                {
                    try
                    {
                        File.Delete(directoryPath + "\\" + fileName);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(ex.ToString(), LogType.Error);
                        // A failed delete is logged and the scan moves on to the next index.
                        continue;
                    }
                }
            }
        }
    }
}
