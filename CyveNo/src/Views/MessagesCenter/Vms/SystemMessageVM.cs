/*
 * Shows a paged list of system messages from the last ten days. Each page request shows the
 * loading indicator, registers a listener for the server reply and posts the page number, page
 * size and a time window. The reply is handled on the UI thread, where the listener is removed,
 * the indicator is hidden and the list is refilled. The page commands move CurrentIndex first and
 * request afterwards, so an empty reply steps the index back. They raise OnDataRefreshed as soon
 * as the request is sent, not when the data arrives.
 */
using IModelDataHandle.NetData.AlroRen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Function;
using CyveNo.ViewModels;
using CyveNo.Views.MessagesCenter.Model;

namespace CyveNo.Views.MessagesCenter.Vms
{
    public class SystemMessageVM : ViewModelBase
    {
        /// <summary>
        /// Number of messages asked for per page, sent as pageSize.
        /// </summary>
        private int _PageSize = 20;

        /// <summary>
        /// One-based page number; the previous-page command never moves it below 1.
        /// </summary>
        private int _CurrentIndex = 1;

        /// <summary>
        /// Width of the query window in days, counted back from today.
        /// </summary>
        private int _Days = 10;

        private ObservableCollection<SystemMessageItem> _MessageItemList = new ObservableCollection<SystemMessageItem>();

        private Visibility _LoadingVisiable = Visibility.Collapsed;


        public int CurrentIndex
        {
            get => _CurrentIndex;
            set
            {
                _CurrentIndex = value;
                OnPropertyChanged(() => CurrentIndex);
            }
        }

        public ObservableCollection<SystemMessageItem> MessageItemList
        {
            get => _MessageItemList;
            set
            {
                _MessageItemList = value;
                OnPropertyChanged(() => MessageItemList);
            }
        }

        public Visibility LoadingVisiable
        {
            get => _LoadingVisiable;
            set
            {
                _LoadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        public CommandBase PrePageCommand { get; set; }

        public CommandBase NextPageCommand { get; set; }

        public CommandBase JumpToWebCommand { get; set; }


        public event Action OnDataRefreshed;


        /// <summary>
        /// Page 1 is requested immediately on construction, before the commands are assigned.
        /// </summary>
        public SystemMessageVM()
        {
            //这是系统消息
            RequestSystemMsgList(CurrentIndex);
            PrePageCommand = new CommandBase(OnPrePageCommand);
            NextPageCommand = new CommandBase(OnNextPageCommand);
            JumpToWebCommand = new CommandBase(OnJumpToWebCommand);
        }

        /// <summary>
        /// 请求系统消息
        /// </summary>
        private void RequestSystemMsgList(int pageNo)
        {
            LoadingVisiable = Visibility.Visible;
           
            // The listener is added for each request and removed again in the callback once a
            // reply arrives.
            EventMgr.AddListener(S_GetSysMessageList._ID, RequestSystemMsgListCallback);

            Dictionary<string, string> paramdata = new Dictionary<string, string>();

            var now = DateTime.Now;
            // The window spans whole days. With _Days at 10, it starts at midnight on the date ten
            // days before today and ends at today's 23:59:59, covering eleven calendar dates.
            var start = now.AddDays(-_Days);

            paramdata.Add("pageNum", $"{pageNo}");
            paramdata.Add("pageSize", $"{_PageSize}");
            paramdata.Add("startTime", start.ToString("yyyy-MM-dd") + " 00:00:00:000");
            paramdata.Add("endTime", now.ToString("yyyy-MM-dd") + " 23:59:59:000");

            HttpMgr.SendPost(S_GetSysMessageList._ID, S_GetSysMessageList._URL, paramdata);
        }

        private void RequestSystemMsgListCallback(object obj)
        {
            // Replies may arrive off the UI thread, so the call is replayed synchronously on the
            // dispatcher and bound properties and the collection are changed only there.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                //不是主线程
                Application.Current.Dispatcher.Invoke(new Action((() =>
                {
                    RequestSystemMsgListCallback(obj);
                })));
                return;
            }
            //归还事件响应
            LoadingVisiable = Visibility.Collapsed;

            EventMgr.RemoveListener(S_GetSysMessageList._ID, RequestSystemMsgListCallback);

            // A null reply stops after the listener is removed and the indicator hidden, leaving
            // the current list as it is.
            if (obj == null)
            {
                return;
            }

            if (obj is S_GetSysMessageList sysMessageList)
            {
                // A non-zero code shows the server's message and keeps the current page on screen.
                if (sysMessageList.code != 0)
                {
                    NetDataCommon.ShowNetMsg(sysMessageList);
                    return;
                }

                if (sysMessageList.data.sysMessageList.Count == 0)
                {
                    // An empty page means the request went past the end. If Next moves from page 3
                    // to 4 and page 4 comes back empty, CurrentIndex returns to 3 while the page 3
                    // items stay shown.
                    if (CurrentIndex > 1)
                    {
                        CurrentIndex--;
                    }
                    return;
                }
                // A non-empty reply replaces the list rather than appending to it.
                MessageItemList.Clear();
                foreach (SysMessagePo messagePo in sysMessageList.data.sysMessageList)
                {
                    // When extras is absent, searchImageId is null.
                    var item = new SystemMessageItem()
                    {
                        Id = messagePo.id,
                        Content = messagePo.content,
                        CreateTime = messagePo.createTime,
                        Type = messagePo.smallType,
                        searchImageId = messagePo.extras?.id
                    };
                    MessageItemList.Add(item);
                    // Reassigning the same collection raises a MessageItemList change notification
                    // for every item added.
                    MessageItemList = MessageItemList;
                }
            }
        }

        /// <summary>
        /// 前一页
        /// </summary>
        private void OnPrePageCommand(object obj)
        {
            if (1 == CurrentIndex)
            {
                return;
            }
            CurrentIndex--;
            RequestSystemMsgList(CurrentIndex);
            // Raised right after the request is posted, before the reply updates the list.
            OnDataRefreshed?.Invoke();
        }


        /// <summary>
        /// 后一页
        /// </summary>
        private void OnNextPageCommand(object obj)
        {

            CurrentIndex++;
            RequestSystemMsgList(CurrentIndex);
            OnDataRefreshed?.Invoke();
        }


        /// <summary>
        /// 跳转
        /// </summary>
        private void OnJumpToWebCommand(object obj)
        {
            // Only a SystemMessageItem parameter triggers navigation; any other parameter is
            // ignored.
            if (obj is SystemMessageItem messageItem)
            {
                var type = messageItem.Type;
                var searchImageId = messageItem.searchImageId;
                PushSystemMessageHelper.JumpToWebByType(type, searchImageId);
                OnDataRefreshed?.Invoke();
            }
        }
    }
}
