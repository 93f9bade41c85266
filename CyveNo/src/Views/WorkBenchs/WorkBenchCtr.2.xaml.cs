/*
 * Shows or hides a guide through the MainWindowVM found in the DataContext, each time this
 * control's visibility changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DrareTra;
using CyveNo.VM;
using TELNERIO.VLCPlayerForm;
using CyveNo.ViewModels;
using Newtonsoft.Json;
using System.Drawing;
using Microsoft.Maps.MapControl.WPF;
using static DrareTra.DataModel.DataModelHandleBase;
using HandyControl.Interactivity;
using System.Windows.Interop;
using System.Windows.Automation;
using DrareTra.Net;
using IModelDataHandle;
using static CyveNo.Views.WorkBenchs.WorkBenchCtr;
using IModelDataHandle.NetData;
using CyveNo.Utils;
using Point = System.Windows.Point;
using Point3D = System.Windows.Media.Media3D.Point3D;
using QRCoder;
using Application = System.Windows.Application;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Brush = System.Windows.Media.Brush;
using DrareTra.Event;
using CyveNo;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchCtr.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchCtr : System.Windows.Controls.UserControl
    {
        public WorkBenchCtr()
        {
            InitializeComponent();
            // The handler is attached once in the constructor and stays attached, so every later
            // show and hide of the control reaches it.
            this.IsVisibleChanged += OnVisiblitityChange;
        }

        /// <summary>
        /// The handler reads DataContext at the moment of each change, not at construction, so a
        /// DataContext set after the constructor is still used.
        /// </summary>
        private void OnVisiblitityChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            MainWindowVM mainWindowVM = this.DataContext as MainWindowVM;
            // e.NewValue holds the boxed IsVisible flag, and parsing its text gives the same true
            // or false. Becoming visible passes this control itself to ShowGuide, while becoming
            // hidden calls HideGuide with no argument.
            if (Boolean.Parse(e.NewValue.ToString()))
            {
                mainWindowVM.ShowGuide(this);
            }
            else
            {
                mainWindowVM.HideGuide();
            }
        }
    }
}
