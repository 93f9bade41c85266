using System.AddIn.Contract;
using System.AddIn.Pipeline;
using DrareTra.Contracts;

namespace IContracts
{
    /// <summary>
    /// Contract of the VLC player add-in, the part of the pipeline that crosses the process
    /// boundary: the view's members, with the player's UI passed as a native-handle contract.
    /// </summary>
    [AddInContract]
    public interface IVlcPlayerCtlContract : IContract
    {
        void Invoke(PlayerBlockCmdModel cmd);

        INativeHandleContract GetUI(int id);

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
