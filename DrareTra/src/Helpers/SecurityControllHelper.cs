/*
 * Gives the world SID full control of a folder: it reads the folder's access list, adds one allow
 * rule, and writes the list back. Any failure is only printed to the console.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace DrareTra.Helpers
{
    public class SecurityControllHelper
    {
        /// <summary>
        /// 给文件夹加上所有用户可读写的权限(子文件夹与文件继承)
        /// </summary>
        public static void AddSecurityControll2Folder(string pFolderPath)
        {
            try
            {
                DirectoryInfo _dir = new DirectoryInfo(pFolderPath);
                DirectorySecurity _security = _dir.GetAccessControl();
                // ContainerInherit plus ObjectInherit, with no propagation limits, extends the
                // rule to the subfolders and files beneath the folder.
                _security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                // The change reaches the disk only when the modified descriptor is written back
                // here.
                _dir.SetAccessControl(_security);
            }
            catch (Exception ex)
            {
                Console.WriteLine("AddSecurityControll2Folder error:" + ex.Message);
            }
        }
    }
}
