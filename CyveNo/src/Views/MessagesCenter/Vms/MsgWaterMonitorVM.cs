/*
 * View model for one message tab with fixed index 4. It fills its checkbox list with message types
 * 23 and 24, then requests the alert type list over HTTP. The reply handler shows a server error
 * only when the reply is not marked as the first load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using CyveNo.ViewModels;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Event;

using DrareTra.Event;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;


namespace CyveNo.Views.MessagesCenter.Vms
{
    /// <summary>
    /// 报警消息VM
    /// </summary>
    public class MsgWaterMonitorVM : MsgDataGridBaseVM
    {
        public MsgWaterMonitorVM()
        {
            // Tab position of this view model in the shared message grid base.
            m_TabItemIndex = 4;
            InitMsgType();

            // The listener is registered before the request is sent, so a fast reply is not
            // missed.
            EventMgr.AddListener(S_GetTabAlertTypeList._ID, CallBackGetAITypeList);
            HttpMgr.SendPost(S_GetTabAlertTypeList._ID, S_GetTabAlertTypeList._URL, "", true);
        }

        private void InitMsgType()
        {
            MsgCheckBoxModel msgCheckBox1 = new MsgCheckBoxModel();
            msgCheckBox1.msgType = 23;
            msgCheckBox1.Content = "区域入侵";

            MsgCheckBoxModel msgCheckBox2 = new MsgCheckBoxModel();
            msgCheckBox2.msgType = 24;
            msgCheckBox2.Content = "滞留告警";

            this.CheckBoxList.Add(msgCheckBox1);
            this.CheckBoxList.Add(msgCheckBox2);
        }

        /// <summary>
        /// 获取云眼AI中心的消息类型列表，及对应的名称
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetAITypeList(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_GetTabAlertTypeList dataModel = null;
            bool isFirstTime = false;
            if (pArg is S_GetTabAlertTypeList)
            {
                dataModel = pArg as S_GetTabAlertTypeList;
            }
            else
            {
                object[] replyArgs = pArg as object[];
                dataModel = replyArgs[0] as S_GetTabAlertTypeList;
                // The second array element marks the first load. When it is true, the error
                // message is suppressed below.
                isFirstTime = Convert.ToBoolean(replyArgs[1]);
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载AI中心消息类型", () =>
            {
                if (dataModel.code != 0 && !isFirstTime)
                {
                    NetDataCommon.ShowNetMsg(dataModel);
                }
            });
        }

        private void AddCheckBox(List<IModelDataHandle.ResponseModel.AlertInfo.AlertTypeInfoDto> dtoList)
        {
        }
    }
}
