/*
 * Fills an NVR detail window. The constructor shows the given code at once, then registers a
 * listener under a private request id and sends a GET for the device. The single reply updates the
 * window's text fields on the UI thread.
 */
using System.Collections.Generic;
using DrareTra.Event;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage.VM
{
    /// <summary>
    /// NVR设备详情: 按设备码查询设备信息并填入详情窗口
    /// </summary>
    public class NVRDeviceDetailVM : ViewModelBase
    {
        /// <summary>
        /// The query is sent under its own id, so only this window's answer reaches this view
        /// model.
        /// </summary>
        private static readonly string m_QueryId = S_QuerySingleDevice._ID + nameof(NVRDeviceDetailVM);

        private readonly NVRDeviceDetailWindow m_Window;

        public NVRDeviceDetailVM(NVRDeviceDetailWindow window, string deviceCode)
        {
            m_Window = window;
            m_Window.ID.Text = "设备ID：" + deviceCode;

            // Binds the private id to S_QuerySingleDevice so that the reply sent under this id is
            // parsed as that type.
            HttpMgr.BindDataType(m_QueryId, typeof(S_QuerySingleDevice));
            EventMgr.AddListener(m_QueryId, OnQuerySingleDevice);
            // Also removed when the window closes, so a window closed before the reply does not
            // leave this view model subscribed.
            m_Window.Closed += (sender, e) => EventMgr.RemoveListener(m_QueryId, OnQuerySingleDevice);

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("treeType", "1");
            param.Add("deviceCode", deviceCode);
            HttpMgr.SendGet(m_QueryId, S_QuerySingleDevice._URL, param);
        }

        private void OnQuerySingleDevice(object pArg)
        {
            // Only one reply is expected per window, so the listener is dropped on the first
            // answer, even a null one.
            EventMgr.RemoveListener(m_QueryId, OnQuerySingleDevice);
            S_QuerySingleDevice result = pArg as S_QuerySingleDevice;
            if (result == null)
            {
                return;
            }
            // A non-zero code shows the server message. Missing data leaves the device code that
            // was shown at construction.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("NVR设备详情", () =>
            {
                if (result.code != 0)
                {
                    NetDataCommon.ShowNetMsg(result);
                    return;
                }
                if (result.data == null)
                {
                    return;
                }
                m_Window.ID.Text = "设备ID：" + result.data.deviceCode;
                m_Window.location.Text = "位置：" + result.data.location;
                m_Window.deviceType.Text = "设备类型：" + result.data.deviceType;
                m_Window.nvrDeviceManufacturer.Text = "厂商：" + result.data.factoryId;
            });
        }
    }
}
