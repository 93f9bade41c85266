/*
 * Drives a device-filter window: it loads tag types and a three-level tag tree from the server,
 * builds tabbed pickers for them, then queries devices page by page and tracks how many rows are
 * selected. setWindow must run first, because it stores the window whose controls every query and
 * tree builder reads, and it requests the tag-type list. Each server reply arrives through an
 * EventMgr listener keyed by a response id, and the tag-lookup id is suffixed "0", "1" or "2" for
 * the successive tree levels; UI work is queued onto the dispatcher. A query result may carry a
 * uuId, after which a two-second DispatcherTimer polls the total count until the server reports it
 * finished or the polling window lapses. Tag choices live in SelectItemList and ThreeSelectItem,
 * and the last query's parameters live in filterdata, which export reuses.
 */
using IModelDataHandle.NetData.CloudEyes;
using Microsoft.Expression.Interactivity.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Net;


using CyveNo.ViewModels;
using CyveNo.Views.DeviceFilter;
using CyveNo.Views.WorkBenchs;

namespace CyveNo.Views
{
    /// <summary>
    /// 组分类
    /// </summary>
    public class DeviceFilterWindowViewModel : ViewModelBase
    {


        /// <summary>
        /// One row of the device result list; setting Selected announces the change so the parent
        /// view model can keep DeviceFilterSelectCount in step.
        /// </summary>
        public class FilterData : ViewModelBase
        {
            public CommandBase CheckedCMD;
            private bool _selected;

            public bool Selected
            {
                get { return _selected; }
                set
                {
                    // The notification is raised on every assignment, before the field changes and
                    // even when the value is the same, so assigning true to a row that is already
                    // selected still adds one to the count through CallBackGroupDeviceSelect.
                    EventMgr.TriggerEvent(EventId.NotifyGroupDeviceSelect, value, false);
                    _selected = value;
                    OnPropertyChanged(() => Selected);
                }
            }
            private string _deviceName;

            public string DeviceName
            {
                get { return _deviceName; }
                set
                {

                    _deviceName = value;
                    OnPropertyChanged(() => DeviceName);
                }
            }
            private string _deviceCode;

            public string DeviceCode
            {
                get { return _deviceCode; }
                set
                {

                    _deviceCode = value;
                    OnPropertyChanged(() => DeviceCode);
                }
            }
            private string _onlineStatus;

            /// <summary>
            /// Display text, filled from the numeric device status in CallBackDeviceFilterSelect;
            /// it is separate from the outer integer OnlineStatus filter.
            /// </summary>
            public string OnlineStatus
            {
                get { return _onlineStatus; }
                set
                {
                    _onlineStatus = value;
                    OnPropertyChanged(() => OnlineStatus);
                }
            }
            private string _devicePath;

            public string DevicePath
            {
                get { return _devicePath; }
                set
                {
                    _devicePath = value;
                    OnPropertyChanged(() => DevicePath);
                }
            }

        }





        /// <summary>
        /// Paging cursor returned by each device query and sent back with the next one; 0 starts a
        /// fresh query, and -1 from the server means there is no further page.
        /// </summary>
        public long lastId = 0;
        /// <summary>
        /// Number of rows in the most recently received page, not the running total.
        /// </summary>
        public long DeviceFilterListCount = 0;

        /// <summary>
        /// Query id from the server, stored once a reply carries a non-empty uuId; it is sent with
        /// later page requests and used by the timer to poll the total count.
        /// </summary>
        public string uuid = "";
        /// <summary>
        /// Tag items whose keys are joined into tagCodeList for a query; they also mark matching
        /// items as selected when tag levels are rebuilt.
        /// </summary>
        public List<MenuItemInfo> SelectItemList = new List<MenuItemInfo>();
        /// <summary>
        /// The single third-level tag currently picked, or null; its key is appended after
        /// SelectItemList in tagCodeList, and the selection handlers use it to re-mark the matching
        /// list entry.
        /// </summary>
        public MenuItemInfo ThreeSelectItem = null;
        /// <summary>
        /// Refers to the same dictionary as the last request built by DeviceFilterSelect, so it
        /// includes lastId and uuId until export removes them.
        /// </summary>
        private Dictionary<string, string> filterdata = new Dictionary<string, string>();
        private bool _AllSelected;

        /// <summary>
        /// Setting true zeroes DeviceFilterSelectCount first; each row's Selected setter then
        /// raises a notification that CallBackGroupDeviceSelect counts, so with three rows the
        /// count goes 0, 1, 2, 3. Setting false leaves the count alone and lets each row decrement
        /// it, stopping at zero.
        /// </summary>
        public bool AllSelected
        {
            get
            {
                return _AllSelected;
            }
            set
            {
                _AllSelected = value;
                if (value)
                {
                    DeviceFilterSelectCount = 0;
                }
                foreach (var item in m_DeviceListModelLists)
                {
                    item.Selected = value;
                }

                OnPropertyChanged(() => AllSelected);
            }
        }
        private ObservableCollection<FilterData> m_DeviceListModelLists = new ObservableCollection<FilterData>();
        public ObservableCollection<FilterData> DeviceListModelLists
        {
            get { return m_DeviceListModelLists; }
            set
            {
                m_DeviceListModelLists = value;
                OnPropertyChanged(() => DeviceListModelLists);
            }
        }

        /// <summary>
        /// The window whose named controls, resources and popups the tree builders and the query
        /// read; it is null until setWindow runs.
        /// </summary>
        private DeviceFilterWindow window;
        private long _deviceFilterSelectCount;

        /// <summary>
        /// Number of checked rows. CallBackGroupDeviceSelect keeps it up to date one step at a time
        /// rather than recounting the rows.
        /// </summary>
        public long DeviceFilterSelectCount
        {
            get { return _deviceFilterSelectCount; }
            set
            {
                _deviceFilterSelectCount = value;
                OnPropertyChanged(() => DeviceFilterSelectCount);
            }
        }

        private long _deviceFilterTotalCount;

