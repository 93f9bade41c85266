/*
 * Loads the alert types, builds the switch grid from them, applies the user's saved switch states
 * and then posts each change the user makes. The Loaded command registers three EventMgr listeners
 * and posts the type-list request, and the Closing command removes the same three, so the two must
 * be bound as a pair. The type-list callback adds rows to the window's msgCenterGrid and fills
 * checkBoxs, and only then requests the switch list, whose callback sets IsChecked for matching
 * keys. A click posts an update, and its reply triggers NotifyWarnListMsg. LoadingVisiable is
 * shown before a request and hidden when the reply arrives.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AlertInfo;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage.VM
{
    /// <summary>
    /// View model for the alert-type switch window; it builds one slider check box per small alert
    /// type in code and posts each click as an on/off update.
    /// </summary>
    public class NotifyMsgTypeVM : ViewModelBase
    {
        /// <summary>
        /// Holds the owning window; the grid builder writes into its msgCenterGrid, and Ok and
        /// Cancel close it through Window.GetWindow.
        /// </summary>
        private NotifyMsgTypeWindow window = null;
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase CancelCommand { get; set; }
        public CommandBase OkCommand { get; set; }

        /// <summary>
        /// Starts Collapsed, so the overlay stays hidden until Window_Load sends the first request.
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// 加载
        /// </summary>
        public Visibility LoadingVisiable
        {
            get
            {
                return _loadingVisiable;
            }
            set
            {
                _loadingVisiable = value;
                OnPropertyChanged(() => LoadingVisiable);
            }
        }
        /// <summary>
        /// Keyed by smallAlertType as text; a duplicate type from the server makes Add throw while
        /// the grid is being built.
        /// </summary>
        private Dictionary<string, CheckBox> checkBoxs = new Dictionary<string, CheckBox>();
        /// <summary>
        /// The argument is cast with as, so an argument of any other type leaves window null, just
        /// as a null argument does.
        /// </summary>
        public NotifyMsgTypeVM(object obj)
        {
            if (obj != null)
                window = obj as NotifyMsgTypeWindow;

            this.Window_LoadedCommand = new CommandBase(Window_Load, null);
            this.Window_ClosingCommand = new CommandBase(Window_Closing, null);
            this.OkCommand = new CommandBase(OkExcute, null);
            this.CancelCommand = new CommandBase(CancelExcute, null);
        }

        #region 窗体操作事件
        private void Window_Load(object obj)
        {
            // The listeners are added before the first post, so a reply cannot arrive before its
            // handler is registered.
            EventMgr.AddListener(S_GetTabAlertTypeList._ID, CallBackGetAITypeList);
            EventMgr.AddListener(S_GetAlertReceiveSwitchList._ID, CallBackGetAlertReceiveSwitchList);
            EventMgr.AddListener(S_UpdateAlertReceiveSwitch._ID, CallBackUpdateAlertReceiveSwitch);

            LoadingVisiable = Visibility.Visible;

            // The type list must arrive first: the switch list is requested only after the check
            // boxes exist, so the states have boxes to land on.
            HttpMgr.SendPost(S_GetTabAlertTypeList._ID, S_GetTabAlertTypeList._URL, "", true);
        }

        /// <summary>
        /// The same handler methods that were passed to AddListener are removed, which detaches
        /// this view model from the three reply ids once the window closes.
        /// </summary>
        private void Window_Closing(object obj)
        {
            EventMgr.RemoveListener(S_GetTabAlertTypeList._ID, CallBackGetAITypeList);
            EventMgr.RemoveListener(S_GetAlertReceiveSwitchList._ID, CallBackGetAlertReceiveSwitchList);
            EventMgr.RemoveListener(S_UpdateAlertReceiveSwitch._ID, CallBackUpdateAlertReceiveSwitch);
        }

        /// <summary>
        /// Cancel and Ok both only close the window; there is nothing to save here because every
        /// switch change was already posted when its box was clicked.
        /// </summary>
        private void CancelExcute(object obj)
        {
            Window.GetWindow(window).Close();
        }
        private void OkExcute(object obj)
        {
            Window.GetWindow(window).Close();
        }
        #endregion

        #region 回调通知
        /// <summary>
        /// Handles the type-list reply. It hides the overlay before anything else, so a null
        /// argument or a failed reply still leaves the window usable.
        /// </summary>
        private void CallBackGetAITypeList(object pArg)
        {
            LoadingVisiable = Visibility.Collapsed;

            if (pArg == null)
                return;

            S_GetTabAlertTypeList data = null;
            if (pArg is S_GetTabAlertTypeList)
            {
                data = (S_GetTabAlertTypeList)pArg;
            }
            else
            {
                // The argument can also come as an object array whose first item is the data.
                object[] objArr = pArg as object[];
                data = objArr[0] as S_GetTabAlertTypeList;
                bool isFirstTime = Convert.ToBoolean(objArr[1]);
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载AI中心消息类型", () =>
            {
                // A nonzero code reports the reply through ShowNetMsg and returns before the
                // switch list is requested, so the check boxes are never created or filled.
                if (data.code != 0)
                {
                    CyveNo.ViewModels.NetDataCommon.ShowNetMsg(data);
                    return;
                }

                // The overlay is shown again while the grid is built and stays visible until the
                // switch-list answer hides it.
                LoadingVisiable = Visibility.Visible;

                // The slider style is looked up once and shared by every check box that this reply
                // creates.
                Style checkBoxStyle = (Style)Application.Current.Resources["SliderCheckBox"];
                // j counts big alert types across all tabs, so the outer rows follow tab order
                // first and item order within each tab.
                int j = 0;
                foreach (AlertTabInfo item in data.data)
                {
                    foreach (AlertTypeInfoDto alertInfo in item.data)
                    {
                        Grid grid = new Grid();

                        //行数
                        double rowCount = Math.Ceiling(alertInfo.smallAlertTypeList.Count / 3f);
                        // Each small-type row is 40 high and holds three boxes; for example, 7
                        // small types give ceil(7/3f) = ceil(2.33) = 3 rows and a height of 120,
                        // while 0 small types give 0 rows and a height of 0.
                        grid.Height = rowCount * 40;
                        RowDefinition rowContent = new RowDefinition();
                        // The outer row is given the same height as the inner grid, so each big
                        // type takes exactly its rows of 40 and no more.
                        rowContent.Height = new GridLength(grid.Height);
                        // One outer row per big alert type; j picks that row for both the label
                        // column 0 and the check box column 1.
                        this.window.msgCenterGrid.RowDefinitions.Add(rowContent);

                        // The name grid has the same number of rows as the box grid, but only row
                        // 0 gets a label, so the big-type name sits beside the first row of boxes.
                        Grid nameGrid = new Grid();
                        nameGrid.Height = rowCount * 40;

                        //多行定义
                        for (int k = 0; k < rowCount; k++)
                        {
                            RowDefinition rowDefinition = new RowDefinition();
                            rowDefinition.Height = new GridLength(40);
                            nameGrid.RowDefinitions.Add(rowDefinition);
                        }

                        Label label = new Label();
                        label.Content = alertInfo.bigAlertTypeName;
                        label.HorizontalAlignment = HorizontalAlignment.Left;
                        label.VerticalAlignment = VerticalAlignment.Center;
                        label.FontSize = 13;
                        // nameGrid defines no columns, so column 0 is its single column.
                        Grid.SetRow(label, 0);
                        Grid.SetColumn(label, 0);
                        nameGrid.Children.Add(label);
                        // j is not advanced until the box grid is placed further down, so the name
                        // grid and the box grid share one outer row.
                        Grid.SetRow(nameGrid, j);
                        Grid.SetColumn(nameGrid, 0);
                        this.window.msgCenterGrid.Children.Add(nameGrid);

                        //多行定义
                        for (int m = 0; m < rowCount; m++)
                        {
                            RowDefinition rowDefinition = new RowDefinition();
                            rowDefinition.Height = new GridLength(40);
                            grid.RowDefinitions.Add(rowDefinition);
                        }
                        //多列定义
                        for (int k = 0; k < 3; k++)
                        {
                            // The three fixed 160-wide columns match the 160 by 40 border placed
                            // in each cell.
                            ColumnDefinition columnDefinition = new ColumnDefinition();
                            columnDefinition.Width = new GridLength(160);
                            grid.ColumnDefinitions.Add(columnDefinition);
                        }

                        // i is the column and r the row inside this big type; both start again at
                        // zero for every big type.
                        int i = 0, r = 0;
                        foreach (SmallAlertTypeDto smallAlertInfo in alertInfo.smallAlertTypeList)
                        {
                            Border border = new Border();
                            border.Width = 160;
                            border.Height = 40;
                            border.CornerRadius = new CornerRadius(4);
                            border.BorderBrush = (SolidColorBrush)Application.Current.Resources["BorderBrushNormalColor"];
                            border.BorderThickness = new Thickness(0);

                            StackPanel panel = new StackPanel();
                            panel.Orientation = Orientation.Horizontal;

                            // The check box stores no type id of its own; CheckBox_Checked
                            // recovers the id by finding this box in checkBoxs.
                            CheckBox checkBox = new CheckBox();
                            checkBox.Style = checkBoxStyle;
                            checkBox.Width = 36;
                            checkBox.Height = 20;
                            checkBox.ToolTip = smallAlertInfo.smallAlertTypeName;
                            checkBox.Click += CheckBox_Checked;

                            Label smallNameLabel = new Label();
                            smallNameLabel.Margin = new Thickness(14, 0, 0, 0);
                            smallNameLabel.Width = 100;
                            smallNameLabel.Height = 30;
                            smallNameLabel.FontSize = 13;
                            smallNameLabel.VerticalAlignment = VerticalAlignment.Center;
                            smallNameLabel.VerticalContentAlignment = VerticalAlignment.Center;
                            smallNameLabel.Opacity = 0.7;
                            // Names longer than 6 characters show their first 5 plus "...", so a
                            // 6-character name shows in full; the tooltip always has the full
                            // name.
                            if (smallAlertInfo.smallAlertTypeName.Length > 6)
                                smallNameLabel.Content = smallAlertInfo.smallAlertTypeName.Substring(0, 5) + "...";
                            else
                                smallNameLabel.Content = smallAlertInfo.smallAlertTypeName;

                            // The name is added before the switch, so in the horizontal panel the
                            // label sits on the left. By the truncation rule above, a 7-character
                            // name such as "ABCDEFG" shows as "ABCDE...".
                            panel.Children.Add(smallNameLabel);
                            panel.Children.Add(checkBox);
                            border.Child = panel;
                            // Tracing i and r: boxes 1 to 3 fill row 0, columns 0 to 2, and then i
                            // resets. Box 4 goes to row 1, column 0, and box 5 to row 1, column 1.
                            Grid.SetRow(border, r);
                            // Fills columns left to right and wraps to the next row after the
                            // third.
                            Grid.SetColumn(border, i++);
                            if (i == 3)
                            {
                                r++;
                                i = 0;
                            }

                            // The key is smallAlertType as text. The switch list is matched
                            // against this key, and clicks send the same text back as alertType.
                            checkBoxs.Add(smallAlertInfo.smallAlertType.ToString(), checkBox);

                            grid.Children.Add(border);
                        }

                        // Post-increment places the box grid in the current outer row j and then
                        // moves j on for the next big type.
                        Grid.SetRow(grid, j++);
                        Grid.SetColumn(grid, 1);
                        this.window.msgCenterGrid.Children.Add(grid);
                    }
                }

                //获取当前用户警告开启状态配置
                HttpMgr.SendPost(S_GetAlertReceiveSwitchList._ID, S_GetAlertReceiveSwitchList._URL, "");
            });
        }

        /// <summary>
        /// Handles the switch-list reply and hides the overlay that was shown while the grid was
        /// built; only an S_GetAlertReceiveSwitchList argument is read into data.
        /// </summary>
        private void CallBackGetAlertReceiveSwitchList(object pArg)
        {
            LoadingVisiable = Visibility.Collapsed;

            #region 参数类型判断错误返回
            if (pArg == null)
                return;

            S_GetAlertReceiveSwitchList data = null;
            if (pArg is S_GetAlertReceiveSwitchList)
            {
                data = (S_GetAlertReceiveSwitchList)pArg;
            }
            #endregion

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("查询用户告警接收开关列表", () =>
            {
                // States are applied only when code is 0; otherwise the boxes keep their unchecked
                // default and ShowNetMsg reports the reply.
                if (data.code == 0)
                {
                    // Only types that got a check box are set; switch states for unknown types are
                    // skipped.
                    foreach (AlertSwitchList item in data.data.alertSwitchList)
                    {
                        if (checkBoxs.ContainsKey(item.alertType.ToString()))
                        {
                            checkBoxs[item.alertType.ToString()].IsChecked = Convert.ToBoolean(item.status);
                        }
                    }
                }
                else
                {
                    CyveNo.ViewModels.NetDataCommon.ShowNetMsg(data);
                    return;
                }
            });
        }

        /// <summary>
        /// Handles the reply to a single switch update and hides the overlay that the click showed.
        /// </summary>
        private void CallBackUpdateAlertReceiveSwitch(object pArg)
        {
            LoadingVisiable = Visibility.Collapsed;

            #region 参数类型判断错误返回
            if (pArg == null)
                return;

            S_UpdateAlertReceiveSwitch data = null;
            if (pArg is S_UpdateAlertReceiveSwitch)
            {
                data = (S_UpdateAlertReceiveSwitch)pArg;
            }
            #endregion

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("查询用户告警接收开关列表", () =>
            {
                if (data.code == 0)
                {
                    // On success other views are told to refresh their warning list.
                    EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyWarnListMsg, null);
                }
                else
                {
                    // On a nonzero code the reply is shown through ShowNetMsg, and the clicked box
                    // keeps the state the click gave it.
                    CyveNo.ViewModels.NetDataCommon.ShowNetMsg(data);
                    return;
                }
            });
        }
        #endregion

        #region 控件选中状态改变
        /// <summary>
        /// Click, not Checked, is used, so setting IsChecked from the switch list does not post
        /// updates back.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The overlay stays visible until CallBackUpdateAlertReceiveSwitch receives the reply
            // to this post.
            LoadingVisiable = Visibility.Visible;

            CheckBox checkBox = sender as CheckBox;
            string alerttype = "";

            // Reverse lookup from check box to its type key by scanning every entry; if none
            // matches, alertType is sent empty.
            foreach (var item in checkBoxs.Keys)
            {
                // TryGetValue overwrites the new CheckBox through its out parameter. Each box was
                // created for exactly one key, so at most one key matches during the scan.
                CheckBox storedCheckBox = new CheckBox();
                checkBoxs.TryGetValue(item, out storedCheckBox);
                if (storedCheckBox == checkBox)
                {
                    alerttype = item;
                }
            }

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("alertType", alerttype);
            // IsChecked is sent as "1" for checked and "0" otherwise.
            parameters.Add("status", Convert.ToBoolean(checkBox.IsChecked) ? "1" : "0");
            // The reply to this post comes back under S_UpdateAlertReceiveSwitch._ID, the id that
            // Window_Load registered for CallBackUpdateAlertReceiveSwitch.
            HttpMgr.SendPost(S_UpdateAlertReceiveSwitch._ID, S_UpdateAlertReceiveSwitch._URL, parameters);
        }
        #endregion

    }
}
