/*
 * Declares CheckUpdateStatusCommand without assigning it in the constructor, so it stays null
 * until set elsewhere; the load handler takes routed-event arguments and does nothing.
 */
using System.Windows;
using System.Windows.Threading;
using DrareTra.Helpers;
using CyveNo.Views;

namespace CyveNo.ViewModels
{
    public class vm_CheckUpdateVersionCtl : ViewModelBase
    {
        #region 命令
        /// <summary>
        /// 检查升级信息命令。
        /// </summary>
        public CommandBase CheckUpdateStatusCommand { get; set; }
        #endregion


        //构造函数。
        public vm_CheckUpdateVersionCtl()
        {
        }

        //检查更新提示框加载事件。
        public void CheckUpdateVersionCtl_Load(object sender, RoutedEventArgs e)
        {
        }
    }
}
