/*
 * Online recording states 准备 0, 录音中 1 and 完成 2; since 0 is the default value of the enum, an unset
 * field reads as 准备.
 */
using System.CodeDom;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CyveNo.Function;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.Models.DataModel.CloudRadio.RealTimeBroadCast;
using CyveNo.Models.DataModel.CloudRadio.TimedBroadCast;
using NAudio.Wave;
using System.Runtime.InteropServices.ComTypes;
using MediaInfoDotNet;

namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// 在线录音状态
    /// </summary>
    public enum RadioStateEnum
    {
        准备=0,
        录音中 =1,
        完成 =2,
    }
}
