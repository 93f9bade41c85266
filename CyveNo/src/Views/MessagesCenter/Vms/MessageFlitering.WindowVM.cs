/*
 * Builds and runs a message filter dialog for a time range, a device code and a message type, then
 * publishes the chosen conditions. The constructor takes the window and the starting values. The
 * load command subscribes to device-choice events and adds the form controls to the window's grid
 * in code. The OK command checks the input, finds the selected type button by its style, and sends
 * a MsgSeletorModel through EventMgr before closing the dialog. The reset command clears all
 * choices, and the closing command removes the subscription that load added.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CyveNo.ViewModels;
using DrareTra.Event;
using CyveNo.Event;
using IModelDataHandle.ResponseModel.AlertInfo;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using DrareTra.Net;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;

namespace CyveNo.Views.MessagesCenter.Vms
{
    public class MessageFilteringWindowVM : ViewModelBase
    {
        /// <summary>
        /// Set from the constructor's obj argument; init adds all controls to window.msgCenterGrid,
        /// so obj must be a MessageFilteringWindow or loading fails on a null reference.
        /// </summary>
        private MessageFilteringWindow window = null;

        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase okCommand { get; set; }

        public CommandBase resetCmd { get; set; }

        /// <summary>
        /// Shows or hides the loading indicator; the setter raises change notification so bindings
        /// update.
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set { _loadingVisiable = value; OnPropertyChanged(() => this.LoadingVisiable); }
        }
          
        /// <summary>
        /// Maps each type button to its type key as a string. The selected button is the one whose
        /// Style equals GetSelectBtnStyle, so the style acts as the selection flag.
        /// </summary>
        private Dictionary<System.Windows.Controls.Button, string> buttons = new Dictionary<System.Windows.Controls.Button, string>();

        //界面消息选择值和网络消息请求值之间的映射
        private Dictionary<int?, int?> typeMap = new Dictionary<int?, int?>();

        /// <summary>
        /// The pickers are created here, not in init, so the constructor can set their start values
        /// before the window loads.
        /// </summary>
        private MsgDateTimePickerCtrl beginTimeCtrl = new MsgDateTimePickerCtrl();
        private MsgDateTimePickerCtrl endTimeCtrl = new MsgDateTimePickerCtrl();

        //设备码筛选
        private CALVOTEC.Views.Controls.WateMarkBox deviceCodeBox = new CALVOTEC.Views.Controls.WateMarkBox();
        /// <summary>
        /// A Label used as a clickable button through its PreviewMouseLeftButtonDown handler.
        /// </summary>
        private Label deviceCodeChoiceBtn = new Label();


        private string msgType = "";
        private Visibility _loadingVisiable = Visibility.Collapsed;
        /// <summary>
        /// Stores the incoming range and device code in the controls right away, so they hold these
        /// values when init places them in the grid.
        /// </summary>
        public MessageFilteringWindowVM(object obj, DateTime beginDate, DateTime endDate, string deviceCode,string msgtype)
        {
            this.window = obj as MessageFilteringWindow;
            this.Window_LoadedCommand = new CommandBase(Window_Load);
            this.Window_ClosingCommand = new CommandBase(Window_Closing);
            this.okCommand = new CommandBase(GetMsgDataList);

            this.resetCmd = new CommandBase(Reset);

            this.beginTimeCtrl.Vm.DTime = beginDate;
            this.endTimeCtrl.Vm.DTime = endDate;
            this.deviceCodeBox.Text = deviceCode;
            this.msgType = msgtype;
        }


        /// <summary>
        /// 加载数据列内容
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Load(object obj)
        {
            // Subscribe before building the form so a device chosen in the picker dialog fills the
            // code box; Window_Closing removes this same handler.
            EventMgr.AddListener(EventId.NotifyDeviceChoosenDone, CallBackDeviceChossen);

            init();
        }
        
        private void init()
        {
            // Row index shared by all fields. SetRow(ctrl, row++) places the control in the
            // current row and then moves on, so begin time goes in row 0, end time in row 1 and
            // the device code in row 2.
            int row = 0;

            //开始时间
            TextBlock beginTimeText = new System.Windows.Controls.TextBlock();
            beginTimeText.Text = "开始时间";
            beginTimeText.FontSize = 14;
            beginTimeText.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            beginTimeText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            beginTimeText.Width = 70;
            beginTimeText.Margin = new Thickness(0, 0, 7, 0);


            this.beginTimeCtrl.Width = 250;
            this.beginTimeCtrl.Height = 30;
            this.beginTimeCtrl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

            //结束时间
            TextBlock endTimeText = new TextBlock();
            endTimeText.Text = "结束时间";
            endTimeText.FontSize = 14;
            endTimeText.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            endTimeText.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            endTimeText.Width = 70;
            endTimeText.Margin = new Thickness(0, 0, 7, 0);

            this.endTimeCtrl.Width = 250;
            this.endTimeCtrl.Height = 30;
            this.endTimeCtrl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

            RowDefinition timeRow1 = new RowDefinition();
            timeRow1.Height = new GridLength(40);
            window.msgCenterGrid.RowDefinitions.Add(timeRow1);

            Grid.SetRow(beginTimeText, row);
            Grid.SetColumn(beginTimeText, 0);
            window.msgCenterGrid.Children.Add(beginTimeText);

            Grid.SetRow(beginTimeCtrl, row++);
            Grid.SetColumn(beginTimeCtrl, 1);
            this.beginTimeCtrl.Margin = new Thickness(7, 0, 0, 0);
            window.msgCenterGrid.Children.Add(beginTimeCtrl);


            RowDefinition timeRow2 = new RowDefinition();
            timeRow2.Height = new GridLength(40);
            window.msgCenterGrid.RowDefinitions.Add(timeRow2);

            Grid.SetRow(endTimeText, row);
            Grid.SetColumn(endTimeText, 0);
            window.msgCenterGrid.Children.Add(endTimeText);

            Grid.SetRow(endTimeCtrl, row++);
            Grid.SetColumn(endTimeCtrl, 1);
            this.endTimeCtrl.Margin = new Thickness(7, 0, 0, 0);
            window.msgCenterGrid.Children.Add(endTimeCtrl);

            //设备码
            RowDefinition deviceRow = new RowDefinition();
            deviceRow.Height = new GridLength(40);
            window.msgCenterGrid.RowDefinitions.Add(deviceRow);

            TextBlock deviceCodeText = new TextBlock();
            deviceCodeText.Text = "设备码";
            deviceCodeText.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            deviceCodeText.VerticalAlignment = VerticalAlignment.Center;
            deviceCodeText.FontSize = 14;
            deviceCodeText.Width = 70;
            deviceCodeText.Margin = new Thickness(0, 0, 7, 0);

            Grid.SetRow(deviceCodeText, row);
            Grid.SetColumn(deviceCodeText, 0);
            window.msgCenterGrid.Children.Add(deviceCodeText);

            System.Windows.Controls.StackPanel deviceGridpanel = new System.Windows.Controls.StackPanel();
            deviceGridpanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

            this.deviceCodeBox.WateMark = "请输入";
            this.deviceCodeBox.Width = 246;
            this.deviceCodeBox.Height = 30;
            this.deviceCodeBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            this.deviceCodeBox.Margin = new Thickness(7, 0, 0, 0);
            this.deviceCodeBox.BorderThickness = new Thickness(0, 0, 0, 0);
            // Turns off the input method so characters typed into the code box go in directly,
            // without IME composition.
            InputMethod.SetIsInputMethodEnabled(this.deviceCodeBox, false);

            this.deviceCodeChoiceBtn.Content = "选择设备";
            this.deviceCodeChoiceBtn.Width = 80;
            this.deviceCodeChoiceBtn.FontSize = 14;
            this.deviceCodeChoiceBtn.Foreground = System.Windows.Application.Current.Resources["MainColor"] as System.Windows.Media.SolidColorBrush;
            this.deviceCodeChoiceBtn.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            deviceGridpanel.Children.Add(this.deviceCodeBox);
            deviceGridpanel.Children.Add(this.deviceCodeChoiceBtn);

            // Preview event, so the click reaches this handler even when the Label itself does not
            // handle mouse input.
            this.deviceCodeChoiceBtn.PreviewMouseLeftButtonDown += deviceCodeChoiceBtn_MouseLeftButtonDown;

            Grid.SetRow(deviceGridpanel, row);
            Grid.SetColumn(deviceGridpanel, 1);
            window.msgCenterGrid.Children.Add(deviceGridpanel);
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="obj"></param>
        private void Window_Closing(object obj)
        {
            // Undoes the subscription made in Window_Load, so a closed dialog stops receiving
            // device-choice events.
            EventMgr.RemoveListener(EventId.NotifyDeviceChoosenDone, CallBackDeviceChossen);
        }

        private void CallBackDeviceChossen(object pArgs)
        {
            // A null event argument leaves the code box unchanged. A non-string argument becomes
            // null through the as cast and clears the box.
            if(pArgs == null)
            {
                return;
            }
            this.deviceCodeBox.Text = pArgs as string;
        }
        /// <summary>
        /// 确定按钮响应
        /// </summary>
        /// <param name="obj"></param>
        private void GetMsgDataList(object obj)
        {
            // The skin-dependent "selected" style, compared by reference against each button's
            // Style below.
            Style selStyle = GetSelectBtnStyle();

            string type = null;
            DateTime beginDate = beginTimeCtrl.Vm.DTime;
            DateTime endDate = endTimeCtrl.Vm.DTime;

            // Equal times pass the check; only an end earlier than the begin is rejected.
            if (endDate < beginDate)
            {
                MessageBox_Ext.Show("开始时间大于结束时间");
                return;
            }

            // Fallback for when no button matches: its Content is null, so model.content becomes
            // "" and type stays null.
            System.Windows.Controls.Button selectBtn = new System.Windows.Controls.Button();
            foreach (System.Windows.Controls.Button key in buttons.Keys)
            {
                if (key.Style == selStyle)
                {
                    buttons.TryGetValue(key, out type);
                    selectBtn = key;
                    break;
                }
            }

            int? value;
            // Convert.ToInt32 of a null string gives 0, so with no selection the lookup uses key
            // 0. A missing key leaves value null, which passes the check below.
            typeMap.TryGetValue(Convert.ToInt32(type), out value);

            // Mapped types 1 and 2 need a device code. An empty box shows a prompt and keeps the
            // dialog open.
            if (value == 1 || value == 2)
            {
                if(string.IsNullOrEmpty(this.deviceCodeBox.Text))
                {
                    MessageBox_Ext.Show("移动侦测类及设备上下类消息需先选择一个设备进行筛选。","温馨提示");
                    return;
                }
            }

            MsgSeletorModel model = new MsgSeletorModel();
            model.beginDate = beginDate;
            model.endDate = endDate;
            model.deviceCode = this.deviceCodeBox.Text;
            model.msgType = type;
            model.content = selectBtn.Content?.ToString() ?? "";

            // Listeners get the conditions before the dialog closes. DialogResult = true tells the
            // ShowDialog caller that the user confirmed.
            EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMsgSetCondition, model);
            window.DialogResult = true;
            window.Close();
        }

        private void Reset(object obj)
        {
            // Putting every button back to the normal style clears the selection, since selection
            // is read from the style.
            Style btnStyle = (Style)System.Windows.Application.Current.Resources["CircularButtonPro_Normal"];

            foreach (System.Windows.Controls.Button key in buttons.Keys)
            {
                key.Style = btnStyle;
            }

            this.deviceCodeBox.Text = "";

            DateTime beginDate = DateTime.Now.Date;
            // Midnight plus one day, minus one second, gives the last second of today. For
            // example, a 00:00:00 begin gives a 23:59:59 end on the same date.
            DateTime endDate = DateTime.Now.Date.AddDays(1).AddSeconds(-1);

            this.beginTimeCtrl.Vm.DTime = beginDate;
            this.endTimeCtrl.Vm.DTime = endDate;
        }

        /// <summary>
        /// 获取云眼AI中心的消息类型列表，及对应的名称
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetAITypeList(object pArg)
        {
            // Hides the loading indicator first, so it is cleared even when the reply is null.
            LoadingVisiable = Visibility.Collapsed;
            if (pArg == null)
            {
                return;
            }

            S_GetTabAlertTypeList dataModel = null;
            if (pArg is S_GetTabAlertTypeList)
            {
                dataModel = pArg as S_GetTabAlertTypeList;
            }
            else
            {
                // The reply is either the model itself or an object array with the model at index
                // 0 and a flag at index 1.
                object[] temps = pArg as object[];
                dataModel = temps[0] as S_GetTabAlertTypeList;
                bool isFirstTime = Convert.ToBoolean(temps[1]);
            }

            // The server message is shown on the UI thread, and only when code is non-zero.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载AI中心消息类型", () =>
            {
                if (dataModel.code != 0)
                {
                    NetDataCommon.ShowNetMsg(dataModel);
                }
            });
        }

        private void deviceCodeChoiceBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the picker modally with the current code. The box is updated through
            // CallBackDeviceChossen, not by this call.
            SelectDeviceWindow deviceWindows = new SelectDeviceWindow(this.deviceCodeBox.Text);
            deviceWindows.ShowDialog();
        }

        private Style GetSelectBtnStyle()
        {
            // With no skin name the gray selected style is used. An unrecognised name keeps the
            // normal style.
            string skin = CyveNo.ViewModels.SkinHelper.GetCurrentSkinStyle();

            Style SelectBtnStyle = (Style)System.Windows.Application.Current.Resources["CircularButtonPro_Normal"];
            if (!string.IsNullOrWhiteSpace(skin))
            {
                if (skin == CyveNo.ViewModels.SkinThemeStyle.ChineseRedStyle.ToString())
                {
                    SelectBtnStyle = (Style)System.Windows.Application.Current.Resources["CircularButtonPro_SubRed"];
                }
                else if (skin == CyveNo.ViewModels.SkinThemeStyle.StarryGreyStyle.ToString())
                {
                    SelectBtnStyle = (Style)System.Windows.Application.Current.Resources["CircularButtonPro_SubGray"];
                }
                else if (skin == CyveNo.ViewModels.SkinThemeStyle.TelecomBlueStyle.ToString())
                {
                    SelectBtnStyle = (Style)System.Windows.Application.Current.Resources["CircularButtonPro_SubBlue"];
                }
            }
            else
            {
                SelectBtnStyle = (Style)System.Windows.Application.Current.Resources["CircularButtonPro_SubGray"];
            }

            return SelectBtnStyle;
        }
    }
}
