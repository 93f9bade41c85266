/*
 * Handles the AI tab of the message center: the constructor sets tab index 2, wires the load
 * command and subscribes to the alert-type-list event. When that event fires, the callback unpacks
 * the server response and, through AsyncExecuteUIHelper, shows its network message if it failed,
 * except on a first-time load.
 */
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using IModelDataHandle.ResponseModel.AlertInfo;
using Lierda.WPFHelper;
using System;
using System.Collections.Generic;
using DrareTra.Event;
using CyveNo.ViewModels;
using IModelDataHandle;

namespace CyveNo.Views.MessagesCenter.Vms
{
    /// <summary>
    /// AI消息数据处理类
    /// </summary>
    public class MsgAIVM : MsgDataGridBaseVM
    {

        public override CommandBase Window_LoadedCommand {get;set;}

        #region 构造方法
        public MsgAIVM()
        {
            this.m_TabItemIndex = 2;

            Window_LoadedCommand = new(WindowsLoad_Excute, null);

            // Registered per instance in the constructor, so responses reach this object even
            // before the load command runs.
            EventMgr.AddListener(S_GetTabAlertTypeList._ID, CallBackGetAITypeList);
        }
        #endregion
        #region 命令
        public override void WindowsLoad_Excute(object obj)
        {

        }
        #endregion

        #region 方法
        /// <summary>
        /// 服务器响应标签页右侧类型列表的回调方法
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

            // The argument is either the response itself or an array holding the response at index
            // 0 and a first-time flag at index 1; a bare response counts as not first time.
            if (pArg is S_GetTabAlertTypeList)
            {
                dataModel = (pArg as S_GetTabAlertTypeList)!;
            }
            else
            {
                object[] arr = pArg as object[];
                dataModel = (arr![0] as S_GetTabAlertTypeList)!; ;
                isFirstTime = Convert.ToBoolean(arr[1]);
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载AI中心消息类型",
             new(() =>
             {
                 #region 展示网络状态
                 if (dataModel.code != NetState.Succeed)
                 {
                     // With arr = { response, true }, a failed response shows no message.
                     if (!isFirstTime)
                     {
                         NetDataCommon.ShowNetMsg(dataModel);
                     }
                 }
                 #endregion
             }));
        }
        private void AddCheckBox(List<AlertTypeInfoDto> dtoList)
        {
        }
        #endregion
    }
}
