/*
 * Shows the application's current version, read from app settings, in a label when the control is
 * constructed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// CheckUpdateVersionCtl.xaml 的交互逻辑
    /// </summary>
    public partial class CheckUpdateVersionCtl : UserControl
    {
        public CheckUpdateVersionCtl()
        {
            InitializeComponent();
            try
            {
                // If the windowAppVersion key is missing, the exception is caught and the label
                // keeps its XAML content.
                lblCurrentVersion.Content = System.Configuration.ConfigurationManager.AppSettings["windowAppVersion"].ToString();

            }
            catch (Exception ex)
            {

            }

        }
    }
}
