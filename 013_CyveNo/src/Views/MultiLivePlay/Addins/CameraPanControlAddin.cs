using System;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.Live;
using CyveNo.ViewModels;

namespace CyveNo.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 云台方向键插件
    /// </summary>
    public class CameraPanControlAddin : AddinAbstract
    {
        public CameraPanControlAddin(VlcPlayerBlockItemVM block) : base(block)
        {

        }

        public void DeviceControl(DeviceControlType pActionType,int speed,int fwVersion, string deviceSource)
        {
            try
            {
                // The policy is looked up again on every call from fwVersion and deviceSource. Any
                // failure is logged here and never reaches the caller.
                DeviceControlPolicyFactory.GetPolicy(fwVersion, deviceSource).DeviceControl(pActionType, this.PBlock.PlayInfo.uid, this.PBlock.PlayInfo.treeType, speed, fwVersion, deviceSource);
            }
            catch (Exception ex)
            {
                DrareTra.Helpers.LogHelper.WriteLog("设备执行指定动作" + ex.ToString());
            }
        }
    }
}
