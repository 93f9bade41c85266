/*
 * Hosts the decoding-on-wall view, tying TV wall selection, live block grids, patrol state and the
 * HD/SD resolution switch to its header controls. The constructor subscribes to the wall and
 * service events. Loaded restores playback each time the view is shown but wires the commands,
 * patrol listeners and resolution handler only on the first load. Patrol start and stop events
 * lock and unlock the header buttons. The resolution commands and the view model's resolution
 * event both drive the HDSD button text, which also serves as the record of the current choice.
 */
using System.Windows;
using System.Windows.Controls;
using CALVOTEC.Views.Controls;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Live;
using CyveNo.ViewModels;
using CyveNo.VM;
using CyveNo.Views.DecodingOnWall.TvWall;
using CyveNo.Views.MultiLivePlay;
using CyveNo.Event;
using ResolutionTypeEnum = CyveNo.Views.MultiLivePlay.ResolutionTypeEnum;


namespace CyveNo.Views
{
    /// <summary>
    /// DecodingOnWallCtr.xaml 的交互逻辑
    /// </summary>
    public partial class DecodingOnWallCtr : UserControl
    {
        /// <summary>
        /// Guards the one-time wiring in the Loaded handler, since Loaded fires again each time the
        /// control re-enters the visual tree.
        /// </summary>
        private bool isLoaded = false;
        public DecodingOnWallCtr()
        {
            InitializeComponent();
            Loaded += DecodingOnWallCtr_Loaded;
            TvWallManage.Instance.OnTvWallTreeItemChanged += Instance_OnTvWallTreeItemChanged;
            TvWallService.Instance.OnUpdateCompleted += Instance_OnUpdateCompleted;
            IsVisibleChanged += DecodingOnWallCtr_IsVisibleChanged;
            EventMgr.AddListener(EventId.NotifyGroupManage, GroupManage);
        }


        private void GroupManage(object pargs)
        {

        }

        private void Instance_OnUpdateCompleted(TvWallTreeItem obj)
        {

            // The header only follows a completed wall update when the name differs and that wall
            // is in use; updates for idle walls leave the current text alone.
            if (this.TvWallSeleted.Text != obj.TvName)
            {
                if (obj.IsUsing)
                    this.TvWallSeleted.Text = obj.TvName;
            }
        }

        private void DecodingOnWallCtr_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var mainwindow = (RalleRel)Application.Current.MainWindow;
            // The guide is only toggled while the main window's selected tab is 1; the casts
            // assume the main window is RalleRel with a MainWindowVM context.
            if ((mainwindow.DataContext as MainWindowVM).CommonBase.SelectedTab != (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace)
                return;

            // Shows the guide when the control becomes visible and hides it on any other value.
            if (e.NewValue is bool v && v)
            {
                GuidInstance263.Instance.ShowGuide(this);
            }
            else
            {
                GuidInstance263.Instance.HideGuide();
            }

        }

        private void Instance_OnTvWallTreeItemChanged(TvWallTreeItem obj)
        {
        }

        private void DecodingOnWallCtr_Loaded(object sender, RoutedEventArgs e)
        {
            var uids = "";

            // Runs on every load: each living grid with a non-blank uid resumes playback, while
            // the log line lists every living grid, including those with no user info.
            foreach (var blockGrid in MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllLivingBlockGrids())
            {
                uids += "设备码：【" + blockGrid.UserInfo?.uid + "】id【" + blockGrid.BlockGridItem.Id.ToString() + "】  ";
                if (blockGrid.UserInfo != null && !string.IsNullOrWhiteSpace(blockGrid.UserInfo.uid))
                    blockGrid.Player.RestorePlay();
            }
            LogHelper.WriteLog($"恢复实时视频页面，记录正在播放的设备及索引：{uids}", LogType.INFO);
            if (isLoaded)
                return;
            isLoaded = true;
            // Commands and DataContext bindings are created after the isLoaded check, so they are
            // built once even when the view is reloaded.
            this.HDSD_HDCmd = new CommandBase((obj) => this.HandleHighResolutionSelected(obj), null);
            this.HDSD_SDCmd = new CommandBase((obj) => this.HandleStandardResolutionSelected(obj), null);

            this.HDSD_HDCmd_Changed.DataContext = this;
            this.HHDSD_SDCmd_Changed.DataContext = this;
            EventMgr.AddListener(EventId.NotifyMyGroupShowPatrol, CallBacShowPatrolData);
            EventMgr.AddListener(EventId.NotifyHiddenPatrolControl, CallBackHiddenPatrolControl);

            // VM is dereferenced without a null check here, so DataContext must already be a
            // DecodingOnWallCtrViewModel by the first load.
            VM.OnResolutionChanged += VM_OnResolutionChanged;

        }