        /// <summary>
        /// Total matches reported by the count endpoint; it is reset to 0 when a new uuId arrives,
        /// and export checks it before it proceeds.
        /// </summary>
        public long DeviceFilterTotalCount
        {
            get { return _deviceFilterTotalCount; }
            set { _deviceFilterTotalCount = value; OnPropertyChanged(() => DeviceFilterTotalCount); }
        }

        private int _pageIndex;

        /// <summary>
        /// Incremented once per received select reply, including empty pages that trigger an
        /// automatic follow-up request; LoadMoreCommand compares it with TotalPage.
        /// </summary>
        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }
        /// <summary>
        /// Sent as pageSize with every device query.
        /// </summary>
        private int _pageSize = 200;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged(() => PageSize); }
        }
        private int _TotalPage;

        public int TotalPage
        {
            get { return _TotalPage; }
            set { _TotalPage = value; OnPropertyChanged(() => TotalPage); }
        }

        public CommandBase LoadCommand { get; set; }
        public CommandBase UnloadedCommand { get; set; }
        /// <summary>
        /// Replaced with a new left-docked TabControl each time second-level tags arrive; the
        /// newest one becomes the content of its first-level tab.
        /// </summary>
        public TabControl contenttab = new TabControl();

        /// <summary>
        /// Polls the device count every two seconds once a query returns a uuId; it stops when the
        /// count reports finished or when End finds the polling window over.
        /// </summary>
        protected System.Windows.Threading.DispatcherTimer timer;

        private Visibility _isLoadingVisibility = Visibility.Collapsed;
        /// <summary>
        /// Made visible as a device query is sent and collapsed as soon as its reply arrives,
        /// whether or not the query succeeded.
        /// </summary>
        public Visibility IsLoadingVisibility
        {
            get { return _isLoadingVisibility; }
            set
            {
                _isLoadingVisibility = value;
                OnPropertyChanged(() => IsLoadingVisibility);
            }
        }

        /// <summary>
        /// Copies the region tree types into MenuItemInfos and subscribes to the fixed reply ids
        /// for tag types, each tag level, export and row selection; the select and count listeners
        /// are instead added per request.
        /// </summary>
        public DeviceFilterWindowViewModel()
        {

            List<MenuItemInfo> menuItems = GetMenuItems();
            this.MenuItemInfos = new ObservableCollection<MenuItemInfo>(menuItems);
            timer = new System.Windows.Threading.DispatcherTimer();
            List<MenuItemInfo> menuList = new List<MenuItemInfo>();

            menuList.Add(new MenuItemInfo() { Key = "-100", Desc = "不限" });

            LoadCommand = new CommandBase(LoadExcute);
            UnloadedCommand = new CommandBase(UnloadedExcute);
            EventMgr.AddListener(S_GetAllTagTypeList._ID, CallBackGetAllTagTypeList);
            // The tag-lookup reply id gets a level suffix so one endpoint's replies reach three
            // handlers: "0" for a tag type's first level, "1" for second-level tags under a
            // first-level tag, and "2" for the third level.
            EventMgr.AddListener(S_GetTagInfoByTagTypeCode._ID + "0", CallBackGetTagInfoByTagTypeCode);
            EventMgr.AddListener(S_GetTagInfoByTagTypeCode._ID + "1", CallBackGetTagInfoByTagTypeCodeFirst);
            EventMgr.AddListener(S_GetTagInfoByTagTypeCode._ID + "2", CallBackGetTagInfoByTagTypeCodeSecond);
            EventMgr.AddListener(S_DeviceFilterExport._ID, CallBackDeviceFilterExport);
            EventMgr.AddListener(EventId.NotifyGroupDeviceSelect, CallBackGroupDeviceSelect);
        }

        private void LoadExcute(object obj)
        {


        }
        /// <summary>
        /// Removes exactly the listeners the constructor added; the per-request select and count
        /// listeners are cleared by the query commands instead.
        /// </summary>
        private void UnloadedExcute(object obj)
        {
            EventMgr.RemoveListener(S_GetAllTagTypeList._ID, CallBackGetAllTagTypeList);
            EventMgr.RemoveListener(S_GetTagInfoByTagTypeCode._ID + "0", CallBackGetTagInfoByTagTypeCode);
            EventMgr.RemoveListener(S_GetTagInfoByTagTypeCode._ID + "1", CallBackGetTagInfoByTagTypeCodeFirst);
            EventMgr.RemoveListener(S_GetTagInfoByTagTypeCode._ID + "2", CallBackGetTagInfoByTagTypeCodeSecond);
            EventMgr.RemoveListener(S_DeviceFilterExport._ID, CallBackDeviceFilterExport);
            EventMgr.RemoveListener(EventId.NotifyGroupDeviceSelect, CallBackGroupDeviceSelect);
        }

        /// <summary>
        /// Keeps the selected-row count: true adds one, and false subtracts one unless the count is
        /// already zero, so it never goes negative.
        /// </summary>
        private void CallBackGroupDeviceSelect(object obj)
        {
            if (Convert.ToBoolean(obj))
            {
                DeviceFilterSelectCount++;
                return;
            }
            if (DeviceFilterSelectCount == 0)
            {
                return;
            }
            DeviceFilterSelectCount--;
        }

        /// <summary>
        /// Must be called before any query or tag callback, since those read the stored window; it
        /// then requests the tag-type list, which CallBackGetAllTagTypeList turns into MenuLabels.
        /// </summary>
        public void setWindow(object win)
        {
            this.window = win as DeviceFilterWindow;
            window.beginTimeCtrl.Vm.EndLongTime = "00:00:00";
            Dictionary<string, string> data = new Dictionary<string, string>();
            HttpMgr.SendGet(S_GetAllTagTypeList._ID, S_GetAllTagTypeList._URL, data);
        }
        /// <summary>
        /// Handles a tag type's first-level tags. It expects three elements: the parsed response,
        /// the MenuItemInfo of the chosen tag type and the TabControl to fill. The type's Level
        /// picks the layout: 3 builds a tab per first-level tag and requests its children, 1 opens
        /// the sub popup with a flat list, and 0 closes both popups with a flat list.
        /// </summary>
        private void CallBackGetTagInfoByTagTypeCode(object pArg)
        {
            #region 验证数据

            if (pArg == null)
            {
                return;
            }
            object[] data = pArg as object[];
            if (data == null)
            {
                return;
            }

            if (data.Count() != 3)
            {
                return;
            }
            S_GetTagInfoByTagTypeCode s_GetTagInfoByTagTypeCode = data[0] as S_GetTagInfoByTagTypeCode;
            MenuItemInfo menuItemInfo = data[1] as MenuItemInfo;
            // Choosing the "不限" entry clears every tag choice and restores each label's original
            // text before the reply is processed.
            if (menuItemInfo.Desc == "不限")
            {
                this.SelectItemList.Clear();

                ObservableCollection<MenuItemInfo> menuItemInfos = new ObservableCollection<MenuItemInfo>();

                ThreeSelectItem = null;

                foreach (var label in MenuLabels)
                {
                    label.Desc = label.AlternativeDesc;
                    menuItemInfos.Add(label);
                }

                // A new collection holding the same label objects is assigned so that the
                // MenuLabels change notification is raised.
                MenuLabels = menuItemInfos;
            }

            // Stored for later handlers; it is set before the response code check, so it changes
            // even when the reply is an error.
            MyTabControl = data[2] as TabControl;
            if (s_GetTagInfoByTagTypeCode.code != 0)
            {
                NetDataCommon.ShowNetMsg(s_GetTagInfoByTagTypeCode);
                return;
            }
            #endregion
            //将标签信息加载到创建标签

            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载标签数据", () =>
            {
                List<MenuItemInfo> infos = new List<MenuItemInfo>();

                // Clearing the tabs and subMenuLabels first keeps an earlier tag type's tree from
                // mixing with this one.
                MyTabControl.Items.Clear();
                subMenuLabels = null;
                foreach (var item in s_GetTagInfoByTagTypeCode.data)
                {
                    // An item starts selected when its key is already in SelectItemList.
                    MenuItemInfo selecteditem = SelectItemList.FirstOrDefault(p => p.Key == item.tagValueCode);
                    MenuItemInfo info = new MenuItemInfo()
                    {
                        Key = item.tagValueCode,
                        Desc = item.tagNameCn,
                        AlternativeDesc = item.tagNameCn,
                        IsSelected = selecteditem != null,

                    };





                    infos.Add(info);
                    // For a three-level type, each first-level tag becomes a tab whose content
                    // arrives later through the "1" reply; opening the popup is queued once per
                    // tag.
                    if (menuItemInfo.Level == 3)
                    {

                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载标签数据", () =>
                        {
                            window.myPopup.IsOpen = true;
                        }, DispatcherPriority.Background);

                        TabItem newTabItem = new TabItem();
                        Style itemlKeyParse = window.Resources["TabItemStyle"] as Style;
                        newTabItem.Style = itemlKeyParse;
                        newTabItem.Header = item.tagNameCn;
                        MyTabControl.Items.Add(newTabItem);
                        MyTabControl.SelectedIndex = 0;
                        // Detaching before attaching keeps the handler registered only once,
                        // however many tabs or replies pass through here.
                        MyTabControl.SelectionChanged -= FirstLabels_OnSelectionChanged;
                        MyTabControl.SelectionChanged += FirstLabels_OnSelectionChanged;

                        //第三层级数据数据
                        Dictionary<string, string> thirddata = new Dictionary<string, string>();
                        thirddata.Add("tagTypeCode", menuItemInfo.Key);
                        thirddata.Add("tagCodeLv1", item.tagValueCode);
                        // The state array travels with the request and comes back after the
                        // response. It gives CallBackGetTagInfoByTagTypeCodeFirst the tab to fill,
                        // the tag type code, and this item as the parent for the next level.
                        HttpMgr.SendPost(S_GetTagInfoByTagTypeCode._ID + "1", S_GetTagInfoByTagTypeCode._URL, thirddata, new object[]
                        {
                            newTabItem,
                            menuItemInfo.Key,
                            info
                        });

                    }
                }

                // Levels 1 and 0 both show the first-level tags as a flat list in subMenuLabels;
                // they differ only in whether the sub popup opens.
                if (menuItemInfo.Level == 1)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载标签数据", () =>
                    {
                        window.myPopup.IsOpen = false;
                        window.mySubPopup.IsOpen = true;
                    }, DispatcherPriority.Background);

                    subMenuLabels = new ObservableCollection<MenuItemInfo>(infos);
                }
                else if (menuItemInfo.Level == 0)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载标签数据", () =>
                    {
                        window.myPopup.IsOpen = false;
                        window.mySubPopup.IsOpen = false;
                    }, DispatcherPriority.Background);

                    subMenuLabels = new ObservableCollection<MenuItemInfo>(infos);
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        public TabControl MyTabControl;
        public ListBox threeListBox;
        /// <summary>
        /// Handles second-level tags for one first-level tab. It expects four elements: the
        /// response, the first-level TabItem, the tag type code, and the first-level MenuItemInfo,
        /// which becomes each new item's Parent.
        /// </summary>
        private void CallBackGetTagInfoByTagTypeCodeFirst(object pArg)
        {
            #region 验证数据

            if (pArg == null)
            {
                return;
            }
            object[] data = pArg as object[];
            if (data == null)
            {
                return;
            }

            if (data.Count() != 4)
            {
                return;
            }
            S_GetTagInfoByTagTypeCode s_GetTagInfoByTagTypeCode = data[0] as S_GetTagInfoByTagTypeCode;
            TabItem newTabItem = data[1] as TabItem;
            string tagTypeCode = data[2] as string;
            MenuItemInfo subMenuItemInfo = data[3] as MenuItemInfo;
            if (s_GetTagInfoByTagTypeCode.code != 0)
            {
                NetDataCommon.ShowNetMsg(s_GetTagInfoByTagTypeCode);
                return;
            }
            #endregion

            //将标签信息加载到创建标签
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载标签数据", () =>
            {   //初始化
                List<MenuItemInfo> infos = new List<MenuItemInfo>();


                // Each reply builds a fresh inner TabControl with one tab per second-level tag,
                // and requests that tag's third-level items with the "2" id.
                contenttab = new TabControl();
                contenttab.BorderThickness = new Thickness(0);
                contenttab.TabStripPlacement = Dock.Left;
                foreach (var item in s_GetTagInfoByTagTypeCode.data)
                {
                    var info = new MenuItemInfo()
                    {
                        Key = item.tagValueCode,
                        AlternativeDesc = item.tagNameCn,
                        Desc = item.tagNameCn,
                        Parent = subMenuItemInfo
                    };

                    infos.Add(info);
                    TabItem tabItem = new TabItem();
                    tabItem.Header = item.tagNameCn;
                    Style itemlKeyParse = window.Resources["TabItemStyle2"] as Style;
                    tabItem.Style = itemlKeyParse;
                    contenttab.Items.Add(tabItem);

                    //第三层级数据数据
                    Dictionary<string, string> thirddata = new Dictionary<string, string>();
                    thirddata.Add("tagTypeCode", tagTypeCode);
                    thirddata.Add("tagCodeLv2", item.tagValueCode);

                    // The tab and its item go along as state, so the third-level reply knows which
                    // tab to fill and which parent to link.
                    HttpMgr.SendPost(S_GetTagInfoByTagTypeCode._ID + "2", S_GetTagInfoByTagTypeCode._URL, thirddata, new object[]
                    {
                           tabItem,
                           info
                     });
                }

                newTabItem.Content = contenttab;

                contenttab.SelectionChanged -= SecondLabels_OnSelectionChanged;
                contenttab.SelectionChanged += SecondLabels_OnSelectionChanged;

                // Setting index 0 after the handler is attached runs
                // SecondLabels_OnSelectionChanged for the first inner tab.
                contenttab.SelectedIndex = 0;
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// The last inner tab handled. It starts as a TabItem that no control holds, so the first
        /// real selection always gets past the equality check.
        /// </summary>
        TabItem selectSecondTabItem = new TabItem();
        /// <summary>
        /// When an inner tab changes, this makes its ListBox the current threeListBox. If a
        /// third-level tag is picked, it marks only the item with the same key as selected. Any
        /// exception inside the try block, such as content that is not a ListBox, is caught and
        /// ignored.
        /// </summary>
        private void SecondLabels_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TabControl)
            {
                TabControl tabControl = sender as TabControl;
                TabItem tabItem = tabControl.SelectedItem as TabItem;

                // Repeated events for the same tab are ignored.
                if (tabItem == selectSecondTabItem)
                {
                    return;
                }
                selectSecondTabItem = tabItem;
                Console.WriteLine("SecondLabels_OnSelectionChanged" + tabControl.SelectedItem);
                // Content stays null until the third-level reply has filled this tab, so nothing
                // is synced before then.
                if (tabItem.Content != null)
                {
                    ListBox listBox = tabItem.Content as ListBox;
                    try
                    {
                        threeListBox = listBox;
                        if (ThreeSelectItem == null)
                        {
                            return;
                        }
                        foreach (MenuItemInfo item in threeListBox.Items)
                        {
                            if (item.Key == ThreeSelectItem.Key)
                            {
                                item.IsSelected = true;
                            }
                            else
                            {

                                item.IsSelected = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }

        }

        /// <summary>
        /// Plays the same starting-value role as selectSecondTabItem, for the outer tabs.
        /// </summary>
        TabItem selectFirstTabItem = new TabItem();
        /// <summary>
        /// When an outer tab changes, this follows its inner TabControl to the selected inner tab
        /// and applies the same key sync to that tab's ListBox as SecondLabels_OnSelectionChanged
        /// does.
        /// </summary>
        private void FirstLabels_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TabControl)
            {


                TabControl tabControl = sender as TabControl;

                TabItem tabItem = tabControl.SelectedItem as TabItem;

                if (tabItem != null)
                {
                    if (tabItem == selectFirstTabItem)
                    {
                        return;
                    }
                    selectFirstTabItem = tabItem;
                    TabControl itemSource = tabItem.Content as TabControl;
                    // Returns while the tab's inner TabControl has not yet arrived from the "1"
                    // reply.
                    if (itemSource == null)
                    {
                        return;
                    }

                    TabItem threeTabItem = itemSource.SelectedItem as TabItem;
                    if (threeTabItem != null && threeTabItem.Content != null)
                    {
                        ListBox listBox = threeTabItem.Content as ListBox;
                        try
                        {
                            threeListBox = listBox;
                            if (ThreeSelectItem == null)
                            {
                                return;
                            }
                            foreach (MenuItemInfo item in threeListBox.Items)
                            {
                                if (item.Key == ThreeSelectItem.Key)
                                {
                                    item.IsSelected = true;
                                }
                                else
                                {

                                    item.IsSelected = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }

                }

            }
        }

        /// <summary>
        /// Handles third-level tags. It expects three elements: the response, the inner TabItem to
        /// fill, and the second-level MenuItemInfo used as each item's Parent, which makes
        /// Parent.Parent the first-level item when a label path is built later.
        /// </summary>
        private void CallBackGetTagInfoByTagTypeCodeSecond(object pArg)
        {
            #region 验证数据

            if (pArg == null)
            {
                return;
            }
            object[] data = pArg as object[];
            if (data == null)
            {
                return;
            }

            if (data.Count() != 3)
            {
                return;
            }
            S_GetTagInfoByTagTypeCode s_GetTagInfoByTagTypeCode = data[0] as S_GetTagInfoByTagTypeCode;
            TabItem newTabItem = data[1] as TabItem;
            MenuItemInfo subMenuItemInfo = data[2] as MenuItemInfo;

            if (s_GetTagInfoByTagTypeCode.code != 0)
            {
                NetDataCommon.ShowNetMsg(s_GetTagInfoByTagTypeCode);
                return;
            }
            #endregion

            //将标签信息加载到创建标签

            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载标签数据", () =>
            {   //初始化
                List<MenuItemInfo> infos = new List<MenuItemInfo>();

                // The new ListBox replaces threeListBox, so after several replies the field holds
                // the last one built until a selection handler or a click points it elsewhere.
                threeListBox = new ListBox();
                Style itemlKeyParse = window.Resources["threeListBoxStyle"] as Style;
                threeListBox.Style = itemlKeyParse;
                Style MenuListBoxItem = window.Resources["MenuListBoxItem"] as Style;
                threeListBox.ItemContainerStyle = MenuListBoxItem;
                foreach (var item in s_GetTagInfoByTagTypeCode.data)
                {
                    MenuItemInfo selecteditem = SelectItemList.FirstOrDefault(p => p.Key == item.tagValueCode);
                    var info = new MenuItemInfo()
                    {
                        Key = item.tagValueCode,
                        Desc = item.tagNameCn,
                        AlternativeDesc = item.tagNameCn,
                        IsSelected = selecteditem != null,
                        Parent = subMenuItemInfo
                    };

                    infos.Add(info);

                }

                threeListBox.ItemsSource = infos;
                // Single selection matches the one ThreeSelectItem that the click handler keeps.
                threeListBox.SelectionMode = SelectionMode.Single;
                // The click handler is attached to the left button-up preview event; detaching
                // before attaching keeps one registration.
                threeListBox.PreviewMouseLeftButtonUp -= Label_PreviewMouseLeftButtonDown;
                threeListBox.SelectionChanged -= Labels_OnSelectionChanged;

                threeListBox.PreviewMouseLeftButtonUp += Label_PreviewMouseLeftButtonDown;
                threeListBox.SelectionChanged += Labels_OnSelectionChanged;
                newTabItem.Content = threeListBox;
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Updates the picked third-level tag after a click in a third-level list; only labels
        /// whose IsSelected is true change. With no list selection, the first item is marked and
        /// picked. If the label has no children yet, the list's selection is picked. Otherwise, a
        /// selected item already among the children is unpicked and the label text restored, and a
        /// selected item outside them replaces the children. A pick shows its path as text, e.g.
        /// first level "A", second "B", item "C" gives "A/B/C".
        /// </summary>
        private void Label_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("Label_PreviewMouseLeftButtonDown");
            if (sender is ListBox)
            {

                threeListBox = sender as ListBox;
                ObservableCollection<MenuItemInfo> labels = new ObservableCollection<MenuItemInfo>();
                foreach (var label in MenuLabels)
                {
                    if (label.IsSelected)
                    {
                        foreach (MenuItemInfo item in threeListBox.Items)
                        {
                            // In this case only the first item is reached, because of the break.
                            if (!(threeListBox.SelectedItem is MenuItemInfo))
                            {
                                item.IsSelected = true;
                                ThreeSelectItem = item;
                                label.Desc = ThreeSelectItem.Parent.Parent.AlternativeDesc + "/" + ThreeSelectItem.Parent.AlternativeDesc + "/" + ThreeSelectItem.Desc;
                                break;
                            }
                            else if (label.Children.Count == 0)
                            {
                                ThreeSelectItem = threeListBox.SelectedItem as MenuItemInfo;
                                label.Desc = ThreeSelectItem.Parent.Parent.AlternativeDesc + "/" + ThreeSelectItem.Parent.AlternativeDesc + "/" + ThreeSelectItem.Desc;
                                label.Children.Clear();
                                label.Children.Add(ThreeSelectItem);
                                break;
                            }
                            else
                            {
                                // This handler leaves Children holding only the current pick. An
                                // already-picked item that is now unselected is skipped, so the
                                // loop can reach the newly selected one.
                                if (label.Children.Contains(item))
                                {
                                    if (item.IsSelected)
                                    {
                                        item.IsSelected = false;
                                        ThreeSelectItem = null;
                                        label.Children.Clear();
                                        label.Desc = label.AlternativeDesc;
                                        break;
                                    }
                                    else
                                    {

                                        continue;
                                    }
                                }
                                else
                                {
                                    if (item.IsSelected)
                                    {
                                        ThreeSelectItem = item;
                                        label.Desc = ThreeSelectItem.Parent.Parent.AlternativeDesc + "/" + ThreeSelectItem.Parent.AlternativeDesc + "/" + ThreeSelectItem.Desc;
                                        label.Children.Clear();
                                        label.Children.Add(item);
                                        break;

                                    }
                                }
                            }
                        }
                    }
                    labels.Add(label);
                }
                // A new collection with the same labels is assigned so that the MenuLabels change
                // notification is raised after descriptions change.
                MenuLabels = labels;
            }

        }

        private void Labels_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Console.WriteLine("Labels_OnSelectionChanged");

        }
        /// <summary>
        /// Handles one page of device results; its listener is removed on entry, and
        /// DeviceFilterSelect adds it again for every request. A non-empty uuId starts count
        /// polling. An empty page whose cursor is not -1 asks for the next page at once while the
        /// query is within its time window, and a non-empty page is appended to
        /// DeviceListModelLists.
        /// </summary>
        private void CallBackDeviceFilterSelect(object pArg)
        {
            IsLoadingVisibility = Visibility.Collapsed;
            EventMgr.RemoveListener(S_DeviceFilterSelect._ID, CallBackDeviceFilterSelect);
            if (pArg == null)
            {
                return;
            }
            S_DeviceFilterSelect s_DeviceFilterSelect = pArg as S_DeviceFilterSelect;

            if (s_DeviceFilterSelect == null)
            {
                return;
            }
            if (s_DeviceFilterSelect.code != 0)
            {
                NetDataCommon.ShowNetMsg(s_DeviceFilterSelect);
                return;
            }



            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载标签数据", () =>
            {
                PageIndex++;
                Dictionary<string, string> countParams = new Dictionary<string, string>();
                // A uuId marks a query whose count is being computed. The total resets, the id is
                // kept for later requests, a count request goes out at once, and the timer repeats
                // it every two seconds through End.
                if (!string.IsNullOrEmpty(s_DeviceFilterSelect.data.uuId))
                {
                    DeviceFilterTotalCount = 0;
                    uuid = s_DeviceFilterSelect.data.uuId;
                    countParams.Add("uuId", s_DeviceFilterSelect.data.uuId);
                    EventMgr.AddListener(S_DeviceFilterCount._ID, CallBackDeviceFilterCount);
                    HttpMgr.SendPost(S_DeviceFilterCount._ID, S_DeviceFilterCount._URL, countParams);
                    timer.Interval = TimeSpan.FromSeconds(2);

                    // Detaching before attaching keeps a single Tick handler across repeated
                    // queries.
                    timer.Tick -= Timer_Tick;
                    timer.Tick += Timer_Tick;
                    timer.Start();

                    IsLoadMore = true;
                }


                // The cursor is taken from every successful reply, so the next page request
                // continues after this one.
                lastId = s_DeviceFilterSelect.data.lastId;

                if (s_DeviceFilterSelect.data.deviceFilterList != null)
                {

                    DeviceFilterListCount = s_DeviceFilterSelect.data.deviceFilterList.Count;

                    if (s_DeviceFilterSelect.data.deviceFilterList.Count == 0)
                    {
                        if (lastId != -1)
                        {
                            // TimeSpan.Minutes is the minutes component, not the total; for
                            // example, 3 min 40 s since the query started gives 3, so the
                            // follow-up request is sent.
                            if (DateTime.Now.Subtract(DeviceFilterSelectStartTime).Minutes <= 5)
                            {
                                DeviceFilterSelect(s_DeviceFilterSelect.data.lastId);

                            }
                            else
                            {
                                IsLoadMore = false;
                            }
                        }
                        else
                        {
                            IsLoadMore = false;

                        }
                        return;
                    }

                    // More pages can be loaded only while the server's cursor is not -1.
                    if (lastId != -1)
                    {
                        IsLoadMore = true;
                    }
                    else
                    {
                        IsLoadMore = false;
                    }

                    foreach (var device in s_DeviceFilterSelect.data.deviceFilterList)
                    {
                        FilterData filterData = new FilterData();


                        filterData.DeviceCode = device.deviceCode;
                        filterData.DeviceName = device.deviceName;
                        filterData.DevicePath = device.fullPath;
                        // Status 1 shows as the online text; any other value shows as offline.
                        filterData.OnlineStatus = device.onlineStatus == 1 ? "在线" : "离线";
                        DeviceListModelLists.Add(filterData);
                    }

                }
            }, System.Windows.Threading.DispatcherPriority.Background);


        }

        /// <summary>
        /// Each two-second tick asks for the count of the stored query.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            End(uuid);
        }

        /// <summary>
        /// Applies the latest total. While the server has not finished counting and a query with a
        /// cursor and a uuid is active, the poll window start moves to now, so End keeps polling;
        /// once counting is finished, the timer stops. Unlike the select callback, this one does
        /// not remove its listener.
        /// </summary>
        private void CallBackDeviceFilterCount(Object pArg)
        {

            if (pArg == null)
            {
                return;
            }
            S_DeviceFilterCount s_DeviceFilterCount = pArg as S_DeviceFilterCount;

            if (s_DeviceFilterCount == null)
            {
                return;
            }
            if (s_DeviceFilterCount.code != 0)
            {
                NetDataCommon.ShowNetMsg(s_DeviceFilterCount);
                return;
            }



            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("筛选总数", () =>
            {

                DeviceFilterTotalCount = s_DeviceFilterCount.data.count;

                if (!s_DeviceFilterCount.data.finish)
                {

                    if (lastId != 0)
                    {
                        if (!string.IsNullOrEmpty(this.uuid))
                        {
                            DeviceFilterCountStartTime = System.DateTime.Now;
                        }
                    }
                }
                else
                {
                    if (s_DeviceFilterCount.data.finish)
                    {
                        timer.Stop();
                    }
                }
            }, System.Windows.Threading.DispatcherPriority.Background);


        }

        /// <summary>
        /// Sends another count request while the poll window is open, and otherwise stops the
        /// timer. The listener is added again on each call, which restores it after
        /// LoadMoreCommand, LookCommand or ResetCommand clear it.
        /// </summary>
        public void End(string uid)
        {
            // DeviceFilterCountStartTime is set at construction and moved forward by
            // CallBackDeviceFilterCount while counting is unfinished.
            if (DateTime.Now.Subtract(DeviceFilterCountStartTime).Minutes <= 5)
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("uuId", uid);
                EventMgr.AddListener(S_DeviceFilterCount._ID, CallBackDeviceFilterCount);
                HttpMgr.SendPost(S_DeviceFilterCount._ID, S_DeviceFilterCount._URL, data);
            }
            else
            {
                timer.Stop();
            }
        }




        /// <summary>
        /// Reports success once the export reply has code 0; errors go through ShowNetMsg.
        /// </summary>
        private void CallBackDeviceFilterExport(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_DeviceFilterExport s_DeviceFilterSelect = pArg as S_DeviceFilterExport;

            if (s_DeviceFilterSelect == null)
            {
                return;
            }
            if (s_DeviceFilterSelect.code != 0)
            {
                NetDataCommon.ShowNetMsg(s_DeviceFilterSelect);
                return;
            }

            MessageBox_Ext.Show("导出成功");
        }





        /// <summary>
        /// 获取标签数据
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetAllTagTypeList(Object pArg)
        {
            #region 初始化

            if (pArg == null)
            {
                return;
            }

            // Builds MenuLabels from the tag-type list: first a "不限" entry with an empty key and
            // level 0, then one entry per type with its code, name and level. AlternativeDesc
            // keeps the text to restore after a path has been shown. The code check runs inside
            // the dispatched action, so an error reply leaves MenuLabels unchanged.
            S_GetAllTagTypeList s_GetAllTagTypeList = pArg as S_GetAllTagTypeList;

            List<MenuItemInfo> labelItems = new List<MenuItemInfo>();
            List<MenuItemInfo> menuList = new List<MenuItemInfo>();

            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("获取标签数据接口回调", () =>
            {
                if (s_GetAllTagTypeList.code != 0)
                {
                    NetDataCommon.ShowNetMsg(s_GetAllTagTypeList);
                    return;
                }
                menuList.Add(new MenuItemInfo() { Key = "", Desc = "不限", AlternativeDesc = "不限", Level = 0 });

                foreach (var item in s_GetAllTagTypeList.data)
                {
                    menuList.Add(new MenuItemInfo()
                    {
                        Key = item.tagTypeCode,
                        Desc = item.tagType,
                        Level = item.tagLevel,
                        AlternativeDesc = item.tagType
                    });
                }

                labelItems.AddRange(menuList);

                MenuLabels = new ObservableCollection<MenuItemInfo>(labelItems);

            }, System.Windows.Threading.DispatcherPriority.Background);

            #endregion

        }

        /// <summary>
        /// Copies each entry of WorkBenchRegionListCtrl.deviceNameCombBoxList into a new
        /// MenuItemInfo, so later changes to these items leave the shared entries unchanged.
        /// </summary>
        private List<MenuItemInfo> GetMenuItems()
        {
            List<MenuItemInfo> MenuItemInfos = new List<MenuItemInfo>();

            foreach (var item in WorkBenchRegionListCtrl.deviceNameCombBoxList)
            {
                MenuItemInfo tag = item.Value;

                MenuItemInfos.Add(new MenuItemInfo()
                {
                    Key = tag.Key,
                    Desc = tag.Desc,
                    TreeType = tag.TreeType,
                    AlternativeDesc = tag.Desc,
                });
            }


            return MenuItemInfos;
        }

        private bool _sellectedAll;

        public bool SellectedAll
        {
            get { return _sellectedAll; }
            set { _sellectedAll = value; OnPropertyChanged(() => SellectedAll); }
        }

        private bool _IsLoadMore;

        /// <summary>
        /// Controls whether more pages can be requested; it is set from the cursor in each select
        /// reply and cleared right after LoadMoreCommand sends a request.
        /// </summary>
        public bool IsLoadMore
        {
            get { return _IsLoadMore; }
            set { _IsLoadMore = value; OnPropertyChanged(() => IsLoadMore); }
        }

        /// <summary>
        /// Exports all matches of the last query. It refuses when the total is zero, asks for
        /// confirmation showing the total, then posts filterdata with lastId and uuId removed,
        /// leaving only the filter criteria.
        /// </summary>
        public ICommand ExportDevicesCommand
        {
            get
            {
                return new ActionCommand(() =>
                {
                    if (DeviceListModelLists == null || DeviceFilterTotalCount == 0)
                    {
                        MessageBox_Ext.Show("暂无可以导出的设备", "导出设备", MessageBox_ExtButton.OK);
                        return;
                    }
                    var dTreeModel = window.MenuListBox.SelectedItem as MenuItemInfo;

                    if (MessageBox_Ext.Show("确认要导出" + DeviceFilterTotalCount + "条结果吗？", "导出设备", MessageBox_ExtButton.OKCancel) != true)
                    {
                        return;
                    }
                    // Because filterdata is the same dictionary as the last request, removing
                    // these keys changes that dictionary; the next DeviceFilterSelect builds a new
                    // one.
                    filterdata.Remove("uuId");
                    filterdata.Remove("lastId");


                    HttpMgr.SendPost(S_DeviceFilterExport._ID, S_DeviceFilterExport._URL, filterdata);

                });
            }
        }

        /// <summary>
        /// Goes through the AllSelected setter, which resets and then recounts the selected rows.
        /// </summary>
        public ICommand SelectedAllCommand
        {
            get
            {
                return new ActionCommand(new Action<object>(obj =>
                {
                    AllSelected = true;
                }));
            }
        }

        /// <summary>
        /// Requests the page after lastId unless PageIndex has reached TotalPage.
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                return new ActionCommand(new Action<object>(obj =>
                {
                    if (PageIndex == TotalPage)
                    {
                        return;
                    }
                    // Restarts the window in which empty pages trigger automatic follow-up
                    // requests.
                    DeviceFilterSelectStartTime = DateTime.Now;
                    // Clearing both reply ids first drops listeners from earlier requests;
                    // DeviceFilterSelect adds the select listener again, and End adds the count
                    // listener.
                    EventMgr.ClearListener(S_DeviceFilterSelect._ID);
                    EventMgr.ClearListener(S_DeviceFilterCount._ID);
                    DeviceFilterSelect(lastId);
                    // Hidden until the reply decides whether yet another page exists.
                    IsLoadMore = false;
                }));
            }
        }

        /// <summary>
        /// Starts a new query: it clears the result list, counters and cursor, drops stale
        /// listeners, and requests the first page with lastId 0.
        /// </summary>
        public ICommand LookCommand
        {
            get
            {
                return new ActionCommand(new Action(() =>
                {

                    AllSelected = false;
                    IsLoadMore = false;
                    PageIndex = 0;
                    lastId = 0;
                    DeviceFilterTotalCount = 0;
                    DeviceFilterSelectCount = 0;
                    DeviceListModelLists.Clear();
                    DeviceFilterListCount = 0;
                    EventMgr.ClearListener(S_DeviceFilterSelect._ID);
                    EventMgr.ClearListener(S_DeviceFilterCount._ID);
                    DeviceFilterSelectStartTime = DateTime.Now;


                    DeviceFilterSelect(lastId);

                }));
            }
        }

        /// <summary>
        /// Start of the window in which empty pages trigger automatic follow-up requests;
        /// LookCommand and LoadMoreCommand set it.
        /// </summary>
        private DateTime DeviceFilterSelectStartTime = DateTime.Now;
        /// <summary>
        /// Start of the count polling window that End checks.
        /// </summary>
        private DateTime DeviceFilterCountStartTime = DateTime.Now;

        /// <summary>
        /// Builds the query from the window's controls and the tag choices and posts it; the reply
        /// goes to CallBackDeviceFilterSelect.
        /// </summary>
        private void DeviceFilterSelect(long lastId)
        {
            EventMgr.AddListener(S_DeviceFilterSelect._ID, CallBackDeviceFilterSelect);

            TimeSpan dt = window.endTimeCtrl.Vm.DTime - window.beginTimeCtrl.Vm.DTime;
            // A span over 31 days only shows a message; the request is still built and sent.
            if (dt.TotalDays > 31)
            {
                MessageBox_Ext.Show("时间范围请限定在30天以内");
            }


            var dTreeModel = window.MenuListBox.SelectedItem as MenuItemInfo;

            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("treeType", dTreeModel.TreeType);

            // Tree type "6" also sends the selected item's key as regionId.
            if (dTreeModel.TreeType == "6")
            {
                data.Add("regionId", dTreeModel.Key);
            }
            // Start and end times are sent only when the second time option is checked.
            if (window.timeRadioBtn2 .IsChecked == true)
            {

                data.Add("startTime", window.beginTimeCtrl.Vm.DTime.ToString("yyyy-MM-dd HH:mm:ss"));
                data.Add("endTime", window.endTimeCtrl.Vm.DTime.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            // Joins the SelectItemList keys and then ThreeSelectItem's key with commas and drops
            // the trailing comma: keys "a" and "b" with picked "c" give "a,b,c,", sent as "a,b,c".
            // No tagCodeList is sent when no tag is chosen.
            string tagCodeList = "";

            if (SelectItemList != null && SelectItemList.Count != 0)
            {
                foreach (var item in SelectItemList)
                {
                    tagCodeList += item.Key + ",";
                }
            }
            if (ThreeSelectItem != null)
            {
                tagCodeList += ThreeSelectItem.Key + ",";
            }

            if (!string.IsNullOrEmpty(tagCodeList))
            {
                data.Add("tagCodeList", tagCodeList.Substring(0, tagCodeList.Length - 1));
            }
            data.Add("pageSize", PageSize.ToString());

            // OnlineStatus 1 asks for online devices as "1", 2 asks for offline devices as "0",
            // and 0 or any other value adds no filter.
            switch (OnlineStatus)
            {
                case 1:
                    data.Add("onlineStatus", "1");
                    break;
                case 2:
                    data.Add("onlineStatus", "0");
                    break;
                case 0:
                default:
                    break;
            }
            // filterdata is assigned before lastId and uuId are added, but it is the same
            // dictionary, so it holds them too.
            filterdata = data;
            data.Add("lastId", lastId.ToString());
            // The stored uuid goes with every page request, including the first page of a new
            // query.
            data.Add("uuId", uuid);

            IsLoadingVisibility = Visibility.Visible;
            HttpMgr.SendPost(S_DeviceFilterSelect._ID, S_DeviceFilterSelect._URL, data);

        }

        /// <summary>
        /// Returns the view model and the window's controls to their defaults: results, counters
        /// and cursor cleared, the first tree type, no time filter, no online filter, the first
        /// label, no tag choices, and every label's children and text restored.
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                return new ActionCommand(new Action(() =>
                {
                    IsLoadMore = false;
                    PageIndex = 0;
                    lastId = 0;
                    DeviceFilterTotalCount = 0;
                    DeviceFilterSelectCount = 0;
                    DeviceFilterListCount = 0;
                    DeviceListModelLists.Clear();
                    window.MenuListBox.SelectedIndex = 0;
                    // 0 means no online filter in DeviceFilterSelect.
                    OnlineStatus = 0;
                    window.timeRadioBtn.IsChecked = true;
                    window.timeRadioBtn2.IsChecked = false;
                    window.Labels.SelectedIndex = 0;
                    window.OnlineStatusRadio.IsChecked = true;
                    SelectItemList.Clear();
                    EventMgr.ClearListener(S_DeviceFilterSelect._ID);
                    EventMgr.ClearListener(S_DeviceFilterCount._ID);

                    ThreeSelectItem = null;
                    if (MenuLabels!=null)
                    {
                        ObservableCollection<MenuItemInfo> labels = new ObservableCollection<MenuItemInfo>();
                        foreach (MenuItemInfo label in MenuLabels)
                        {
                            label.Children.Clear();
                            label.Desc = label.AlternativeDesc;
                            labels.Add(label);
                        }
                        MenuLabels = labels;
                    }

                }));
            }
        }
        /// <summary>
        /// Tree types copied in the constructor by GetMenuItems.
        /// </summary>
        private ObservableCollection<MenuItemInfo> _menuItemInfos;

        public ObservableCollection<MenuItemInfo> MenuItemInfos
        {
            get { return _menuItemInfos; }
            set
            {
                _menuItemInfos = value;
                OnPropertyChanged(() => MenuItemInfos);
            }
        }

        private ObservableCollection<MenuItemInfo> _menuLabels;

        /// <summary>
        /// Top-level tag types plus the "不限" entry; other methods replace it with a new collection
        /// to raise notifications after label text changes.
        /// </summary>
        public ObservableCollection<MenuItemInfo> MenuLabels
        {
            get { return _menuLabels; }
            set
            {
                _menuLabels = value;
                OnPropertyChanged(() => MenuLabels);
            }
        }

        private ObservableCollection<MenuItemInfo> _subMenuLabels;

        /// <summary>
        /// Flat list of first-level tags for tag types of level 0 or 1; set to null whenever a new
        /// first-level reply arrives.
        /// </summary>
        public ObservableCollection<MenuItemInfo> subMenuLabels
        {
            get { return _subMenuLabels; }
            set
            {
                _subMenuLabels = value;
                OnPropertyChanged(() => subMenuLabels);
            }
        }

        private int _OnlineStatus;

        /// <summary>
        /// Online filter: 0 none, 1 online, 2 offline, as mapped in DeviceFilterSelect.
        /// </summary>
        public int OnlineStatus
        {
            get { return _OnlineStatus; }
            set { _OnlineStatus = value; OnPropertyChanged(() => OnlineStatus); }
        }
        /// <summary>
        /// Passes the rows whose Selected is true to a modal AddDeviceToGroupWindow, or shows a
        /// message when none are selected.
        /// </summary>
        public ICommand AddToGroupCommand
        {
            get
            {
                return new ActionCommand(new Action(() =>
                {
                    List<FilterData> deviceListModelLists = DeviceListModelLists.Where((FilterData obj) => { return obj.Selected; }).ToList();

                    if (deviceListModelLists == null || deviceListModelLists.Count == 0)
                    {
                        MessageBox_Ext.Show("还未选中设备，无法添加到分组", "添加到我的分组", MessageBox_ExtButton.OK);
                        return;
                    }
                    AddDeviceToGroupWindow addDeviceToGroupWindow = new CyveNo.Views.DeviceFilter.AddDeviceToGroupWindow(deviceListModelLists);
                    addDeviceToGroupWindow.ShowDialog();
                }));
            }
        }
    }
}
