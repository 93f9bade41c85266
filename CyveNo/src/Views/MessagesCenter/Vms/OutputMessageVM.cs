/*
 * A singleton view model for a message-export screen, created lazily and reached through Instance.
 * Its constructor posts a request for alert types, and the callback turns the reply into
 * AlertTypesList on the UI thread. RequestOuput checks the device text and the selected small
 * types against conflict groups. It then posts the export and handles the reply in
 * RequestOuputCallback, which raises a success event. LoadingVisiable is set visible before each
 * post and collapsed when its callback runs. _ConflitBigType is rebuilt on every selection pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web;
using System.Windows;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Views.MessagesCenter.Model;
using CyveNo.Event;

namespace CyveNo.Views.MessagesCenter.Vms
{
    public class OutputMessageVM : CyveNo.ViewModels.ViewModelBase
    {
        /// <summary>
        /// With its default mode, Lazy runs this factory at most once, even when several threads
        /// read Instance at the same moment.
        /// </summary>
        private static readonly Lazy<OutputMessageVM> LazyInstance = new Lazy<OutputMessageVM>(() =>
        {
            return new OutputMessageVM();
        });

        public static OutputMessageVM Instance
        {
            get
            {
                return LazyInstance.Value;
            }
        }
        /// <summary>
        /// The setter swaps the whole collection and raises a change, while Clear and Add in the
        /// callback notify through the collection itself.
        /// </summary>
        private ObservableCollection<MessageBigTypeModel> _AlertTypesList = new ObservableCollection<MessageBigTypeModel>();
        public ObservableCollection<MessageBigTypeModel> AlertTypesList
        {
            get
            {
                return _AlertTypesList;
            }
            set
            {
                _AlertTypesList = value;
                OnPropertyChanged(() => AlertTypesList);
            }
        }
        /// <summary>
        /// Shown while a request is pending, so both request paths and their callbacks must keep
        /// this toggled in pairs.
        /// </summary>
        private Visibility _LoadingVisiable = Visibility.Collapsed;
        public Visibility LoadingVisiable
        {
            get
            {
                return _LoadingVisiable;
            }
            set
            {
                _LoadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }
        /// <summary>
        /// Sent unchanged as deviceCodes, and an empty value makes RequestOuput stop before any
        /// request is sent.
        /// </summary>
        private string _DeviceContent = "";
        public string DeviceContent
        {
            get
            {
                return _DeviceContent;
            }
            set
            {
                _DeviceContent = value;
                OnPropertyChanged(() => DeviceContent);
            }
        }

        public CommandBase PrePageCommand { get; set; }

        public CommandBase NextPageCommand { get; set; }
        public CommandBase RetryCommand { get; set; }
        public CommandBase DownloadCommand { get; set; }
        public CommandBase WindowLoadedCommand { get; set; }

        /// <summary>
        /// The alert types arrive later through the callback, so AlertTypesList is empty right
        /// after construction.
        /// </summary>
        public OutputMessageVM()
        {
            RequestAlertTypesList();
        }



        /// <summary>
        /// Each key is a group of big-type names with a leading '#'. Its flag turns true once a
        /// selected small type belongs to a big type in that group, and the List keys are compared
        /// by reference.
        /// </summary>
        private Dictionary<List<string>, bool> _ConflitBigType;

        /// <summary>
        /// Walks the entries in order and returns true when an entry and the one just before it are
        /// both true. With the two groups from ResetConflitTag, that means the selection touches
        /// both, for example "#AI消息" together with "#上下线".
        /// </summary>
        private bool CheckIfConflit()
        {
            bool first = false;
            foreach (var iter in _ConflitBigType)
            {
                if (first && iter.Value)
                {
                    return true;
                }
                first = iter.Value;
            }
            return false;
        }

        /// <summary>
        /// 选择指定的大类型消息
        /// </summary>
        /// <param name="bigTypeName"></param>
        /// <returns></returns>
        private bool SelectBigType(string bigTypeName)
        {
            // A name found in no group returns true without marking anything, so such types never
            // conflict. Otherwise the group is marked and the whole set is checked at once.
            foreach (var iter in _ConflitBigType)
            {
                foreach (var iter1 in iter.Key)
                {
                    if (iter1 == bigTypeName)
                    {
                        _ConflitBigType[iter.Key] = true;
                        return !CheckIfConflit();
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 设置可以冲突的tag
        /// </summary>
        private void ResetConflitTag()
        {
            // Fresh lists and flags on each call, so a selection from an earlier export attempt
            // cannot count toward a conflict.
            _ConflitBigType = new Dictionary<List<string>, bool>();
            _ConflitBigType.Add(new List<string>(){ "#iot消息", "#AI消息", "#平安慧眼应用", "#水域监控应用" }, false);
            _ConflitBigType.Add(new List<string>() { "#移动侦测", "#上下线" }, false);

        }
        /// <summary>
        /// 根据界面选择转换请求字符串
        /// </summary>
        private bool  GetSelectedMessages(ref string  messages)
        {
            // Must run first, because SelectBigType and CheckIfConflit read the dictionary this
            // builds.
            ResetConflitTag();
            bool first = true;
            foreach (var iter in AlertTypesList)
            {
                foreach (var iter1 in iter.SmallAlertTypeList)
                {
                    if (iter1.Selected)
                    {
                        // Returns at the first conflicting selection and leaves messages partly
                        // built, and RequestOuput then drops it.
                        if (!SelectBigType(iter.BigAlertName))
                        {
                            return false;
                        }
                        // Joins the selected small type codes with commas, so selecting 3 and then
                        // 7 gives "3,7". With nothing selected, messages keeps the value passed
                        // in.
                        if (!first)
                        {
                            messages += string.Format(",{0}", iter1.SmallAlertType);
                        }
                        else
                        {
                            first = false;
                            messages = string.Format("{0}", iter1.SmallAlertType);
                        }
                    }
                  
                }
            }
            return true;
        }
        /// <summary>
        /// 请求消息类型列表。
        /// </summary>
        private void RequestAlertTypesList()
        {
            LoadingVisiable = Visibility.Visible;
            // Added before the post and removed in the callback, so each request is handled once.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForOutput._ID, RequestAlertTypesListCallback);
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForOutput._ID, IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForOutput._URL);
        }

        private void RequestAlertTypesListCallback(object obj)
        {
            // AlertTypesList and LoadingVisiable are bound to the view, so the method calls itself
            // again on the dispatcher thread and the outer call returns.
            if (Application.Current.Dispatcher.CheckAccess() == false)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    RequestAlertTypesListCallback(obj);
                }));
                return;
            }

            LoadingVisiable = Visibility.Collapsed;
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForOutput._ID, RequestAlertTypesListCallback);
            // On a null response only the loading indicator is hidden, and the current list stays
            // as it was.
            if (obj == null)
            {

                return;
            }
            var model = obj as IModelDataHandle.NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForOutput;
            if (model.code != 0)
            {
                NetDataCommon.ShowNetMsg(model);
                return;
            }
            // Cleared only after a reply with code 0, so a failed request keeps the old entries.
            AlertTypesList.Clear();
            foreach (var iter in model.data)
            {
                // Types under the tab named "系统消息" are left out of the list.
                if ("系统消息" == iter.tabName)
                {
                    //不进行展示消息类型界面的展示。
                    continue;
                }
                foreach (var info in iter.data)
                {
                    var item = new MessageBigTypeModel();
                    // Going through ToString lets int.Parse accept whatever type the field holds,
                    // but it throws if the text is not an integer.
                    item.BigAlertType = int.Parse(info.bigAlertType.ToString());
                    // The '#' prefix is needed for the names to match those in ResetConflitTag.
                    item.BigAlertName = "#" + info.bigAlertTypeName;
                    foreach (var info1 in info.smallAlertTypeList)
                    {
                        var smallType = new MessageSmallTypeModel();
                        smallType.SmallAlertType = int.Parse(info1.smallAlertType.ToString());
                        smallType.SmallAlertTypeName = info1.smallAlertTypeName;
                        item.SmallAlertTypeList.Add(smallType);
                    }
                    AlertTypesList.Add(item);
                }
            }
        }

        private void RequestOuputCallback(object obj)
        {
            // Runs before the thread check, so on a background thread the listeners are cleared
            // there and again in the re-invoked call.
            EventMgr.ClearListener(IModelDataHandle.NetData.AlroRen.S_ExportMsg._ID);
            if (Application.Current.Dispatcher.CheckAccess() == false)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    RequestOuputCallback(obj);
                }));
                return;
            }

            LoadingVisiable = Visibility.Collapsed;
            if (obj == null)
            {

                return;
            }
            var model = obj as IModelDataHandle.NetData.AlroRen.S_ExportMsg;
            if (model.code != 0)
            {
                NetDataCommon.ShowNetMsg(model);
                return;
            }

            MessageBox_Ext.Show("消息导出请求成功!");

            // Lets other parts react to a successful export, with no payload.
            EventMgr.TriggerEvent(EventId.MessageOutputSuccessed, null);
        }

        /// <summary>
        /// Checks run in order: device text, then type conflicts, then an empty type list. Each
        /// check shows a message box and returns before any request is sent.
        /// </summary>
        public void RequestOuput(DateTime start, DateTime end, string email)
        {
            var content = DeviceContent;
            if (content.Length == 0)
            {
                MessageBox_Ext.Show("请选择设备!");
                return;
            }
            string messages = "";
            if (!GetSelectedMessages(ref messages))
            {
                MessageBox_Ext.Show("所选消息类型存在冲突,不能同时导出!");
                return;
            }
            if (messages.Length == 0)
            {
                MessageBox_Ext.Show("请选择消息类型!");
                return;
            }
            Dictionary<string, string> exportParams = new Dictionary<string, string>();
            exportParams.Add("deviceCodes", DeviceContent);
            // The "yyyy-MM-dd HH:mm:ss" format uses a 24-hour clock, so 2:05 PM is sent as
            // 14:05:00.
            exportParams.Add("startDateTime", start.ToString("yyyy-MM-dd HH:mm:ss"));
            exportParams.Add("endDateTime", end.ToString("yyyy-MM-dd HH:mm:ss"));
            exportParams.Add("alertTypeList", messages);
            exportParams.Add("emails", email);
 
            // The listener is registered before the loading indicator and the post, so the
            // callback is in place when the reply arrives.
            EventMgr.AddListener(IModelDataHandle.NetData.AlroRen.S_ExportMsg._ID, RequestOuputCallback);
            LoadingVisiable = Visibility.Visible;
            HttpMgr.SendPost(IModelDataHandle.NetData.AlroRen.S_ExportMsg._ID, IModelDataHandle.NetData.AlroRen.S_ExportMsg._URL, exportParams);
        }
    }
}
