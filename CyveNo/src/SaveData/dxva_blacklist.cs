/*
 * Holds six arrays of display-adapter name strings, grouped by the labels in their own comments,
 * covering adapters without drivers, HEVC limits, decoder trouble, and Intel, AMD and NVIDIA
 * hardware decoding. Every array is a public instance field, so each new object builds its own
 * copies and callers may change the entries. No method here compares names, so whether a lookup is
 * exact or by substring is decided where the arrays are read. That choice matters because several
 * entries are contained in others.
 */
namespace CyveNo.SaveData
{
    /// <summary>
    /// Some names appear in more than one array: HD Graphics 4400, 4600, 5000 and 5300 are in both
    /// VLCNoHevc and intelDecoder. intelDecoder entries such as "G41 Express Chipset" or "965
    /// Express Chipset Family" also sit inside VLCAnyDecoder entries that add an Intel(R) or Mobile
    /// Intel(R) prefix. A substring test would hit both arrays for those adapters, so the order in
    /// which the arrays are checked decides the result. .NET string comparisons are case-sensitive
    /// by default, so entries such as VGA and VMWARE match only that casing.
    /// </summary>
    public class dxva_blacklist
    {
        //没有驱动的显卡
        public string[] NoDriver = {
            "标准 VGA 图形适配器",
            "Microsoft 基本显示适配器",
            "VGA",
            "VMWARE"
        };

        //VLC本身不支持265 量产显卡
        public string[] VLCNoHevc = {
            "HD Graphics 5600",
            "HD Graphics 5500",
            "HD Graphics P5700",
            "HD Graphics 5300",
            "Iris Pro Graphics 6200",
            "HD Graphics 6000",
            "Iris Pro Graphics P6300",
            "Iris Graphics 6100",
            "HD Graphics 4600",
            "HD Graphics 4400",
            "HD Graphics P4600",
            "HD Graphics P4700",
            "HD Graphics Family", //infel 5300
            "HD Graphics 5000",
            "Iris(TM) Graphics 5100",
            "Iris(TM) Pro Graphics 5200"
        };

        //VLC有问题的显卡(V4版本特有)
        //不支持 hw 关闭软解，264实测到34帧，265到13帧
        //现象：264能正常播放，但帧数很低，切265时解码处理异常，高清文库其他人反应是解码进度条会卡住，在1s之内切换多次会崩溃
        public string[] VLCAnyDecoder = {
            "Mobile Intel(R) 4 Series Express Chipset Family",
            "Intel(R) 4 Series Internal Chipset",
            "Intel(R) Q45/Q43 Express Chipset",
            "Intel(R) G41 Express Chipset",
            "Intel(R) B43 Express Chipset",
            "Intel(R) Q33 Express Chipset Family",
            "Intel(R) Q35 Express Chipset Family",
            "Intel(R) G33/G31 Express Chipset Family",
            "Mobile Intel(R) 965 Express Chipset Family",
            "Intel(R) 946GZ Express Chipset Family",
            "Intel(R) G965 Express Chipset Family",
            "Intel(R) Q965/Q963 Express Chipset Family",
            "Intel(R) G35 Express Chipset Family",
            "Intel(R) 82945G Express Chipset Family",
            "Mobile Intel(R) 945 Express Chipset Family"
        };

        //VLC有硬解能力的显卡
        //以支持h264+mpeg2为主
        public string[] intelDecoder = {
            //GMA G45等(2010年之前6系)
            "945 Express Chipset Family", //arrandale 与idf重复
            "965 Express Chipset Family",
            "G33/G31 Express Chipset Family",
            
            "G41 Express Chipset",
            "G45/G43 Express Chipset",
            "Q33 Express Chipset Family",
            "Q35 Express Chipset Family",

            //GMA 3150//arrandale
            "Graphics Media Accelerator 3150",
            //GMA 3600等(2010年之后))
            "Graphics Media Accelerator 3600 Series",
            //westmere
            "HD Graphics 3000",
            //sandybridge
            "HD Graphics 4000",
            //ivybridge
            "HD Graphics 4400",
            //haswell
            //intel 4600未现
            "HD Graphics 4600",
            "HD Graphics 5000",
            "HD Graphics 5300",
            "HD Graphics Family (Sandy Bridge)", //sandybridge
            "HD Graphics Family (Haswell)", //haswell
            "HD Graphics (Arrandale)",
            "HD Graphics (Sandy Bridge)",
            "HD Graphics (Ivy Bridge)",
            "HD Graphics (Haswell)",
            "HD Graphics (Bay Trail)",
            "HD Graphics (Cherry Trail)",
            "HD Graphics (Braswell)",
            "HD Graphics 510",
            "HD Graphics 515"
        };

