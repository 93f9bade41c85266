/*
 * Builds and runs a message filter dialog. The constructor seeds the start and end time pickers
 * and the device code box from the caller. The window's Loaded command registers a device-chosen
 * listener and then adds three 40-pixel grid rows for start time, end time and device code. Chosen
 * cameras come back through the NotifyDeviceChoosenDone event and are written into the box as a
 * comma-separated list. The OK command checks the time range, finds the selected condition button
 * by comparing its style with the skin's selected style, publishes a MsgSeletorModel through
 * NotifyMsgSetCondition and closes with a true result, while Reset restores defaults and Closing
 * removes the listener.
 */
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using CALVOTEC.Views.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;
using CyveNo.Event;

namespace CyveNo.Views.MessagesCenter.Vms
{
    /// <summary>
    /// 消息列表筛选窗口VM
    /// </summary>
    public class MessageFilteringWindowVM : ViewModelBase
    {
        #region 成员变量

        /// <summary>
        /// The window binds these four commands. Load builds the controls and starts listening,
        /// closing stops listening, okCommand validates and publishes the filter, and resetCmd
        /// restores the defaults.
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase okCommand { get; set; }
        public CommandBase resetCmd { get; set; }

        /// <summary>
        /// Starts collapsed, and in this class only CallBackGetAITypeList writes it, always setting
        /// it to collapsed. Each set raises PropertyChanged even when the value is unchanged.
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Collapsed;  //加载视觉
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;

