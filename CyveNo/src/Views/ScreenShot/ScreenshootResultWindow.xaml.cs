/*
 * A window whose code-behind only loads its XAML-defined layout through InitializeComponent in the
 * parameterless constructor and adds no logic or state of its own.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Controls;

namespace CyveNo.Views.ScreenShot
{
    /// <summary>
    /// ScreenshootResultWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenshootResultWindow : Window
    {
        public ScreenshootResultWindow()
        {
            InitializeComponent();
        }
    }
}
