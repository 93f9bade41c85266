/*
 * View model for the check-update version control, with an empty constructor, a settable
 * CheckUpdateStatusCommand and a Load handler whose body does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    public class vm_CheckUpdateVersionCtl : ViewModelBase
    {
        public CommandBase CheckUpdateStatusCommand { set; get; }
        public vm_CheckUpdateVersionCtl()
        {
        }
        public void CheckUpdateVersionCtl_Load(object sender, RoutedEventArgs e)
        {

        }


    }
}
