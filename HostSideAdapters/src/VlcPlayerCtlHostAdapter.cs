/*
 * Adapts the contract side of a System.AddIn pipeline to the host view IVlcPlayerCtlAddin, so the
 * host can drive a VLC player control in an add-in. Every member except GetUI forwards its
 * arguments to the wrapped contract and returns its result unchanged. GetUI also turns the
 * returned UI contract into a WPF element. The constructor takes a lifetime token on the contract
 * for as long as the adapter lives.
 */
using System.AddIn.Pipeline;
using System.Windows;
using AddinViews;
using IContracts;
using DrareTra.Contracts;

namespace HostSideAdapters
{
    /// <summary>
    /// The HostAdapter attribute is what lets the System.AddIn pipeline discovery find this class
    /// when it connects the host view to the contract.
    /// </summary>
    [HostAdapter]
    public class VlcPlayerCtlHostAdapter : IVlcPlayerCtlAddin
    {
        private IVlcPlayerCtlContract _contract;

        /// <summary>
        /// Held in a field so that the lifetime token stays referenced, keeping the add-in side
        /// alive while this adapter is in use.
        /// </summary>
        private ContractHandle _tokenHandle;

        public VlcPlayerCtlHostAdapter(IVlcPlayerCtlContract contract)
        {
            this._contract = contract;
            // The token is acquired right away, so the contract is covered by lifetime management
            // before any call goes through it.
            this._tokenHandle = new ContractHandle(contract);
        }
        public void Invoke(PlayerBlockCmdModel cmd)
        {
            _contract.Invoke(cmd);
        }

        public FrameworkElement GetUI(int id)
        {
            // FrameworkElementAdapters.ContractToViewAdapter wraps the UI contract from the add-in
            // as a FrameworkElement, which the host can place in its own WPF visual tree.
            return FrameworkElementAdapters.ContractToViewAdapter(_contract.GetUI(id));
        }

        public PlayerBlockStatusModel GetStatus()
        {
            return _contract.GetStatus();
        }

        public bool PlayUrl(string url)
        {
            return _contract.PlayUrl(url);
        }

        public void Pause()
        {
            _contract.Pause();
        }

        public void Stop()
        {
            _contract.Stop();
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            _contract.VideoSetAspectRatio(aRatio);
        }

        public void VideoSetContrast(float value)
        {
            _contract.VideoSetContrast(value);
        }

        public void VideoSetBrightness(float value)
        {
            _contract.VideoSetBrightness(value);
        }

        public void VideoSetHue(float value)
        {
            _contract.VideoSetHue(value);
        }

        public void VideoSetSaturation(float value)
        {
            _contract.VideoSetSaturation(value);
        }

        public float VideoGetContrast()
        {
            return _contract.VideoGetContrast();
        }

        public float VideoGetBrightness()
        {
            return _contract.VideoGetBrightness();
        }

        public float VideoGetHue()
        {
            return _contract.VideoGetHue();
        }

        public float VideoGetSaturation()
        {
            return _contract.VideoGetSaturation();
        }

        public void SetVideoVolume(int value)
        {
            _contract.SetVideoVolume(value);
        }

        public int GetVideoVolume()
        {
            return _contract.GetVideoVolume();
        }

        /// <summary>
        /// No checking happens here, so the contract alone decides how path and name are used and
        /// what its true or false result means.
        /// </summary>
        public bool VideoTakeSnapShot(string path, string name)
        {
            return _contract.VideoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return _contract.VideoToggleRecord(path, name);
        }

        public void VideoRecordSearchIFrame(bool enable)
        {
            _contract.VideoRecordSearchIFrame(enable);
        }

        public void SetMute(bool isMute)
        {
            _contract.SetMute(isMute);
        }

        public void setVideoTime(long time)
        {
            _contract.setVideoTime(time);
        }

        public void VideoMediaPlayerSetRate(float rate)
        {
            _contract.VideoMediaPlayerSetRate(rate);
        }

        public void VideoNextFrame()
        {
            _contract.VideoNextFrame();
        }

        public void SetChannelAbility(int channelAbility)
        {
            _contract.SetChannelAbility(channelAbility);
        }
    }
}
