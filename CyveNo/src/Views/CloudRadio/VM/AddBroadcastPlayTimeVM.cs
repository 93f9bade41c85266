/*
 * Drives the add-play-time window. The view passes itself to the constructor, which keeps the
 * view's five time-slot Border controls and wires the window's commands. Adding a time reveals the
 * first slot with a default range, and the slot's mouse-down command hides it again, so slot 1
 * toggles between these two states through Visibility.
 */
using System;
using CyveNo.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.CloudRadio.VM
{
    public class AddBroadcastPlayTimeVM : ViewModelBase
    {
        AddBroadcastPlayTime addBroadcastPlayTime;
        /// <summary>
        /// 标记
        /// </summary>
        private Border TimeChooseBtn1;
        private Border TimeChooseBtn2;
        private Border TimeChooseBtn3;
        private Border TimeChooseBtn4;
        private Border TimeChooseBtn5;

        public int TimeChooseButtonIndex1 { get => _timeChooseButtonIndex1; set { _timeChooseButtonIndex1 = value; } }
        private int _timeChooseButtonIndex1;
        /// <summary>
        /// Raises change notification so the label bound to slot 1 updates when AddTimeCommand
        /// fills in the range.
        /// </summary>
        public String TimeChooseButton1Text { get => _timeChooseButton1Text; set { _timeChooseButton1Text = value; OnPropertyChanged(() => TimeChooseButton1Text); } }
        private string _timeChooseButton1Text = "";
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase DetermineCommand { get; set; }//确定按钮
        public CommandBase AddTimeCommand { get; set; }//添加时间按钮

        public CommandBase TimeChooseButton1MouseLeftButtonDown { get; set; }

        public AddBroadcastPlayTimeVM(object obj)
        {
            // obj must be an AddBroadcastPlayTime: the as cast yields null for anything else, and
            // the next line then throws NullReferenceException.
            addBroadcastPlayTime = obj as AddBroadcastPlayTime;
            TimeChooseBtn1 = addBroadcastPlayTime.TimeChooseBtn1;
            TimeChooseBtn2 = addBroadcastPlayTime.TimeChooseBtn2;
            TimeChooseBtn3 = addBroadcastPlayTime.TimeChooseBtn3;
            TimeChooseBtn4 = addBroadcastPlayTime.TimeChooseBtn4;
            TimeChooseBtn5 = addBroadcastPlayTime.TimeChooseBtn5;
            DetermineCommand = new CommandBase(DetermineCommand_Excute);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute);
            AddTimeCommand = new CommandBase(AddTimeCommand_Excute);
            TimeChooseButton1MouseLeftButtonDown = new CommandBase(SelectItem1_CloseBtn_Excute);

        }

        private void LoadCommand_Excute(object obj)
        {

        }

        private void ClosingCommand_Excute(object obj)
        {
        }
        private void AddTimeCommand_Excute(object obj)
        {
            // Acts only while slot 1 is hidden, so a repeated click leaves an already shown slot
            // and its text untouched.
            if (TimeChooseBtn1.Visibility == Visibility.Collapsed)
            {
                TimeChooseBtn1.Visibility = Visibility.Visible;
                TimeChooseButton1Text = "00:00->01:00";
            }
        }
        private void DetermineCommand_Excute(object obj)
        {

        }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="obj"></param>
        private void SelectItem1_CloseBtn_Excute(object obj)
        {
            // Only hides the slot and keeps its text; the next add overwrites that text with the
            // default range.
            TimeChooseBtn1.Visibility = Visibility.Collapsed;
        }
    }
}
