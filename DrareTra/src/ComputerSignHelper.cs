/*
 * Gathers hardware, operating system, network and load figures from WMI, Win32 calls, performance
 * counters and DNS, and turns a set of hardware identifiers into a hashed machine fingerprint.
 * sFingerPrint calls UUID, CpuId, BiosId, BaseId, DiskId, VideoId and MacId, joins their labelled
 * results, hashes the text with MD5 through GetHash and GetHexString, and caches the result in a
 * static property. Six of those seven probes read values through the two identifier overloads,
 * which take a property from the first usable instance of a WMI class. The other public methods
 * are independent probes. Most of them catch their own exceptions, log through LogHelper, and
 * return a fallback such as an empty string, null, 0 or -1. The cached fingerprint is the only
 * state the methods share.
 */
using System;
using System.Linq;
using System.Text;
using System.Management;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Net;
using System.Diagnostics;
using DrareTra.Helpers;

namespace DrareTra
{
    public class ComputerSignHelper
    {
        /// <summary>
        /// Byte divisors of 1024, 1024² and 1024³. KB_DIV turns a kilobyte count back into bytes,
        /// and MB_DIV turns byte counts into whole megabytes in the memory probes.
        /// </summary>
        const int KB_DIV = 1024;
        const int MB_DIV = 1048576;
        const int GB_DIV = 1073741824;


        /// <summary>
        /// 物理器件
        /// </summary>
        public struct MEMORY_INFO
        {
            /// <summary>
            /// GlobalMemoryStatus fills these fields through ref. Struct fields lay out in
            /// declaration order by default, so these eight uint fields must keep this order and
            /// width to match the native structure. dwMemoryLoad is a percentage and the other
            /// fields are byte counts.
            /// </summary>
            public uint dwLength;
            public uint dwMemoryLoad;
            public uint dwTotalPhys;
            public uint dwAvailPhys;
            public uint dwTotalPageFile;
            public uint dwAvailPageFile;
            public uint dwTotalVirtual;
            public uint dwAvailVirtual;
        }

        /// <summary>
        /// 提供一个获取内存信息的方法
        /// </summary>
        [DllImport("kernel32")]
        public static extern void GlobalMemoryStatus(ref MEMORY_INFO meminfo);

        /// <summary>
        /// Reports, through its out parameter, flag bits for the kinds of connection present.
        /// GetNetworkType tests the LAN bit (0x1) and the WWAN bit (0x2).
        /// </summary>
        [DllImport("sensapi.dll")]
        static extern bool IsNetworkAlive(out int connectionDescription);