        //VLC有硬解能力的显卡
        //主要是v3版本遇到的黑名单
        public string[] AmdDecoder = {
            //RS 690A (蓝屏)
            "RADEON XPRESS 200M Series",
            //RS 6400
            "RADEON XPRESS 200 Series",
            "RADEON XPRESS 1100 Series",
            //RV770
            "FirePro W2100",
            "Radeon 3000 Graphics",
            "Radeon HD 2600 XT",
            "Radeon HD 3200 Graphics",
            "Radeon HD 3300 Graphics",
            "Radeon HD 4200",
            "Mobility Radeon HD 4200 Series",
            "Mobility Radeon HD 4300 Series",
            "Mobility Radeon HD 4500/5100 Series",
            "Mobility Radeon HD 4500 Series",
            "Radeon HD 4550",
            "Radeon HD 4600 Series",
            "Mobility Radeon HD 4650",
            "Radeon HD 4800 Series",

            "Mobility Radeon HD 5000 Series",
            "Radeon HD 5450",
            "Radeon HD 5570",
            "Radeon HD 5700 Series",
            "Radeon HD 5800 Series",

            "Radeon HD 6250 Graphics",
            "Radeon HD 6290 Graphics",
            "Radeon HD 6300M Series",
            "Radeon HD 6310 Graphics",
            "Radeon HD 6320 Graphics",
            "Radeon HD 6450",
            "Radeon HD 6480G",
            "Radeon HD 6500M/5600/5700 Series",
            "Radeon HD 6530D",
            "Radeon HD 6550D",
            "Radeon HD 6570",
            "Radeon HD 6670",
            "Radeon HD 6700 Series",
            "Radeon HD 6800 Series",
            "Radeon HD 6900 Series",

            "Radeon HD 7310 Graphics",
            "Radeon HD 7340 Graphics",
            "Radeon HD 7500/7600 Series",
            "Radeon HD 7570M",
            "Radeon HD 7600M Series",
            "Radeon HD 7610M",
            "Radeon HD 7640G",
            "Radeon HD 7660D",
            "Radeon HD 7660G",
            "Radeon HD 7670M",
            "Radeon HD 7700 Series",
            "Radeon HD 7700M Series",
            "Radeon HD 7800 Series",
            "Radeon HD 7900 Series",
            "Radeon HD 7970M",

            //8000系
            "Radeon HD 8210",
            "Radeon HD 8400",
            "Radeon HD 8400 / R3 Series",
            "Radeon HD 8490",
            "Radeon HD 8510G",
            "Radeon HD 8570D",
            "Radeon HD 8600/8700M",
            "Radeon HD 8650G + HD 7600M Dual Graphics",
            "Radeon HD 8750M",

            //3000
            "Radeon R3 Graphics",
            "Radeon R4 Graphics",
            "Radeon R5 Graphics",
            "Radeon R5 Graphics (Bristol Ridge)",
            "Radeon R6 Graphics",
            "Radeon R7 200 Series",
            "Radeon R7 240",
            "Radeon R7 250 Series",
            "Radeon R7 360 Series",
            "Radeon R7 M365X",
            "Radeon R7 370 Series",
            "Radeon R7 Graphics (Bristol Ridge)",
            "Radeon R7 Graphics",
            "Radeon R9 200 / HD 7900 Series",
            "Radeon R9 200 Series",
            "Radeon R9 M200X Series",
            "Radeon R9 M360",
            "Radeon R9 380 Series",
            "Radeon R9 390 Series",
            "Radeon R9 Fury X",
            "Radeon (TM) R5 M330"
        };

