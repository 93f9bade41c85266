/*
 * Presents the add-in's IVlcPlayerCtlAddin as IVlcPlayerCtlContract so the host can reach it
 * across the isolation boundary. Each contract method calls the same-named member on the view held
 * in _view, passes its arguments through and returns the view's result as is. GetUI is the only
 * method that converts anything: it turns the view's WPF element into a native-handle contract on
 * that element's dispatcher thread. ContractBase supplies the IContract members, such as lifetime
 * tokens, so the adapter itself only forwards.
 */
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using AddinViews;
using IContracts;
using DrareTra.Contracts;

namespace AddInSideAdapters
{
    /// <summary>
    /// Add-in-side half of the System.AddIn pipeline: exposes the add-in's IVlcPlayerCtlAddin view
    /// as the contract that crosses the isolation boundary, forwarding every call unchanged.
    /// </summary>
    [AddInAdapter]
    public class VlcPlayerCtlAddInAdapter : ContractBase, IVlcPlayerCtlContract
    {
        /// <summary>
        /// Set once by the constructor and the target of every call. A null view is not checked
        /// here, so the first forwarded call would throw NullReferenceException.
        /// </summary>
        private IVlcPlayerCtlAddin _view;

        /// <summary>
        /// System.AddIn builds the adapter around the activated add-in's view before any contract
        /// call arrives.
        /// </summary>
        public VlcPlayerCtlAddInAdapter(IVlcPlayerCtlAddin view)
        {
            this._view = view;
        }

        public void Invoke(PlayerBlockCmdModel cmd)
        {
            _view.Invoke(cmd);
        }

        public INativeHandleContract GetUI(int id)
        {
            // The WPF element can't cross the boundary; it goes as a native-handle contract that
            // the host adapter turns back into an element. The call comes on a remoting thread:
            // the contract is made on the element's own thread.
            var ui = _view.GetUI(id);
            // Dispatcher.Invoke blocks this thread until the element's thread has run the
            // conversion, so that thread's message loop must be running or the call waits.
            return ui.Dispatcher.Invoke(() => FrameworkElementAdapters.ViewToContractAdapter(ui));
        }

        public PlayerBlockStatusModel GetStatus()
        {
            // Called once per host request and never cached. The shown add-in hands over each
            // trigger and each state change only once, so an extra call here would swallow them.
            return _view.GetStatus();
        }

        public bool PlayUrl(string url)
        {
            return _view.PlayUrl(url);
        }

        public void Pause()
        {
            _view.Pause();
        }

        public void Stop()
        {
            _view.Stop();
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            _view.VideoSetAspectRatio(aRatio);
        }

        public void VideoSetContrast(float value)
        {
            _view.VideoSetContrast(value);
        }

        public void VideoSetBrightness(float value)
        {
            _view.VideoSetBrightness(value);
        }

        public void VideoSetHue(float value)
        {
            _view.VideoSetHue(value);
        }

        public void VideoSetSaturation(float value)
        {
            _view.VideoSetSaturation(value);
        }

        public float VideoGetContrast()
        {
            return _view.VideoGetContrast();
        }

        public float VideoGetBrightness()
        {
            return _view.VideoGetBrightness();
        }

        public float VideoGetHue()
        {
            return _view.VideoGetHue();
        }

        public float VideoGetSaturation()
        {
            return _view.VideoGetSaturation();
        }

        public void SetVideoVolume(int value)
        {
            _view.SetVideoVolume(value);
        }

        public int GetVideoVolume()
        {
            return _view.GetVideoVolume();
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return _view.VideoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return _view.VideoToggleRecord(path, name);
        }

        public void VideoRecordSearchIFrame(bool enable)
        {
            _view.VideoRecordSearchIFrame(enable);
        }

        public void SetMute(bool isMute)
        {
            _view.SetMute(isMute);
        }

        /// <summary>
        /// The lowercase name stays because the view and the contract both spell it this way.
        /// </summary>
        public void setVideoTime(long time)
        {
            _view.setVideoTime(time);
        }

        public void VideoMediaPlayerSetRate(float rate)
        {
            _view.VideoMediaPlayerSetRate(rate);
        }

        public void VideoNextFrame()
        {
            _view.VideoNextFrame();
        }

        public void SetChannelAbility(int channelAbility)
        {
            _view.SetChannelAbility(channelAbility);
        }
    }
}
