/*
 * Lets the user edit which alert message types are selected and saves the selected ones to the
 * server for one device. The constructor copies each item of an AlertMessageModel into a working
 * list, so checkbox changes stay off the model until a save succeeds. SaveTypeLst first asks for
 * the cloud video list through an event. Its callback posts the selected IDs and registers
 * HandleSaveAlertConfig. That handler writes the selections back into the model and rebroadcasts
 * the video list only when the server returns code 0.
 */
using CyveNo.Device;
using CyveNo.Event;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Collections.Generic;
using IModelDataHandle.ResponseModel;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;
using System;
using DrareTra.Event;
using DrareTra.Helpers;
using System.Windows;

namespace CyveNo.ViewModels
{

    public class AlertMessageSettingVM : ViewModelBase
    {
        #region  --------变量-----------

        private ObservableCollection<AlertMessageTypeItem> _alertTypeList;//警情消息类型列表

        #endregion
        #region  --------构造函数-------
        public AlertMessageSettingVM() : this(null, null)
        {
        }

        /// <summary>
        /// 原始的警情类型列表所在的模型，默认 AlertMessageModel.Instance
        /// </summary>
        private readonly AlertMessageModel m_OriModel;

        /// <summary>
        /// 要保存设置的设备；为空时取云录像列表的第一台设备
        /// </summary>
        private readonly string m_DeviceCode;

        public AlertMessageSettingVM(AlertMessageModel ori, string deviceCode)
        {
            // With a null model argument the shared instance is used, so the parameterless
            // constructor edits the global list.
            m_OriModel = ori ?? AlertMessageModel.Instance;
            m_DeviceCode = deviceCode;
            this.AlertTypeList = new ObservableCollection<AlertMessageTypeItem>();

            //记录原始的警情类型列表
            foreach (var item in m_OriModel.allAlertTypeList)
            {
                // Each entry gets a new item instead of being reused, so unsaved toggles never
                // reach the model; the later write-back matches items by ID.
                AlertMessageTypeItem alertMessageTypeItem = new AlertMessageTypeItem();
                alertMessageTypeItem.ID = item.ID;
                alertMessageTypeItem.MessageColor = item.MessageColor;
                alertMessageTypeItem.Selected = item.Selected;
                alertMessageTypeItem.Text = item.Text;
                this.AlertTypeList.Add(alertMessageTypeItem);
            }

        }

        #endregion
        #region   -----------属性---------

        public ObservableCollection<AlertMessageTypeItem> AlertTypeList
        {
            get { return _alertTypeList; }
            set { _alertTypeList = value;
                OnPropertyChanged(() => AlertTypeList);
            }
        }

        #endregion
        #region ----------方法----------
        /// <summary>
        /// 保存所有选中的警情消息类型
        /// </summary>
        public void SaveTypeLst()
        {
            //记录当前全局设备列表中的设备
            Action<List<NetDataVideoCloud>> call = delegate (List<NetDataVideoCloud> videos)
            {
                // This runs when a listener of CloudPlayGetCloudVideoList invokes the callback
                // with the current video list, so the ID join, the listener registration and the
                // post all happen at that point.
                Dictionary<string, string> param = new Dictionary<string, string>();
                string alertTypeIds = "";
                foreach (AlertMessageTypeItem item in AlertTypeList)
                {
                    if (item.Selected)
                    {
                        // IDs are joined with a trailing comma that is trimmed below. For example,
                        // selected IDs 3 and 7 give "3,7," and then "3,7"; with nothing selected
                        // the parameter is an empty string.
                        alertTypeIds = alertTypeIds + item.ID.ToString() + ",";
                    }
                }
                if (alertTypeIds.Length != 0)
                {
                    alertTypeIds= alertTypeIds.Substring(0, alertTypeIds.Length - 1);
                }
                param.Add("alertTypeList",alertTypeIds);
                // The first video's device code is used only when no device code was given, and
                // that fallback needs a non-empty video list.
                param.Add("deviceCode", m_DeviceCode ?? videos.FirstOrDefault().deviceCode);
                // The listener is added before the post so the response has a handler when it
                // arrives; the handler removes it again.
                EventMgr.AddListener(S_SetAlertMessageConfig._ID, HandleSaveAlertConfig);
                // The video list travels with the request; HandleSaveAlertConfig reads it back as
                // the second element of its argument array.
                HttpMgr.SendPost(S_SetAlertMessageConfig._ID, S_SetAlertMessageConfig._URL, param,videos);
            };

            EventMgr.TriggerEvent(EventId.CloudPlayGetCloudVideoList, call);
        }
        #endregion
        #region ----------回调------------

        private void HandleSaveAlertConfig(object obj)
        {
            try
            {
                // Removing the listener first means each registration handles a single response,
                // so repeated saves do not stack handlers.
                EventMgr.RemoveListener(S_SetAlertMessageConfig._ID, HandleSaveAlertConfig);

                object[] objs = obj as object[];
                S_SetAlertMessageConfig response = objs[0] as S_SetAlertMessageConfig;
                if (response.code != 0)
                {
                    // The message box is marshalled onto the UI thread through the application
                    // dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBox_Ext.Show("保存失败,原因：" + response.msg);
                    });
                }
                else
                {
                    //用选中类型更新原始的类型列表数据项
                    foreach (var item in this.AlertTypeList)
                    {
                        // Only the Selected flag is copied back, matched by ID; working items with
                        // no match in the model are skipped.
                        var find = m_OriModel.allAlertTypeList.FirstOrDefault(p => { return p.ID == item.ID; });
                        if (find!=null)
                        {
                            find.Selected = item.Selected;
                        }
                    }


                    List<NetDataVideoCloud> videos = objs[1] as List<NetDataVideoCloud>;
                    EventMgr.TriggerEvent(EventId.CloudPlaybackListAllLoadedNotify, videos);


                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing or short argument array, is logged by message
                // only, and the model is then left unchanged.
                LogHelper.WriteLog(ex.Message, DrareTra.Helpers.LogType.ERROR, "", "");
            }

        }
        #endregion
    }
}