                OnPropertyChanged(() => LoadingVisiable);
            }
        }

        #endregion

        #region private attribute
        /// <summary>
        /// Set from the constructor argument with an as-cast. init reads its msgCenterGrid, and
        /// GetMsgDataList sets its DialogResult and closes it.
        /// </summary>
        private MessageFilteringWindow window = null;
        /// <summary>
        /// key 为条件按钮，value保存返回值
        /// </summary>
        Dictionary<Button, string> buttons = new Dictionary<Button, string>();
        /// <summary>
        /// 这里的类型跟图片上看到的不一样，所以要封装一个新的集合，来存放实际类型关系
        /// </summary>
        Dictionary<int?, int?> typeMap = new Dictionary<int?, int?>();
        /// <summary>
        /// TimePicker
        /// </summary>
        MsgDateTimePickerCtrl beginTimeCtrl = new MsgDateTimePickerCtrl();
        /// <summary>
        /// Both pickers are created with the view model and get their times in the constructor,
        /// before init sizes them and places them in the grid. GetMsgDataList reads their Vm.DTime
        /// and Reset overwrites it.
        /// </summary>
        MsgDateTimePickerCtrl endTimeCtrl = new MsgDateTimePickerCtrl();
        /// <summary>
        /// 设备码选择
        /// </summary>
        WateMarkBox deviceCodeBox = new WateMarkBox();
        /// <summary>
        /// This is a Label, not a Button, so init attaches a preview left-button handler that opens
        /// the device selection dialog.
        /// </summary>
        Label deviceCodeChoiceBtn = new Label();
        /// <summary>
        /// 如果是从灾害预警中过来的话，窗口打开时显示条件里面的消息类型的按钮
        /// </summary>
        string msgType = "";
        #endregion

        public MessageFilteringWindowVM(object obj, DateTime beginDate, DateTime endDate, string deviceCode, string msgtype)
        {
            this.window = obj as MessageFilteringWindow;
            Window_LoadedCommand = new CommandBase(Window_Load);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            this.okCommand = new CommandBase(GetMsgDataList);
            resetCmd = new CommandBase(Reset);

            // The caller's range and device code are stored now, so they already show when init
            // adds the controls on load.
            this.beginTimeCtrl.Vm.DTime = beginDate;
            this.endTimeCtrl.Vm.DTime = endDate;

            this.deviceCodeBox.Text = deviceCode;
            this.msgType = msgtype;
        }

        /// <summary>
        /// 1.窗口加载，控件加载 
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Load(object obj)
        {
            // The listener is added here and removed in Window_Closing, so device choices reach
            // this view model only between load and closing.
            EventMgr.AddListener(EventId.NotifyDeviceChoosenDone, CallBackDeviceChossen);
            init();
        }

        /// <summary>
        /// 程序初始化相关控件
        /// </summary>
        private void init()
        {
            // One row index is shared by all three rows. Each label is placed at the current
            // index, and the control beside it then increments the index. As a result start time
            // goes to row 0, end time to row 1 and device code to row 2.
            int childrenIndex = 0;
            #region 添加开始时间
            TextBlock beginTime = new TextBlock();
            beginTime.Text = "开始时间";
            beginTime.FontSize = 14;
            beginTime.HorizontalAlignment = HorizontalAlignment.Right;
            beginTime.VerticalAlignment = VerticalAlignment.Center;
            beginTime.Width = 70;
            beginTime.Margin = new Thickness(0, 0, 7, 0);
            this.beginTimeCtrl.Width = 250;
            this.beginTimeCtrl.Height = 30;
            this.beginTimeCtrl.HorizontalAlignment = HorizontalAlignment.Left;
            #endregion
            #region 添加结束时间
            TextBlock endTime = new TextBlock();
            endTime.Text = "结束时间";
            endTime.FontSize = 14;
            endTime.VerticalAlignment = VerticalAlignment.Center;
            endTime.HorizontalAlignment = HorizontalAlignment.Right;
            endTime.Width = 70;
            endTime.Margin = new Thickness(0, 0, 7, 0);
            this.endTimeCtrl.Width = 250;
            this.endTimeCtrl.Height = 30;
            this.endTimeCtrl.HorizontalAlignment = HorizontalAlignment.Left;
            #endregion
            // Each row gets a fixed 40-pixel height and is appended to msgCenterGrid before its
            // label and control are placed in it.
            RowDefinition rowBeginTime = new RowDefinition();
            rowBeginTime.Height = new GridLength(40);
            window.msgCenterGrid.RowDefinitions.Add(rowBeginTime);
            Grid.SetRow(beginTime, childrenIndex);
            Grid.SetColumn(beginTime, 0);
            window.msgCenterGrid.Children.Add(beginTime);
            Grid.SetRow(this.beginTimeCtrl, childrenIndex++);
            Grid.SetColumn(this.beginTimeCtrl, 1);
            this.beginTimeCtrl.Margin = new Thickness(7, 0, 0, 0);
            window.msgCenterGrid.Children.Add(this.beginTimeCtrl);
            RowDefinition rowEndTime = new RowDefinition();
            rowEndTime.Height = new GridLength(40);
            window.msgCenterGrid.RowDefinitions.Add(rowEndTime);
            Grid.SetRow(endTime, childrenIndex);
            Grid.SetColumn(endTime, 0);
            window.msgCenterGrid.Children.Add(endTime);
            Grid.SetRow(this.endTimeCtrl, childrenIndex++);
            Grid.SetColumn(this.endTimeCtrl, 1);
            this.endTimeCtrl.Margin = new Thickness(7, 0, 0, 0);
            window.msgCenterGrid.Children.Add(this.endTimeCtrl);

            RowDefinition deviceCodeRow = new RowDefinition();
            deviceCodeRow.Height = new GridLength(40);
            window.msgCenterGrid.RowDefinitions.Add(deviceCodeRow);
            TextBlock deviceCodeLbl = new TextBlock();
            deviceCodeLbl.Text = "设备码";
            deviceCodeLbl.HorizontalAlignment = HorizontalAlignment.Right;
            deviceCodeLbl.VerticalAlignment = VerticalAlignment.Center;
            deviceCodeLbl.FontSize = 14;
            deviceCodeLbl.Width = 70;
            deviceCodeLbl.Margin = new Thickness(0, 0, 7, 0);
            Grid.SetRow(deviceCodeLbl, childrenIndex);
            Grid.SetColumn(deviceCodeLbl, 0);
            window.msgCenterGrid.Children.Add(deviceCodeLbl);

            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            this.deviceCodeBox.WateMark = "请输入";
            this.deviceCodeBox.Width = 246;
            this.deviceCodeBox.Height = 30;
            this.deviceCodeBox.HorizontalAlignment = HorizontalAlignment.Left;
            this.deviceCodeBox.Margin = new Thickness(7, 0, 0, 0);
            this.deviceCodeBox.BorderThickness = new Thickness(0, 0, 0, 0);
            // Turns off the input method editor for the box, so typed keys go in directly without
            // IME composition.
            InputMethod.SetIsInputMethodEnabled(this.deviceCodeBox, false);
            this.deviceCodeChoiceBtn.Content = "选择设备";
            this.deviceCodeChoiceBtn.Width = 80;
            this.deviceCodeChoiceBtn.FontSize = 14;
            // The theme resource must be a SolidColorBrush for this cast to succeed.
            this.deviceCodeChoiceBtn.Foreground = (SolidColorBrush)Application.Current.Resources["MainColor"];
            this.deviceCodeChoiceBtn.VerticalAlignment = VerticalAlignment.Center;
            stackPanel.Children.Add(this.deviceCodeBox);
            stackPanel.Children.Add(this.deviceCodeChoiceBtn);
            // The tunneling preview event fires before the label's own mouse handling, and the
            // handler shows SelectDeviceWindow modally.
            this.deviceCodeChoiceBtn.PreviewMouseLeftButtonDown += deviceCodeChoiceBtn_MouseLeftButtonDown;

            Grid.SetRow(stackPanel, childrenIndex++);
            Grid.SetColumn(stackPanel, 1);
            window.msgCenterGrid.Children.Add(stackPanel);
        }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Closing(object obj)
        {
            //关闭窗体时清除监听
            EventMgr.RemoveListener(EventId.NotifyDeviceChoosenDone, CallBackDeviceChossen);
        }

        /// <summary>
        /// 回调事件，回显选择设备界面的设备码
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackDeviceChossen(object pArgs)
        {
            // A null payload leaves the current device code untouched.
            if (pArgs == null)
            {
                return;
            }
            List<ViewModels.CameraItemVM> cameras = pArgs as List<ViewModels.CameraItemVM>;
            // The box is emptied, each id is appended with a trailing comma, and the last comma is
            // then stripped. Ids 101 and 102 give "101,102," and then "101,102". An empty list
            // leaves the box empty.
            deviceCodeBox.Text = "";
            foreach (ViewModels.CameraItemVM item in cameras)
            {
                deviceCodeBox.Text += item.id + ",";
            }
            if (deviceCodeBox.Text.EndsWith(","))
            {
                deviceCodeBox.Text = deviceCodeBox.Text.Substring(0, deviceCodeBox.Text.Length - 1);
            }
        }

        /// <summary>
        /// 获取消息列表
        /// </summary>
        /// <param name="obj"></param>
        private void GetMsgDataList(object obj)
        {
            // The selected style depends on the current skin, so it is looked up each time OK is
            // pressed.
            Style seletedStyle = GetSelectBtnStyle();
            string content = null;
            DateTime startTime = this.beginTimeCtrl.Vm.DTime;
            DateTime endTime = this.endTimeCtrl.Vm.DTime;
            // Equal start and end times pass. Only an end earlier than the start is rejected, and
            // the dialog then stays open.
            if (endTime < startTime)
            {
                MessageBox_Ext.Show("开始时间大于结束时间");
                return;
            }
            // Stays a fresh button with no content if no condition button carries the selected
            // style. In that case content stays null and model.content becomes an empty string.
            Button clickedBtn = new Button();
            // A button counts as selected when its Style is the same object as the selected style,
            // and the first match wins.
            foreach (Button key in buttons.Keys)
            {
                if (key.Style == seletedStyle)
                {
                    buttons.TryGetValue(key, out content);
                    clickedBtn = key;
                    break;
                }
            }
            int? accValue = null;
            int? devType = null;
            // Convert.ToInt32 turns a null content into 0, and a non-numeric string throws
            // FormatException.
            accValue = Convert.ToInt32(content);
            // TryGetValue leaves devType null when the value is not a key, and then no device code
            // is demanded.
            typeMap.TryGetValue(accValue, out devType);
            // If the mapped type is 1 or 2 and the box is empty, a prompt is shown and the dialog
            // stays open without publishing anything.
            if (devType == 1 || devType == 2)
            {
                //这里表示需要判断上下线类跟移动侦测类
                if (string.IsNullOrEmpty(deviceCodeBox.Text))
                {
                    MessageBox_Ext.Show("移动侦测类及设备上下类消息需先选择一个设备进行筛选。", "温馨提示");
                    return;
                }
            }
            // The model carries the date range, the box text as typed or chosen, the button's
            // stored value as msgType and its caption as content.
            MsgSeletorModel model = new MsgSeletorModel();
            model.beginDate = startTime;
            model.endDate = endTime;
            model.deviceCode = deviceCodeBox.Text;
            model.msgType = content;
            model.content = clickedBtn.Content == null ? "" : clickedBtn.Content.ToString();
            // NotifyMsgSetCondition listeners receive the filter before the dialog closes. The
            // ShowDialog caller then sees a true DialogResult.
            EventMgr.TriggerEvent(EventId.NotifyMsgSetCondition, model);
            this.window.DialogResult = true;
            this.window.Close();
        }
        /// <summary>
        /// 重置事件，所有条件重置
        /// </summary>
        /// <param name="obj"></param>
        private void Reset(object obj)
        {
            // Every condition button gets the normal style, which removes the selection that
            // GetMsgDataList looks for.
            Style normalStyle = (Style)Application.Current.Resources["CircularButtonPro_Normal"];
            foreach (Button btn in buttons.Keys)
            {
                btn.Style = normalStyle;
            }
            deviceCodeBox.Text = "";
            DateTime dateNow = DateTime.Now;
            DateTime defaultBeginTime = dateNow.Date;
            // The default range is the whole current day. For example, at 14:30 the start becomes
            // 00:00:00 and the end 23:59:59 of the same day.
            DateTime defaultEndTime = dateNow.Date.AddDays(1).AddSeconds(-1);
            this.beginTimeCtrl.Vm.DTime = defaultBeginTime;
            this.endTimeCtrl.Vm.DTime = defaultEndTime;
        }

        #region  Http请求回调

        /// <summary>
        /// Hides the loading indicator first. It accepts either the response itself or an object
        /// array whose first element is the response, and on a nonzero code it shows the server
        /// message on the UI thread.
        /// </summary>
        private void CallBackGetAITypeList(object pArg)
        {
            this.LoadingVisiable = System.Windows.Visibility.Collapsed;
            if (null == pArg) { return; }
            S_GetTabAlertTypeList dataModel = null;
            if (pArg is S_GetTabAlertTypeList)
            {
                dataModel = (S_GetTabAlertTypeList)pArg;

            }
            else
            {
                object[] objs = pArg as object[];
                dataModel = objs[0] as S_GetTabAlertTypeList;
                bool isMsgSearch = Convert.ToBoolean(objs[1]);
            }
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载AI中心消息类型", () =>
            {

                if (dataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(dataModel);
                }

            });

        }
        #endregion


        /// <summary>
        /// 设备码选择按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void deviceCodeChoiceBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes the current box text to the dialog. The chosen cameras return through
            // NotifyDeviceChoosenDone, and CallBackDeviceChossen rewrites the box with them.
            SelectDeviceWindow selectDeviceWindow = new SelectDeviceWindow(this.deviceCodeBox.Text);
            selectDeviceWindow.ShowDialog();
        }

        /// <summary>
        /// 获取选中按钮样式
        /// </summary>
        /// <returns></returns>
        private Style GetSelectBtnStyle()
        {
            // Red, grey and blue skins each get their matching sub style, and an empty or
            // whitespace skin name gets the grey one. Any other name keeps
            // CircularButtonPro_Normal, which is the same style Reset gives every button.
            string skinType = SkinHelper.GetCurrentSkinStyle();
            Style style = (Style)Application.Current.Resources["CircularButtonPro_Normal"];
            if (!string.IsNullOrWhiteSpace(skinType))
            {
                if (skinType == SkinThemeStyle.ChineseRedStyle.ToString())
                {
                    style = (Style)Application.Current.Resources["CircularButtonPro_SubRed"];
                }
                else if (skinType == SkinThemeStyle.StarryGreyStyle.ToString())
                {
                    style = (Style)Application.Current.Resources["CircularButtonPro_SubGray"];
                }
                else if (skinType == SkinThemeStyle.TelecomBlueStyle.ToString())
                {
                    style = (Style)Application.Current.Resources["CircularButtonPro_SubBlue"];
                }
            }
            else
            {
                style = (Style)Application.Current.Resources["CircularButtonPro_SubGray"];
            }
            return style;
        }

    }
    /// <summary>
    /// Plain data object sent as the NotifyMsgSetCondition payload. msgType holds the selected
    /// button's stored value and content holds its caption.
    /// </summary>
    public class MsgSeletorModel
    {
        public DateTime beginDate;
        public DateTime endDate;
        public string deviceCode;
        public string msgType;
        public string content;
    }
}
