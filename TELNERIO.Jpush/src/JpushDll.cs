/*
 * Declares the P/Invoke surface of a native push SDK loaded from jpush-sdk-win.dll, covering
 * setup, server addresses, registration ID, alias and tag updates, message and tag/alias
 * callbacks, and sequential-layout classes that mirror its message records. Text crosses the
 * boundary as byte arrays: StringToBytes builds zero-terminated ASCII for the inputs, and
 * BytesToString turns returned buffers back into strings.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace TELNERIO.Jpush
{
    public class JpushDll
    {
        /// <summary>
        /// The Windows loader resolves this name on the first call to any import below, so a
        /// missing DLL surfaces only then, as a DllNotFoundException.
        /// </summary>
        const string libpath = "jpush-sdk-win.dll";
        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        public static extern int init([In, MarshalAs(UnmanagedType.LPArray)]byte[] appkey, [In, MarshalAs(UnmanagedType.LPArray)]byte[] appname, [In, MarshalAs(UnmanagedType.LPArray)]byte[] workdir);

        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        public static extern void addConnectAddress([In, MarshalAs(UnmanagedType.LPArray)]byte[] ipOrHostname, int port);

        /// <summary>
        /// No calling convention is given here, so the platform default applies, which on Windows
        /// is StdCall like the other imports.
        /// </summary>
        [DllImport(libpath)]
        public static extern int runLoop();

        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        public static extern int getRegistrationID(byte[] regid);

        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        public static extern int setAliasAndTags([In, MarshalAs(UnmanagedType.LPArray)]byte[] Alias, [In, MarshalAs(UnmanagedType.LPArray)]byte[] Tags);

        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        public static extern int setAlias([In, MarshalAs(UnmanagedType.LPArray)]byte[] Alias);

        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        public static extern int setTags([In, MarshalAs(UnmanagedType.LPArray)]byte[] Tags);


        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        static extern int stopPush();

        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        static extern int resumePush();

        /// <summary>
        /// Without a MarshalAs attribute, bool is marshalled as a 4-byte Win32 BOOL, where any
        /// nonzero value reads as true.
        /// </summary>
        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        static extern bool isPushStopped();


        [StructLayout(LayoutKind.Sequential)]
        public class ExtrasInfo
        {
            public byte[] Key;
            public byte[] Value;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class CustomizeMsgInfo
        {
            public byte[] Title;
            public byte[] MsgContent;
            public int MsgContentSize;
            public byte[] ContentType;
            public ExtrasInfo[][] Extras;
            public int ExtrasNum;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class NotificationInfo
        {
            public byte[] Title;
            public byte[] Alter;
            public int AdT;
            public int NFlag;
            public ExtrasInfo[][] Extras;
            public int ExtrasNum;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class MsgInfo
        {
            public CustomizeMsgInfo CustMsgInfo;
            public NotificationInfo NotifyMsgInfo;
            public int AdId;
            public int ShowType;
            public int NOnly;
        }

        /// <summary>
        /// SizeParamIndex = 1 makes the marshaller size data from the size argument, so a call with
        /// size 12 yields a 12-byte array.
        /// </summary>
        public delegate int MsgProcCallBackFunc([MarshalAs(UnmanagedType.LPArray, SizeParamIndex =1)]byte[] data, int size);
        public delegate int TagAliasCallBackFunc([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]byte[] data, int size);

        /// <summary>
        /// The marshaller does not keep the passed delegate alive, so the caller must hold a
        /// reference to it for as long as native code may invoke it.
        /// </summary>
        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        public static extern int setTagAliasCallback(TagAliasCallBackFunc f);
        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]  
        public static extern int setMsgCallback(MsgProcCallBackFunc f);

        public struct TagAliasResult
        {
            int ErrCode;
            int Seq;
        }



        [DllImport(libpath, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        static extern int clearNotificationInfo(NotificationInfo[] p);

        [DllImport(libpath, CallingConvention = CallingConvention.StdCall)]
        static extern int clearMsgInfo(MsgInfo[] p);

        /// <summary>
        /// For example, "hi" becomes the three bytes 0x68, 0x69, 0x00. A null str also works,
        /// because concatenating null with "\0" gives just "\0", a single zero byte.
        /// </summary>
        byte[] StringToBytes(string str)
        {
            // ASCII turns every non-ASCII character into '?'; the SDK takes C strings, so a zero ends them.
            return ASCIIEncoding.ASCII.GetBytes(str + "\0");
        }

        /// <summary>
        /// The whole buffer is decoded, terminator included, so a 5-byte buffer "ab\0\0\0" gives
        /// "ab" followed by three '\0' characters.
        /// </summary>
        string BytesToString(byte[] buff)
        {
            return ASCIIEncoding.ASCII.GetString(buff);
        }



    }
}
