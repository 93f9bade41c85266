/*
 * Loads the AI message control's XAML layout; the constructor does nothing else and sets no data
 * context in code.
 */
using HandyControl.Controls;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.Views.MessagesCenter.Vms;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// MsgNewsAICtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MsgNewsAICtrl : UserControl
    {
        public MsgNewsAICtrl()
        {
            InitializeComponent();
        }
    }
}