        private void VM_OnResolutionChanged(string obj)
        {
           this.HDSDBtn.Content=obj;
        }

        private void CallBacShowPatrolData(object pArgs)

        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("开始轮巡回调", () =>
            {
                // While patrol runs, the patrol button, header operator and close-all control are
                // disabled; CallBackHiddenPatrolControl re-enables the same three.
                DevicePatrolBtn.IsEnabled = false;
                HeaderOperator.IsEnabled = false;
                CloseAllForm.IsEnabled = false;
            });

        }

        

        private void CallBackHiddenPatrolControl(object obj)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("结束轮巡回调", () =>
            {
                DevicePatrolBtn.IsEnabled = true;
                HeaderOperator.IsEnabled = true;
                CloseAllForm.IsEnabled = true;
            });

        }

        private DecoderWindow decoderWindow;


        private void DecoderManageButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Closing any earlier instance first means this control keeps at most one decoder
            // window open.
            decoderWindow?.Close();
            decoderWindow = new DecoderWindow();
            decoderWindow.Show();
        }

        private void TvWallManageButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Editing a wall that is playing needs confirmation; cancelling returns with playback
            // untouched, while confirming stops all grids before the selection check runs.
            if (MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllLivingBlockGrids().Count > 0)
            {
                var result = MessageBox_Ext.Show("当前电视墙正在播放中,编辑电视墙将中止当前的电视墙设备播放", "编辑电视墙", MessageBox_ExtButton.OKCancel);
                if (result == false)
                    return;
                MultiTvWallManager<IBlockGridItemSelector>.Instance.StopAll(false);
            }
            if (TvWallManage.Instance.CurrentSelectItem == null)
            {
                MessageBox_Ext.Show("请选择电视墙", "编辑电视墙", MessageBox_ExtButton.OK);
                return;
            }

            TvWallWindowHelper.Show(TvWallManage.Instance.TvWallTreeSelectItem);
        }

        /// <summary>
        /// Yields null when DataContext is another type, which is why the resolution handlers call
        /// it with ?. and skip SetResolution in that case.
        /// </summary>
        private DecodingOnWallCtrViewModel VM => this.DataContext as DecodingOnWallCtrViewModel; 
        #region ============================================高清标清=====================================
        public CommandBase HDSD_HDCmd { get; set; }
        // 高清
        private void HandleHighResolutionSelected(object obj)
        {
            // The button text is the current resolution, so choosing the one already shown does
            // nothing.
            if (this.HDSDBtn.Content.ToString() == "高清")
            {
                return;
            }
            this.HDSDBtn.Content = "高清";
            this.HDSD_Popup.IsOpen = false;
            VM?.SetResolution(ResolutionTypeEnum.HD, this.MultiTvWallForms.VM);
        }

        public CommandBase HDSD_SDCmd { get; set; }
        // 标清
        private void HandleStandardResolutionSelected(object obj)
        {
            if (this.HDSDBtn.Content.ToString() == "标清")
            {
                return;
            }

            // The same resolution is passed to both this view model and the multi-wall forms' view
            // model.
            VM?.SetResolution(ResolutionTypeEnum.BD, this.MultiTvWallForms.VM);
            this.HDSDBtn.Content = "标清";
            this.HDSD_Popup.IsOpen = false;
        }
        private void HDSD_Click(object sender, RoutedEventArgs e)
        {
            this.HDSD_Popup.IsOpen = true;
        }
        #endregion
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Logs an action code that depends on the role prefix; any prefix other than these
            // three logs nothing.
            switch(TalleViaLogHelper.talleviaRolePrefix)
            {
                case "01":
                    {
                        TalleViaLogHelper.AddTalleViaLogByAction("0204", "实时视频_设备轮巡");
                        break;
                    }
                case "02":
                    {
                        TalleViaLogHelper.AddTalleViaLogByAction("0213", "实时视频_设备轮巡");
                        break;
                    }
                case "03":
                    {
                        TalleViaLogHelper.AddTalleViaLogByAction("0213", "实时视频_设备轮巡");
                        break;
                    }
            }
            // The log entry is written before this check, so a refused attempt during an active
            // patrol is still recorded.
            if (LivePatrol.IsPlayPatroling)
            {
                MessageBox_Ext.Show("正在轮巡中，请先停止轮巡！");
                return;
            }
            PatrolModeWindow patrolModeWindow = new PatrolModeWindow(false);
            patrolModeWindow.ShowDialog();
        }
    }


}
