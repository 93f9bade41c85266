using System;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CyveNo.Live;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    public class FocusZoomPanControlAddin : AddinAbstract
    {
        public FocusZoomPanControlAddin(VlcPlayerBlockItemVM block) : base(block)
        {

        }

        /// <summary>
        /// Unlike ZoomControl, this takes the firmware version and device source from the caller
        /// rather than from the block's PlayInfo.
        /// </summary>
        public void FocusControl(FocusControlType pActionType, string uid, int fwVersion, string deviceSource)
        {
            try
            {
                string deviceCode = null;
                // A null uid falls back to the block's own device, so callers can steer another
                // device by passing its code.
                if(uid == null)
                    deviceCode = this.PBlock.PlayInfo.uid;
                else
                    deviceCode = uid;
                DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).FocusControl(pActionType, deviceCode, this.PBlock.PlayInfo.treeType);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.ToString());
            }
        }

        #region 缩放
        public void ZoomControl(ZoomControlType pActionType, string uid)
        {
            try
            {
                string deviceCode = null;
                if (uid == null)
                    deviceCode = this.PBlock.PlayInfo.uid;
                else
                    deviceCode = uid;
                // The policy comes from the block's PlayInfo, so a uid passed here is steered with
                // the block device's firmware and source.
                DeviceControlPolicyFactory.GetPolicy(this.PBlock.PlayInfo.fwVersion, this.PBlock.PlayInfo.deviceSource).ZoomControl( pActionType, deviceCode,this.PBlock.PlayInfo.treeType);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.ToString());
            }
        }
        #endregion
    }
}