        /// <summary>
        /// Several entries are prefixes of others, such as GeForce GTX 1050 and GeForce GTX 1050
        /// Ti, GeForce GT 710 and GeForce GT 710M, Quadro M4000 and Quadro M4000M, or Tesla M40 and
        /// Tesla M40 24GB. With a substring test the shorter entry already matches the longer name,
        /// while an exact test needs both. AmdDecoder follows the same pattern, e.g. Radeon HD 8400
        /// inside Radeon HD 8400 / R3 Series and Radeon R7 Graphics inside Radeon R7 Graphics
        /// (Bristol Ridge).
        /// </summary>
        public string[] NVIDIADecoder = {
            "GeForce 6600 GT",
            "GeForce 7100 GS",
            "GeForce 7300 LE",
            "GeForce 7300 SE/7200 GS",
            "GeForce 7600 GS",
            "GeForce Go 7600",
            "GeForce 7800 GTX",
            "GeForce 8400GS",
            "GeForce 8600 GT",
            "GeForce 8600 GTS",
            "GeForce 8600M GS",
            "GeForce 8800 GTS",
            "GeForce 9300M GS",
            "GeForce 9500 GT",
            "GeForce 9600 GT",
            "GeForce 9600M GT",
            "GeForce 9800 GT",
            "GeForce G 105M",
            "GeForce 210",
            "GeForce G210M",
            "GeForce GT 240",
            "GeForce GTS 250",
            "GeForce GTX 260",
            "GeForce 310",
            "GeForce 315",
            "GeForce GT 430",
            "GeForce GTS 450",
            "GeForce GTX 460",
            "GeForce GTX 470",
            "GeForce GT 520",
            "GeForce GT 525M",
            "GeForce GT 540M",
            "GeForce GTX 550 Ti",
            "GeForce GT 555M",
            "GeForce GTX 560 Ti",
            "GeForce 610M",
            "GeForce GT 610",
            "GeForce GT 620",
            "GeForce GT 630",
            "GeForce GT 630M",
            "GeForce GT 635M",
            "GeForce GT 640",
            "GeForce GT 640M",
            "GeForce GT 645M",
            "GeForce GTX 645",
            "GeForce GT 650M",
            "GeForce GTX 650",
            "GeForce GTX 660",
            "GeForce GTX 660 Ti",
            "GeForce GTX 670",
            "GeForce GTX 675MX",
            "GeForce GTX 680",
            "GeForce GT 710",
            "GeForce GT 710M",
            "GeForce GT 720",
            "GeForce GT 730",
            "GeForce GT 740",
            "GeForce GT 740M",
            "GeForce GTX 745",
            "GeForce GT 750M",
            "GeForce GTX 750",
            "GeForce GTX 750 Ti",
            "GeForce GT 755M",
            "GeForce GTX 760",
            "GeForce GTX 760M",
            "GeForce GTX 765M",
            "GeForce GTX 770",
            "GeForce GTX 780 Ti",
            "GeForce GTX 850M",
            "GeForce GTX 860M",
            "GeForce GTX 950",
            "GeForce GTX 950M",
            "GeForce GTX 960",
            "GeForce GTX 960M",
            "GeForce GTX 965M",
            "GeForce GTX 970",
            "GeForce GTX 980 Ti",
            "GeForce GT 1030",
            "GeForce GTX 1050",
            "GeForce GTX 1050 Ti",
            "GeForce GTX 1060",
            "GeForce GTX 1070",
            "GeForce GTX 1070 Ti",
            "GeForce GTX 1080",
            "GeForce GTX 1080 Ti",
            "GeForce GTX 1650",
            "GeForce GTX 1650 SUPER",
            "GeForce GTX 1660",
            "GeForce GTX 1660 SUPER",
            "GeForce GTX 1660 Ti",
            "GeForce RTX 2060",
            "GeForce RTX 2060 SUPER",
            "GeForce RTX 2070",
            "GeForce RTX 2070 SUPER",
            "GeForce RTX 2080",
            "GeForce RTX 2080 SUPER",
            "GeForce RTX 2080 Ti",
            "GeForce RTX 3070",
            "GeForce RTX 3070 Laptop GPU",
            "GeForce RTX 3080",
            "GeForce GTX TITAN X",
            "NVS 310",
            "NVS 510",
            "NVS 3100M",
            "NVS 5200M",
            "NVS 5400M",
            "Quadro NVS 135M",
            "Quadro 410",
            "Quadro 1000M",
            "Quadro 2000",
            "Quadro RTX 5000",
            "Quadro FX 1700",
            "Quadro FX 1800",
            "Quadro FX 360M",
            "Quadro FX 570M",
            "Quadro FX 880M",
            "Quadro K1100M",
            "Quadro K2000M",
            "Quadro K600",
            "Quadro K620",
            "Quadro M1000M",
            "Quadro M1200",
            "Quadro M4000",
            "Quadro M4000M",
            "Quadro P400",
            "Quadro P5000",
            "Tesla M40 24GB",
            "Tesla K80",
            "Tesla M40"
        };
    }
}
