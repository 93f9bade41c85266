/*
 * Works out the play mode of the multi-player view, letting the open page override the player's
 * own mode.
 */
using QRCoder;
using System.Windows.Interop;
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using System.Reflection;
using System.Windows.Threading;
using static System.Reflection.Assembly;
using System.Management;
using DrareTra.Net;
using CyveNo.ViewModels;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using NPinyin;
using CyveNo.Views.MultiLivePlay;
using DrareTra;

namespace CyveNo
{
    /// <summary>
    /// 播放模式的工厂类，返回当前所处的播放模式。
    /// </summary>
    static class ModeFactory
    {
	    /// <summary>
	    /// The playback page is checked before the TV wall page, so it wins when both report true.
	    /// Otherwise the current player's Mode is returned.
	    /// </summary>
	    public static int CurrentMode()
	    {
            if (PageHelper.IsPage("CloudPlaybackDeviceTree"))
            {
                return (int)MultiLivePlayersCtr.Modes.Mode_Playback;
            }
            else if (PageHelper.IsPage("TvWallCtrl"))
            {
                return (int)MultiLivePlayersCtr.Modes.TvWall;
            }
            else
            {
                return MultiLivePlayersCtr.Current.Mode;
            }
	    }
    }
}
