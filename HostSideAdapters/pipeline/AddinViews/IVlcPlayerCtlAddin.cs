using System.AddIn.Pipeline;
using System.Windows;
using DrareTra.Contracts;

namespace AddinViews
{
    /// <summary>
    /// View of the VLC player add-in: the host works against it (through HostSideAdapters'
    /// VlcPlayerCtlHostAdapter) and the add-in implements it (reached through AddInSideAdapters'
    /// VlcPlayerCtlAddInAdapter). Its members are those the host adapter forwards.
    /// </summary>
    [AddInBase]
    public interface IVlcPlayerCtlAddin
    {
        void Invoke(PlayerBlockCmdModel cmd);

        FrameworkElement GetUI(int id);

        PlayerBlockStatusModel GetStatus();

        bool PlayUrl(string url);

        void Pause();

        void Stop();

        void VideoSetAspectRatio(string aRatio);

        void VideoSetContrast(float value);

        void VideoSetBrightness(float value);

        void VideoSetHue(float value);

        void VideoSetSaturation(float value);

        float VideoGetContrast();

        float VideoGetBrightness();

        float VideoGetHue();

        float VideoGetSaturation();

        void SetVideoVolume(int value);

        int GetVideoVolume();

        bool VideoTakeSnapShot(string path, string name);

        bool VideoToggleRecord(string path, string name);

        void VideoRecordSearchIFrame(bool enable);

        void SetMute(bool isMute);

        void setVideoTime(long time);

        void VideoMediaPlayerSetRate(float rate);

        void VideoNextFrame();

        void SetChannelAbility(int channelAbility);
    }
}
