/*
 * The workbench user control. It shows the main view model's guide while the control is visible
 * and hides it otherwise. It also manages a one-time city-choice panel. The choice is saved to
 * configbyPC.ini under Documents\<assembly name>\config. Once the IsHasChooseCity flag there is
 * "1", the panel is hidden at construction and stays hidden on later starts.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DrareTra.Event;
using HandyControl.Data;
using IModelDataHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DrareTra.Net;
using HandyControl.Controls;
using System.Windows;
using System.ServiceProcess;
using System.Management;
using System.IO.Ports;
using DrareTra.Helpers;
using Windows = System.Windows;
using System.Runtime.Serialization.Json;
using System.Reflection;
using System.Timers;
using System.Windows.Input;
using System.Windows.Threading;
using CyveNo.ViewModels;
using System.Windows.Interop;
using System.Security;
using System.Windows.Media.Converters;
using ICSharpCode.SharpZipLib.Zip;
using CyveNo.Views;
using System.Windows.Media.Effects;
using System.Runtime.CompilerServices;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchCtr.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchCtr : UserControl
    {
        public WorkBenchCtr()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(OnVisiblitityChange);
            // Built from the Documents folder and the executing assembly's name, so each
            // application name gets its own config file.
            IniHelper iniHelper = new IniHelper(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\config\\configbyPC.ini");
            // The handler keeps this iniHelper, so every later city selection writes to the same
            // file.
            RegionInfoVM.Instance.CityChangeSelected += () => 
            {
                CityToggleButton.IsChecked = false;
                iniHelper.IniWriteValue("ChooseCity", "IsHasChooseCity", "1");
                iniHelper.IniWriteValue("ChooseCity", "RegionName", RegionInfoVM.Instance.SeletctedCityItem.RegionName);
                iniHelper.IniWriteValue("ChooseCity", "RegionCode", RegionInfoVM.Instance.SeletctedCityItem.RegionCode);
                iniHelper.IniWriteValue("ChooseCity", "GroupCode", RegionInfoVM.Instance.SeletctedCityItem.GroupCode);
                gdChooseCity.Visibility = Visibility.Collapsed;
            };
            if (iniHelper.IniReadValue("ChooseCity", "IsHasChooseCity") == "1")
            {
                gdChooseCity.Visibility = Visibility.Collapsed;
            }
        }

        private void OnVisiblitityChange(object sender,DependencyPropertyChangedEventArgs e)
        {
            // The new visibility value is read back as a bool. Becoming visible shows the guide
            // for this control, and becoming hidden hides it. Both calls need the DataContext to
            // be a MainWindowVM.
            if (Boolean.Parse(e.NewValue.ToString()))
            { (DataContext as CyveNo.VM.MainWindowVM).ShowGuide(this); }
            else { (DataContext as CyveNo.VM.MainWindowVM).HideGuide(); }
        }

        /// <summary>
        /// Dismissing the panel writes the same flag as choosing a city but stores no region. The
        /// panel stays hidden on later starts, and any saved RegionName, RegionCode and GroupCode
        /// are left as they were.
        /// </summary>
        private void btnCloseChooseCity_MouseLeftButtonUp(object sender, Windows.Input.MouseButtonEventArgs e)
        {
            this.gdChooseCity.Visibility = Visibility.Collapsed;
            IniHelper iniHelper = new IniHelper(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\config\\configbyPC.ini");
            iniHelper.IniWriteValue("ChooseCity", "IsHasChooseCity", "1");
        }
    }
}
