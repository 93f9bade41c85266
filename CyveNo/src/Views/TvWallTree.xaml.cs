/*
 * Code-behind for a TV-wall tree user control that takes its data from a TvWallTreeViewModel in
 * its DataContext. On first load it initialises that view model and subscribes to two patrol
 * events, whose handlers run their work on the UI thread. The add button opens a new TvWallWindow
 * unless the layout limit of 20 is reached, and double-clicking a list entry passes that item to
 * the view model's TvWall manager.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CyveNo.Event;

namespace CyveNo.Views
{
    /// <summary>
    /// TvWallTree.xaml 的交互逻辑
    /// </summary>
    public partial class TvWallTree : UserControl
    {
        public TvWallTree()
        {
            InitializeComponent();
            this.Loaded += TvWallTree_Loaded;
        }

        private async void TvWallTree_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the setup run once, since Loaded can fire again when the
            // control is re-attached to the visual tree.
            this.Loaded -= TvWallTree_Loaded;
            // VM is null when the DataContext is missing or is some other type, so initialisation
            // is skipped in that case.
            if (this.VM != null)
            {
                await this.VM.InitAsync();
            }
            EventMgr.AddListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.AddListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);
        }

        private void CallBacShowPatrolData(object pArgs)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
            });
        }
        private void CallBackHiddenPatrolControl(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {

                // Handling NotifyHiddenPatrolControl turns input back on for this control and its
                // children.
                this.IsEnabled = true;
            });
        }


        public TvWallTreeViewModel VM
        {
            get
            {
                // The "as" cast returns null instead of throwing when the DataContext is of
                // another type.
                return this.DataContext as TvWallTreeViewModel;
            }
        }

        private void TreeViewReginWithGroup_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var treeView = sender as TreeView;

            if (treeView != null)
            {
                Console.WriteLine(treeView.SelectedItem);
            }

            Console.WriteLine();
        }
        private void AddTvWall_Click(object sender, RoutedEventArgs e)
        {
            //电视墙数量没有同步时，先进行派遣电视墙数量的更新或电视墙数据同步
            if (TvWallService.Instance.TvCount >= 20)
            {
                // The limit applies only when both the service count and the list count are at
                // least 20. With TvCount 21 and 20 list items, the data is reloaded, the message
                // is shown and no window opens. With TvCount 20 and 19 items, the window opens.
                if (TvList.Items?.Count >= 20)
                {
                    if (TvWallService.Instance.TvCount != TvList.Items?.Count)
                    {
                        LogHelper.WriteLog("电视墙数据不一致,需要重新同步");
                        VM.ReLoadDatas();
                    }
                    MessageBox_Ext.Show("最多添加20个电视墙布局，当前电视墙布局已达上限", "提示", MessageBox_ExtButton.OK);
                    return;
                }
            }
            new DecodingOnWall.TvWall.TvWallWindow(null).Show();
        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListBox listbox)
            {
                if (listbox.SelectedItem is TvWallTreeItem tree)
                {
                    // Only a TvWallTreeItem selection is passed on, and other items are ignored.
                    VM.TvWallManage.TvWallTreeSelectItem = tree;
                }
            }
        }
    }
}
