/*
 * Reads monitor data on Windows. GetMonitorPnpDeviceId lists monitor device ids through WMI.
 * GetMonitorPhysicalSize uses such an id to read the monitor's EDID block from the registry, and
 * MonitorScaler turns the resulting centimetre size into a diagonal in inches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Management;
using Microsoft.Win32;

namespace DrareTra
{
    /// <summary>
    /// 显示器信息
    /// </summary>
    public class SystemInfo
    {
        /// <summary>
        /// 所有显示器的PNP设备id
        /// </summary>
        public List<string> GetMonitorPnpDeviceId()
        {
            List<string> _ids = new List<string>();
            using (ManagementObjectSearcher _searcher = new ManagementObjectSearcher("SELECT PNPDeviceID FROM Win32_DesktopMonitor"))
            {
                foreach (ManagementObject item in _searcher.Get())
                {
                    // Monitors without a PNPDeviceID are skipped.
                    if (item["PNPDeviceID"] != null)
                    {
                        _ids.Add(item["PNPDeviceID"].ToString());
                    }
                }
            }
            return _ids;
        }

        /// <summary>
        /// 从注册表EDID读出显示器的物理宽高(厘米)
        /// </summary>
        public SizeF GetMonitorPhysicalSize(string pPnpDeviceId)
        {
            using (RegistryKey _key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\" + pPnpDeviceId + @"\Device Parameters"))
            {
                byte[] _edid = (byte[])_key.GetValue("EDID");
                // EDID bytes 21 and 22 hold the maximum image width and height in whole
                // centimetres.
                return new SizeF(_edid[21], _edid[22]);
            }
        }

        /// <summary>
        /// 宽高(厘米)换算成对角线英寸
        /// </summary>
        public static float MonitorScaler(SizeF pSize)
        {
            // Applies Pythagoras, divides by 2.54 and rounds to one decimal: 53 × 30 cm gives
            // sqrt(3709) ≈ 60.9 cm, which is 24.0 inches.
            return (float)Math.Round(Math.Sqrt(pSize.Width * pSize.Width + pSize.Height * pSize.Height) / 2.54, 1);
        }
    }
}