        /// <summary>
        /// 获取物理内存
        /// </summary>
        /// <returns></returns>
        public static string GetMemInfo()
        {
            // Every figure except the load percentage goes as a string through
            // Utility.ConvertBytes with three divisions by 1024, so 2147483648 bytes prints as
            // 2.00GB. Each line ends with CRLF.
            MEMORY_INFO MemInfo = new MEMORY_INFO();
            GlobalMemoryStatus(ref MemInfo);
            StringBuilder sb = new StringBuilder();
            //返回内存信息总和
            sb.Append(MemInfo.dwMemoryLoad.ToString() + "% of the memory is being used \r\n");
            sb.Append("Physical memory total :" + Utility.ConvertBytes(MemInfo.dwTotalPhys.ToString(), 3).ToString() + "GB\r\n");
            sb.Append("Use of physical memory :" + Utility.ConvertBytes(MemInfo.dwAvailPhys.ToString(), 3).ToString() + "GB\r\n");
            sb.Append("Total size of the swap file" + Utility.ConvertBytes(MemInfo.dwTotalPageFile.ToString(), 3).ToString() + "GB\r\n");
            sb.Append(" Can still swap file size :" + Utility.ConvertBytes(MemInfo.dwAvailPageFile.ToString(), 3).ToString() + "GB\r\n");
            sb.Append("The Total virtual memory :" + Utility.ConvertBytes(MemInfo.dwTotalVirtual.ToString(), 3).ToString() + "GB\r\n");
            sb.Append("Unused virtual memory :" + Utility.ConvertBytes(MemInfo.dwAvailVirtual.ToString(), 3).ToString() + "GB\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// 存储机器码
        /// </summary>
        private static string _sFingerPrint { get; set; }
        /// <summary>
        /// 获取机器码
        /// </summary>
        public static string sFingerPrint
        {
            get
            {
                // Computed once and then reused. If GetHash fails and returns an empty string, the
                // next read recomputes every probe.
                if (string.IsNullOrEmpty(_sFingerPrint))
                {
                    // Each part is labelled and separated by CRLF before hashing, so changing a
                    // label, the order, or what any probe returns changes the fingerprint. A probe
                    // that returns null adds nothing after its label, because string concatenation
                    // treats null as empty.
                    _sFingerPrint = GetHash("UUID >> " + UUID()
                    + "\r\nCPU >> " + CpuId()
                    + "\r\nBIOS >> " + BiosId()
                    + "\r\nBASE >> " + BaseId()
                    + "\r\nDisk >> " + DiskId()
                    + "\r\nVideo >> " + VideoId()
                    + "\r\nMAC >> " + MacId()
                    );
                }
                return _sFingerPrint;
            }
        }

        /// <summary>
        /// 获取hash信息
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static string GetHash(string s)
        {
            // Encodes the text as ASCII, so any non-ASCII character becomes '?' before hashing.
            // The 16-byte MD5 digest is then formatted by GetHexString, and any exception yields
            // an empty string.
            try
            {
                MD5 sec = new MD5CryptoServiceProvider();
                ASCIIEncoding enc = new ASCIIEncoding();
                byte[] bt = enc.GetBytes(s);
                return GetHexString(sec.ComputeHash(bt));
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 返回hash值
        /// </summary>
        /// <param name="bt"></param>
        /// <returns></returns>
        private static string GetHexString(byte[] bt)
        {
            try
            {
                // Builds uppercase hex, high nibble first, with a dash after every second byte
                // except the last. A 16-byte digest gives 32 hex digits in eight groups of four,
                // joined by seven dashes; bytes 0x3A and 0xF0 give "3AF0".
                string s = string.Empty;
                for (int i = 0; i < bt.Length; i++)
                {
                    byte b = bt[i];
                    int n, n1, n2;
                    n = (int)b;
                    // n1 is the low nibble and n2 the high nibble. Values 10 to 15 map to 'A' to
                    // 'F' by offset from 'A', so 12 becomes 'C', while 0 to 9 are written as
                    // decimal digits.
                    n1 = n & 15;
                    n2 = (n >> 4) & 15;
                    if (n2 > 9)
                        s += ((char)(n2 - 10 + (int)'A')).ToString();
                    else
                        s += n2.ToString();
                    if (n1 > 9)
                        s += ((char)(n1 - 10 + (int)'A')).ToString();
                    else
                        s += n1.ToString();
                    // For a 16-byte array this puts a dash after bytes 2, 4 and so on up to 14,
                    // and none after the final byte.
                    if ((i + 1) != bt.Length && (i + 1) % 2 == 0)
                        s += "-";
                }
                return s;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// identifier
        /// </summary>
        /// <param name="wmiClass"></param>
        /// <param name="wmiProperty"></param>
        /// <param name="wmiMustBeTrue"></param>
        /// <returns></returns>
        private static string identifier(string wmiClass, string wmiProperty, string wmiMustBeTrue)
        {
            // Returns the wmiProperty value of the first wmiClass instance whose wmiMustBeTrue
            // property prints as "True". If reading wmiProperty throws for that instance, the
            // error is logged and the scan moves on to the next matching instance. If no instance
            // matches, or a step outside the inner try throws (for example a null filter value),
            // the result is an empty string.
            try
            {
                string result = "";
                System.Management.ManagementClass mc = new System.Management.ManagementClass(wmiClass);
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    //Only get the first one
                    if (mo[wmiMustBeTrue].ToString() == "True")
                    {
                        if (result == "")
                        {
                            try
                            {
                                // The break runs right after a successful read, even when the
                                // value is an empty string, so only the first readable value is
                                // ever kept.
                                result = mo[wmiProperty].ToString();
                                break;
                            }
                            catch(Exception ex)
                            {
                                LogHelper.WriteLog("computer identifier：" + ex.ToString(), LogType.Error);
                            }
                        }
                    }
                }
                return result;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// identifier
        /// </summary>
        /// <param name="wmiClass"></param>
        /// <param name="wmiProperty"></param>
        /// <returns></returns>
        private static string identifier(string wmiClass, string wmiProperty)
        {
            // Same scan without a filter: the first instance whose wmiProperty can be read and
            // converted to a string wins. A null value throws inside the inner try, is logged, and
            // the next instance is tried. An empty string comes back when there are no instances
            // or the class query itself fails.
            try
            {
                string result = "";
                System.Management.ManagementClass mc = new System.Management.ManagementClass(wmiClass);
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    if (result == "")
                    {
                        try
                        {
                            // Because break follows only a successful read, an instance that lacks
                            // the property does not end the search.
                            result = mo[wmiProperty].ToString();
                            break;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("computer identifier：" + ex.ToString(), LogType.Error);
                        }
                    }
                }
                return result;
            }
            catch
            {
                return "";
            }
        }


        /// <summary>
        /// 获取 UUID hash 值
        /// Gets UUID
        /// </summary>
        /// <returns></returns>
        /// <returns>String total</returns>
        public static string UUID()
        {
            // Keeps the UUID of the last Win32_ComputerSystemProduct instance, since each loop
            // pass overwrites it. It stays null when there are no instances or the query fails,
            // and the fingerprint then gets nothing after its UUID label.
            string uuid = null;
            try
            {
                using (var uuidSearcher = new ManagementObjectSearcher($@"select * from Win32_ComputerSystemProduct"))
                {
                    foreach (ManagementObject mObject in uuidSearcher.Get())
                    {
                        // Disposes each enumerated object once its UUID has been read.
                        using (mObject)
                        {
                            uuid = mObject["UUID"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer UUID：" + ex.ToString(), LogType.Error);
            }
            return uuid;
        }


        /// <summary>
        /// 获取 cpu hash 值
        /// Gets CPU from Win32_Processor
        /// </summary>
        /// <returns>String total</returns>
        public static string CpuId()
        {
            try
            {
                //Uses first CPU identifier  available in order of preference
                //Don't get all identifiers, as it is very time consuming
                string retVal = identifier("Win32_Processor", "UniqueId");
                if (retVal == "") //If no UniqueID, use ProcessorID

                {
                    retVal = identifier("Win32_Processor", "ProcessorId");
                    if (retVal == "") //If no ProcessorId, use Name
                    {
                        // Reached only when both UniqueId and ProcessorId are empty, so only on
                        // this path is MaxClockSpeed appended. For example, Name "X" with speed
                        // 2400 gives "X2400", while a ProcessorId of "ABC" is returned alone.
                        retVal = identifier("Win32_Processor", "Name");
                        if (retVal == "") //If no Name, use Manufacturer

                        {
                            retVal = identifier("Win32_Processor", "Manufacturer");
                        }
                        //Add clockspeed for uniqueness
                        retVal += identifier("Win32_Processor", "MaxClockSpeed");
                    }
                }
                return retVal;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取 base hash 值
        /// Gets base from Win32_BIOS
        /// </summary>
        /// <returns>String total</returns>
        public static string BiosId()
        {
            string Bios = null;
            try
            {
                // Concatenates six Win32_BIOS properties in a fixed order with no separators, each
                // taken from the first instance where it can be read. A missing property
                // contributes an empty string, because identifier catches its own errors, so this
                // order is part of the fingerprint input.
                Bios = identifier("Win32_BIOS", "Manufacturer") + identifier("Win32_BIOS", "SMBIOSBIOSVersion")
                + identifier("Win32_BIOS", "IdentificationCode")
                + identifier("Win32_BIOS", "SerialNumber")
                + identifier("Win32_BIOS", "ReleaseDate")
                + identifier("Win32_BIOS", "Version");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer BiosId：" + ex.ToString(), LogType.Error);
            }
            return Bios;
        }

        /// <summary>
        /// 获取 Disk hash 值
        /// Gets Disk from Win32_DiskDrive
        /// </summary>
        /// <returns>String total</returns>
        public static string DiskId()
        {
            string Disk = null;
            try
            {
                // Model, Manufacturer, Signature and TotalHeads are joined with no separator. Each
                // is read independently from the first Win32_DiskDrive instance where it can be
                // read, so on a machine with several drives only one value per property is used.
                Disk = identifier("Win32_DiskDrive", "Model") + identifier("Win32_DiskDrive", "Manufacturer") + identifier("Win32_DiskDrive", "Signature") + identifier("Win32_DiskDrive", "TotalHeads");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer DiskId：" + ex.ToString(), LogType.Error);
            }
            return Disk;
        }

        /// <summary>
        /// 获取 base hash 值
        /// Gets motherboard from Win32_BaseBoard
        /// </summary>
        /// <returns>String total</returns>
        public static string BaseId()
        {
            string Base = null;
            try
            {
                // Four Win32_BaseBoard properties are joined in this order with no separator. Any
                // property that cannot be read adds an empty string.
                Base = identifier("Win32_BaseBoard", "Model") + identifier("Win32_BaseBoard", "Manufacturer") + identifier("Win32_BaseBoard", "Name") + identifier("Win32_BaseBoard", "SerialNumber");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer BaseId：" + ex.ToString(), LogType.Error);
            }
            return Base;
        }

        /// <summary>
        /// 获取 video hash 值
        /// Gets video card from Win32_VideoController
        /// </summary>
        /// <returns>String total</returns>
        public static string VideoId()
        {
            string Video = null;
            try
            {
                // DriverVersion comes first, followed by Name. Because DriverVersion is included,
                // a video driver update changes VideoId and therefore the fingerprint.
                Video = identifier("Win32_VideoController", "DriverVersion") + identifier("Win32_VideoController", "Name");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer VideoId：" + ex.ToString(), LogType.Error);
            }
            return Video;
        }

        /// <summary>
        /// 获取 video Name 值
        /// </summary>
        /// <returns>String total</returns>
        public static string GraphicsBoardsName()
        {
            // Appends the Name of every video controller with no separator, so two adapters "A"
            // and "B" give "AB", and a null Name adds nothing. Returns null if the query throws.
            StringBuilder sb = new StringBuilder();
            string str = null;
            try
            {
                ManagementObjectSearcher vedio_name = new ManagementObjectSearcher("select * from Win32_VideoController");
                foreach (ManagementObject mo in vedio_name.Get())
                {
                    //获取指定部件的参数的属性
                    sb.Append(mo["Name"]);
                }
                str = sb.ToString();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer GraphicsBoardsName：" + ex.ToString(), LogType.Error);
            }
            return str;
        }

        /// <summary>
        /// 获取当前网络类型
        /// </summary>
        /// <returns></returns>
        public static int GetNetworkType()
        {
            // Starts at 3 and keeps that value when IsNetworkAlive returns false. When it reports
            // a connection, the LAN bit wins over the WWAN bit: flags 0x3 give 0, flags 0x2 give
            // 1, and any other combination leaves 3.
            int LAN = 0x1;
            int WWAN = 0x2;
            int Offline = 0x4;
            int result = 3;
            int Description = 0;
            if (IsNetworkAlive(out Description))
            {
                if ((Description & LAN) == LAN)
                    result = 0;
                else if ((Description & WWAN) == WWAN)
                    result = 1;
                else if ((Description & Offline) != Offline)
                    result = 3;
            }
            return result;
        }

        /// <summary>
        /// 获取 CPU 名称
        /// </summary>
        /// <returns>String total</returns>
        public static string CPUName()
        {
            // Returns the Name of the last Win32_Processor instance enumerated, or an empty string
            // when there is none or the query fails.
            string cPUCaption = "";
            try
            {
                ManagementObjectSearcher mos_CPUCaption = new ManagementObjectSearcher("select * from Win32_Processor");
                foreach (ManagementObject mo in mos_CPUCaption.Get())
                {
                    cPUCaption = mo["Name"].ToString();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer CPUName：" + ex.ToString(), LogType.Error);
            }
            return cPUCaption;
        }

        /// <summary>
        /// 获取 CPU频率
        /// </summary>
        public static uint CPUFre()
        {
            // Unboxes MaxClockSpeed directly to uint; WMI reports this value in megahertz. The
            // last processor's value wins, and 0 is returned when there is none or on error.
            uint fre = 0;
            try
            {
                ManagementObjectSearcher mos_CPUFre = new ManagementObjectSearcher("select MaxClockSpeed from Win32_Processor");
                foreach (ManagementObject mo in mos_CPUFre.Get())
                {
                    fre = (uint)mo["MaxClockSpeed"];
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer CPUFre：" + ex.ToString(), LogType.Error);
            }
            return fre;
        }

        /// <summary>
        /// 获取 mac hash 值
        /// Gets mac address from Win32_NetworkAdapterConfiguration
        /// </summary>
        /// <returns>String total</returns>
        public static string MacId()
        {
            string Mac = null;
            try
            {
                // Takes MACAddress from the first network adapter configuration whose IPEnabled is
                // true, and returns an empty string when none qualifies.
                Mac = identifier("Win32_NetworkAdapterConfiguration", "MACAddress", "IPEnabled");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer MacId：" + ex.ToString(), LogType.Error);
            }
            return Mac;
        }

        /// <summary>
        /// 获取操作系统名称
        /// </summary>
        /// <returns></returns>
        public static string GetOSName()
        {
            try
            {
                // Returns on the first Win32_OperatingSystem instance and appends a 64位 or 32位
                // suffix from Environment.Is64BitOperatingSystem, which describes the operating
                // system rather than this process. A null Caption leaves only the suffix.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT Caption FROM Win32_OperatingSystem");
                foreach (ManagementObject mo in searcher.Get())
                {
                    return (mo["Caption"] as string) + (Environment.Is64BitOperatingSystem ? " 64位" : " 32位");
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer GetOSName：" + ex.ToString(), LogType.Error);
            }
            return "";
        }

        /// <summary>
        /// 获取操作系统版本
        /// </summary>
        /// <returns></returns>
        public static string GetOSVersion()
        {
            try
            {
                // Returns the Version string of the first Win32_OperatingSystem instance, or an
                // empty string when there is none or the query fails.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT Version FROM Win32_OperatingSystem");
                foreach (ManagementObject mo in searcher.Get())
                {
                    return (mo["Version"] as string);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer GetOSVersion：" + ex.ToString(), LogType.Error);
            }
            return "";
        }

        /// <summary>
        /// 返回电脑IP
        /// </summary>
        /// <returns></returns>
        public static string GetLocalIp()
        {
            // Starts from the loopback address and overwrites it with each IPv4 entry for the host
            // name, so the last IPv4 address in the DNS list wins. IPv6 entries are skipped by
            // comparing the enum name to "InterNetwork", and any error keeps whatever value was
            // set last.
            string back = "127.0.0.1";
            try
            {
                IPHostEntry IpEntry = Dns.GetHostEntry(Dns.GetHostName());
                foreach (IPAddress item in IpEntry.AddressList)
                {
                    if (item.AddressFamily.ToString() == "InterNetwork")
                        back = item.ToString();
                }
            }
            catch { }
            return back;
        }

        /// <summary>
        /// 解析主机名得到的IPv4地址，解析失败返回空
        /// </summary>
        public static string GetHostIp(string host)
        {
            try
            {
                // Unlike GetLocalIp, this returns the first IPv4 address from resolving host, and
                // an empty string when there is none or resolution fails.
                foreach (IPAddress item in Dns.GetHostAddresses(host))
                {
                    if (item.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        return item.ToString();
                }
            }
            catch { }
            return "";
        }

        /// <summary>
        /// 判断IP地址是否有效的方法
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsIP(string ip)
        {
            try
            {
                return System.Text.RegularExpressions.Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
            }
            catch
            {
                return true;
            }

        }

        /// <summary>
        /// 获取屏幕尺寸
        /// </summary>
        /// <returns></returns>
        public static string GetScreenSize()
        {
            try
            {
                // Uses only the first monitor device id returned by SystemInfo; an empty list
                // throws on index 0, which is logged and yields an empty string. The float result
                // is formatted with the current culture.
                SystemInfo systemInfo = new SystemInfo();
                var monitorIDs = systemInfo.GetMonitorPnpDeviceId();
                var monitor = monitorIDs[0];
                var size = systemInfo.GetMonitorPhysicalSize(monitor);
                float scaler = SystemInfo.MonitorScaler(size);
                return scaler.ToString();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("GetScreenSize：" + ex.ToString(), LogType.Error);
                return "";
            }

        }

        /// <summary>
        /// CPU数量
        /// </summary>
        /// <returns></returns>
        public static int GetProcessorCount()
        {
            try
            {
                // Returns -1 only if reading Environment.ProcessorCount throws.
                return Environment.ProcessorCount;
            }
            catch
            {
                return -1;
            }

        }

        /// <summary>
        /// 获取CPU负载
        /// </summary>
        /// <returns></returns>
        public static double GetCpuLoad()
        {
            try
            {
                // A newly created rate counter usually reads 0 on its first sample. The loop
                // therefore keeps sampling every 10 ms until it gets a non-zero value or passes
                // 5000 retries, which bounds the wait to roughly 50 seconds plus call time. The
                // total processor percentage is rounded to two decimals, and 0 is returned on
                // error.
                PerformanceCounter curpc = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                float val = curpc.NextValue();
                int n = 0;
                while (val == 0)
                {
                    val = curpc.NextValue();
                    System.Threading.Thread.Sleep(10);
                    n++;
                    if (n > 5000)
                        break;
                }

                return Math.Round((double)val, 2);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 返回进程CPU使用率
        /// </summary>
        /// <returns></returns>
        public static double GetUsingProcess()
        {
            try
            {
                // Looks up processes by this name without an extension. The result is 0 when none
                // is running and -1 on any error, including the process exiting during the
                // one-second wait.
                string process = "CyveNo";
                double usingCpu;
                int cpuCovertMsForTotalMs = 1000;
                TimeSpan startTime = TimeSpan.Zero;
                var lastProcess = Process.GetProcessesByName(process);
                if (lastProcess.Count() > 0)
                {
                    // The CPU time the process uses during a wait of cpuCovertMsForTotalMs, as a
                    // share of that wait and of the core count. For example, 2000 ms in 1000 ms on
                    // 4 cores gives 0.5. Only the first process with the name is read.
                    startTime = lastProcess[0].TotalProcessorTime;
                    System.Threading.Thread.Sleep(cpuCovertMsForTotalMs);
                    double cup_use = ((lastProcess[0].TotalProcessorTime - startTime).TotalMilliseconds / cpuCovertMsForTotalMs / Environment.ProcessorCount);
                    usingCpu = cup_use;
                }
                else
                {
                    usingCpu = 0;
                }
                // Rounded to two decimals, so 0.4567 becomes 0.46.
                return Math.Round(usingCpu, 2);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取可用内存
        /// </summary>
        /// <returns></returns>
        public static long GetMemoryAvailable()
        {
            try
            {
                // WMI reports FreePhysicalMemory in kilobytes, so the value is multiplied by
                // KB_DIV into bytes and then divided by MB_DIV into whole megabytes; 4194304 KB
                // gives 4096. The last instance with a value wins, 0 is returned when none has
                // one, and -1 on error.
                long Availablebytes = 0;
                ManagementClass mos = new ManagementClass("Win32_OperatingSystem");
                foreach (ManagementObject mo in mos.GetInstances())
                {
                    if (mo["FreePhysicalMemory"] != null)
                    {
                        Availablebytes = KB_DIV * long.Parse(mo["FreePhysicalMemory"].ToString());
                    }

                }
                return Availablebytes / MB_DIV;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer GetMemoryAvailable：" + ex.ToString(), LogType.Error);
                return -1;
            }
        }

        /// <summary>
        /// 获取总物理内存
        /// </summary>
        /// <returns></returns>
        public static float GetTotalPhysicalMemory()
        {
            float capacity = 0;
            try
            {
                ManagementClass mos = new ManagementClass("Win32_PhysicalMemory");
                foreach (ManagementObject mo in mos.GetInstances())
                {
                    // Sums Capacity in bytes over every memory module, then divides by 1024 three
                    // times to give gigabytes; two 8589934592-byte modules give 16. Any error,
                    // including a missing Capacity, is logged and returns -1.
                    capacity += float.Parse(mo.Properties["Capacity"].Value.ToString());
                }
                //单位换算  Byte >> KB >> MB >> GB  
                return (float)(capacity / 1024d / 1024d / 1024d);
            }
            catch (Exception ex)
            {
                capacity = -1;
                Console.WriteLine(ex.Message);
                LogHelper.WriteLog("computer GetTotalPhysicalMemory：" + ex.ToString(), LogType.Error);
                return capacity;
            }
        }

        /// <summary>
        /// 获取物理内存大小
        /// </summary>
        /// <returns></returns>
        public static long GetPhysicalMemory()
        {
            try
            {
                // TotalPhysicalMemory is in bytes, and integer division by MB_DIV truncates, so
                // 17179869183 bytes gives 16383 MB. The last instance with a value wins.
                long physicalbytes = 0;
                ManagementClass mos = new ManagementClass("Win32_ComputerSystem");
                foreach (ManagementObject mo in mos.GetInstances())
                {
                    if (mo["TotalPhysicalMemory"] != null)
                    {
                        physicalbytes = long.Parse(mo["TotalPhysicalMemory"].ToString());
                    }
                }
                return physicalbytes / MB_DIV;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("computer GetPhysicalMemory：" + ex.ToString(), LogType.Error);
                return -1;
            }
        }

        /// <summary>
        /// 得到本应用程序所占用的内存
        /// </summary>
        /// <returns></returns>
        public static long GetCurrentAppMemory()
        {
            try
            {
                // Reads the private working set, in bytes, from the Process counter instance named
                // after this process, then divides by MB_DIV. Convert.ToInt64 rounds the float to
                // the nearest whole megabyte. Returns -1 on any error.
                Process proc = Process.GetCurrentProcess();
                PerformanceCounter privatepc = new PerformanceCounter("Process", "Working Set - Private", proc.ProcessName);
                PerformanceCounter pc = new PerformanceCounter("Process", "Working Set", proc.ProcessName);
                PerformanceCounter cpupc = new PerformanceCounter("Process", "% Processor Time", proc.ProcessName);

                return Convert.ToInt64(privatepc.NextValue() / MB_DIV);
            }
            catch
            {
                return -1;
            }
        }

        //字节转换
        public class Utility
        {
            /// <summary>
            /// Divides the numeric string b by 1024 raised to iteration, built by repeated
            /// multiplication (iteration 0 gives 1), then rounds to two decimals with midpoints
            /// away from zero; "1610612736" with 3 gives 1.5. A non-numeric string throws from
            /// Convert.ToDecimal.
            /// </summary>
            public static decimal ConvertBytes(String b, Int32 iteration)
            {
                Int64 iDiv = 1;
                for (Int32 i = 0; i < iteration; i++)
                {
                    iDiv = iDiv * 1024;
                }
                return Math.Round(Convert.ToDecimal(b) / Convert.ToDecimal(iDiv), 2, MidpointRounding.AwayFromZero);
            }
        }

    }

}
