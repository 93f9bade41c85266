/*
 * Builds one zip archive from a list of files and a list of directories, with UTF-8 entry names,
 * using DotNetZip. Paths that do not exist are skipped. The archive is split into segments only
 * when a positive size is given.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ionic.Zip;

namespace CyveNo.Function
{
    /// <summary>
    /// 打包日志等文件：单个文件放在压缩包根目录，目录整体放入；压缩包按分卷大小拆分
    /// </summary>
    public static class FileCompressZipHelper
    {
        /// <summary>
        /// 分卷大小单位
        /// </summary>
        public enum ZipDataUnit
        {
            KB,
            MB,
            GB
        }

        /// <summary>
        /// 压缩 files 与 dirs 到 zipFilePath；每个分卷最多 size 个 unit，size 不大于 0 时不分卷。
        /// 不存在的文件或目录跳过。
        /// </summary>
        public static void Compress(List<string> files, List<string> dirs, string zipFilePath, ZipDataUnit unit, int size)
        {
            using (ZipFile zip = new ZipFile(Encoding.UTF8))
            {
                if (files != null)
                {
                    foreach (string file in files)
                    {
                        if (File.Exists(file))
                        {
                            // An empty directory path puts the file at the archive root under its
                            // own name.
                            zip.AddFile(file, "");
                        }
                    }
                }
                if (dirs != null)
                {
                    foreach (string dir in dirs)
                    {
                        if (Directory.Exists(dir))
                        {
                            // The entry folder is the directory's last path segment after trailing
                            // slashes are trimmed: "C:\logs\app\" goes in as "app".
                            zip.AddDirectory(dir, Path.GetFileName(dir.TrimEnd('\\', '/')));
                        }
                    }
                }
                if (size > 0)
                {
                    long unitBytes = unit == ZipDataUnit.KB ? 1024L : unit == ZipDataUnit.MB ? 1024L * 1024 : 1024L * 1024 * 1024;
                    long segment = unitBytes * size;
                    // The segment byte count is capped at int.MaxValue: 5 MB gives 5242880, while
                    // 4 GB gives 4294967296, which is over the cap and becomes 2147483647.
                    zip.MaxOutputSegmentSize = segment > int.MaxValue ? int.MaxValue : (int)segment;
                }
                zip.Save(zipFilePath);
            }
        }
    }
}
