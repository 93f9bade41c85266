/*
 * Wraps a Windows Media Player COM object that the constructor sets to show no UI, play at volume
 * 100 and play each item once.
 */
using System.Windows.Interactivity;

namespace CyveNo.Function
{
    //CloudRadioPlayer扩展
    public class CloudRadioPlayer
    {
        //播放句柄
        public WMPLib.WindowsMediaPlayerClass player = new WMPLib.WindowsMediaPlayerClass();

        //默认构造方法
        public CloudRadioPlayer()
        {
            //禁止弹出模式窗口
            this.player.uiMode = "None";
            //设置音量
            this.player.settings.volume = 100;
            //设置播放次数
            this.player.settings.playCount = 1;
        }

        private void OnParentWindowActivated(int status)
        {
        }
    }
}
