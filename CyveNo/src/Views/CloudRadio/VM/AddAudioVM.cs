/*
 * Backs a dialog where the user picks up to five audio files from a paged media list fetched from
 * the server, then puts the picked files in order. On load it registers a listener for the
 * media-list response and posts a request for the current page. The response handler rebuilds
 * AudioList and the paging fields, but only while the timed-broadcast tab is active. Add copies
 * checked items into SelectAudioList, delete and re-choose take them out, and move up/down reorder
 * them. Done raises an event carrying SelectAudioList and closes the window; closing removes the
 * listener added on load.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Event;
using CyveNo.Models;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.Models.DataModel.CloudRadio.TimedBroadCast;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.VM;

namespace CyveNo.Views.CloudRadio.VM
{
    public class AddAudioVM : CyveNo.ViewModels.ViewModelBase
    {
        /// <summary>
        /// Obtained by casting the constructor's obj argument to AddAudio, so it stays null when
        /// another type is passed; DoneCommand_Excute closes it.
        /// </summary>
        private AddAudio window { get; set; }

        /// <summary>
        /// Holds only the page returned by the latest response; each callback assigns a new
        /// collection, so IsChecked flags set on an earlier page are not carried over.
        /// </summary>
        private ObservableCollection<AudioModel> _audioList = new ObservableCollection<AudioModel>();
        /// <summary>
        /// 检索到的数据结果集
        /// </summary>
        public ObservableCollection<AudioModel> AudioList
        {
            get { return _audioList; }
            set
            {
                _audioList = value;
                OnPropertyChanged(() => AudioList);
            }
        }

        /// <summary>
        /// The constructor assigns the caller's collection instance here, so adds, removals and
        /// moves change the caller's own collection.
        /// </summary>
        private ObservableCollection<AudioModel> _selectAudioList = new ObservableCollection<AudioModel>();
        /// <summary>
        /// 选择需要添加的音频
        /// </summary>
        public ObservableCollection<AudioModel> SelectAudioList
        {
            get { return _selectAudioList; }
            set
            {
                _selectAudioList = value;
                OnPropertyChanged(() => SelectAudioList);
            }
        }

        /// <summary>
        /// Not tied to the list automatically; every method that changes SelectAudioList reassigns
        /// it from Count() afterwards.
        /// </summary>
        private string _selectAudioCount = "0";
        /// <summary>
        /// 选择需要添加的音频数量
        /// </summary>
        public string SelectAudioCount
        {
            get { return _selectAudioCount; }
            set
            {
                _selectAudioCount = value;
                OnPropertyChanged(() => SelectAudioCount);
            }
        }

        private int _pageIndex = 1;
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                _pageIndex = value;
                OnPropertyChanged(()=>PageIndex);
            }
        }

        /// <summary>
        /// Set from totalPage in each response and read by NextPage to stop paging past the end.
        /// </summary>
        private int _pageCount = 1;
        public int PageCount
        {
            get
            {
                return _pageCount;
            }
            set
            {
                _pageCount = value;

            }
        }

        /// <summary>
        /// Starts at CloudRadioSetting.PageLarge and is then overwritten by the pageSize echoed in
        /// each response; RefreshDataList sends it as "pageSize".
        /// </summary>
        private int _pageSize = CloudRadioSetting.PageLarge;
        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                _pageSize = value;
            }
        }

        #region cmd
        /// <summary>
        /// 窗体载入Command
        /// </summary>
        public CommandBase Window_LoadedCommand { get; set; }
        /// <summary>
        /// 窗体关闭Command
        /// </summary>
        public CommandBase Window_ClosingCommand { get; set; }
        /// <summary>
        /// 完成按钮CMD
        /// </summary>
        public CommandBase DoneCommand { get; set; }
        /// <summary>
        /// 添加音频CMD
        /// </summary>
        public CommandBase AddDeviceCommand { get; set; }
        /// <summary>
        /// 删除音频CMD
        /// </summary>
        public CommandBase DelDeviceCommand { get; set; }
        /// <summary>
        /// 重新选择音频CMD
        /// </summary>
        public CommandBase ReChooseDeviceCommand { get; set; }

        /// <summary>
        /// 上一页
        /// </summary>
        public CommandBase PreviousPageCmd { get; set; }

        /// <summary>
        /// 下一页
        /// </summary>
        public CommandBase NextPageCmd { get; set; }
        /// <summary>
        /// 向下移动
        /// </summary>
        public CommandBase MoveDownCmd { get; set; }
        /// <summary>
        /// 向上移动
        /// </summary>
        public CommandBase MoveUpCmd { get; set; }

        #endregion
        /// <summary>
        /// MyBase is filled through AsyncExecuteUIHelper from the main window's view model, only
        /// when still unset, because CallBackGetMediaFileList reads MyBase.SelectedCloudRadioAITab.
        /// </summary>
        public AddAudioVM(object obj, ObservableCollection<AudioModel> getchooseAudioList)
        {
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("", () =>
            {
                    if (MyBase == null)
                    {
                        MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM).CommonBase;
                    }
                });
            window = obj as AddAudio;
            SelectAudioList = getchooseAudioList;
            SelectAudioCount = SelectAudioList.Count().ToString();
            DoneCommand = new CommandBase(DoneCommand_Excute, null);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute, null);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute, null);
            AddDeviceCommand = new CommandBase(AddDeviceCommand_Excute, null);
            DelDeviceCommand = new CommandBase(DelDeviceCommand_Excute, null);
            ReChooseDeviceCommand = new CommandBase(ReChooselDeviceCommand_Excute, null);
            PreviousPageCmd = new CommandBase(PreviousPage, null);
            NextPageCmd = new CommandBase(NextPage, null);
            MoveDownCmd = new CommandBase(MoveDownCommand_Excute, null);
            MoveUpCmd = new CommandBase(MoveUpCommand_Excute, null);
        }
        private void LoadCommand_Excute(object obj)
        {
            // The listener is registered before the request is posted so the response has a
            // handler when it arrives.
            EventMgr.AddListener(IModelDataHandle.NetData.CloudEyes.S_GetMediaList._ID, CallBackGetMediaFileList);
            RefreshDataList();
        }
        private void ClosingCommand_Excute(object obj)
        {
            EventMgr.RemoveListener(IModelDataHandle.NetData.CloudEyes.S_GetMediaList._ID, CallBackGetMediaFileList);
        }

        /// <summary>
        /// Collects items that are checked on the current page and whose MediaId is not already
        /// selected. The whole batch is rejected if the total would pass five: with 3 selected and
        /// 3 new checked, 3 + 3 = 6 &gt; 5, so the message is shown and nothing is added.
        /// </summary>
        private void AddDeviceCommand_Excute(object obj)
        {
            var addDevice = new ObservableCollection<AudioModel>();
            foreach (var item in AudioList)
            {
                if (item.IsChecked)
                {
                    if (!SelectAudioList.Select(t => t.MediaId).Contains(item.MediaId))
                    {
                        addDevice.Add(item);
                    }
                }
            }
            if (SelectAudioList.Count() + addDevice.Count() > 5)
            {
                MessageBox_Ext.Show("最多只可选5个文件");
                return;
            }
            else
            {
                foreach (var item in addDevice)
                {
                    // A copy is added rather than the page item itself. id is the position it
                    // takes: with 2 already selected the first copy gets "3" and the next "4",
                    // since Count() grows after each Add. IsChecked starts false so the copy is
                    // not marked for deletion at once.
                    var parame = new AudioModel()
                    {
                        id = (SelectAudioList.Count() + 1).ToString(),
                        MediaId = item.MediaId,
                        Sequence = item.Sequence,
                        PlayDuration = item.PlayDuration,
                        FileSize = item.FileSize,
                        IsChecked = false,
                        DisplayName = item.DisplayName,
                        IsCheckBoxEnable = item.IsCheckBoxEnable,
                        TreeNodeType = 3,
                        IsEnableCameraImg=item.IsEnableCameraImg,
                    };
                    SelectAudioList.Add(parame);
                }
                SelectAudioCount = SelectAudioList.Count().ToString();
            }
        }
        /// <summary>
        /// Checked items are gathered into a separate list first, because removing from
        /// SelectAudioList while enumerating it with foreach would throw InvalidOperationException.
        /// </summary>
        private void DelDeviceCommand_Excute(object obj)
        {
            var delItem = new ObservableCollection<AudioModel>();
            foreach (var item in SelectAudioList)
            {
                if (item.IsChecked)
                {
                    delItem.Add(item);
                }
            }
            foreach (var item in delItem)
            {
                if (item.IsChecked)
                {
                    SelectAudioList.Remove(item);
                    //右边取消选择
                    var targetItem = AudioList.Where(t => t.MediaId == item.MediaId).FirstOrDefault();
                    if (targetItem != null)
                    {
                        targetItem.IsChecked = false;
                    }
                }
            }
            SelectAudioCount = SelectAudioList.Count().ToString();
        }

        /// <summary>
        /// Stops at page 1; otherwise steps back one page and requests it from the server.
        /// </summary>
        private void PreviousPage(object obj)
        {
            if (PageIndex == 1)
            {
                return;
            }
            --PageIndex;
            RefreshPageSetting();
        }
        private void NextPage(object obj)
        {
            // When already on the last page, or PageCount is 0 or 1, PageIndex is clamped to
            // PageCount and no request is sent; with PageCount 0 this sets PageIndex to 0.
            if (PageIndex >= PageCount || PageCount == 0 || PageCount == 1)
            {
                PageIndex = PageCount;
                return;
            }
            ++PageIndex;
            RefreshPageSetting();
        }
        /// <summary>
        /// Empties the selection and clears every check on the current page; nothing is requested
        /// from the server.
        /// </summary>
        private void ReChooselDeviceCommand_Excute(object obj)
        {
            //清空所有选择
            SelectAudioList.Clear();
            SelectAudioCount = SelectAudioList.Count().ToString();
            foreach (var item in AudioList)
            {
                item.IsChecked = false;
            }
        }
        private void MoveDownCommand_Excute(object obj)
        {
            // Acts only on the first item with IsSelected set. Move(index + 1, index) brings the
            // following element into its slot, which swaps the two; the last item stays put.
            foreach (var item in SelectAudioList)
            {
                if (item.IsSelected)
                {
                    var index = SelectAudioList.IndexOf(item);
                    if (index < SelectAudioList.Count() - 1)
                    {
                        SelectAudioList.Move(index + 1, index);
                    }
                    // Leaving the loop is required: Move changes the collection, so continuing the
                    // foreach would throw.
                    break;
                }
            }
        }
        /// <summary>
        /// Mirror of MoveDownCommand_Excute: Move(index - 1, index) swaps the first selected item
        /// with the one before it, and the first item stays put.
        /// </summary>
        private void MoveUpCommand_Excute(object obj)
        {
            foreach (var item in SelectAudioList)
            {
                if (item.IsSelected)
                {
                    var index = SelectAudioList.IndexOf(item);
                    if (index > 0)
                    {
                        SelectAudioList.Move(index - 1, index);
                    }
                    break;
                }
            }
        }
        private void InitRightTree()
        {
        }

        private void DoneCommand_Excute(object obj)
        {
            // Listeners receive the same SelectAudioList instance the dialog edited, in its
            // current order.
            EventMgr.TriggerEvent(EventId.NotifyAddTimedBroadCastAudio, SelectAudioList);
            Application.Current.Dispatcher.Invoke(() =>
            {
                window.Close();
            });
        }


        /// <summary>
        /// Opens a modal audition window for the double-clicked entry. Convert.ToInt64 throws
        /// FormatException if MediaId is not numeric.
        /// </summary>
        public void TreeViemItem_MouseDoubleClick(object sender, EventArgs e)
        {
            var item = (sender as TreeView).SelectedValue as AudioModel;
            if (item == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(item.MediaId))
            {
                MessageBox_Ext.Show("音频Id 为空");
                return;
            }
            var win = new AuditionWindow(GetFileType.媒体文件, Convert.ToInt64(item.MediaId), item.PlayDuration, item.DisplayName);
            win.ShowDialog();
        }

        private void RefreshPageSetting()
        {
            RefreshDataList();
        }

        /// <summary>
        /// Posts the request for page PageIndex with size PageSize and a fixed auditStatus of "2";
        /// the reply comes back through the S_GetMediaList event to CallBackGetMediaFileList.
        /// </summary>
        private void RefreshDataList()
        {
            var dic = new Dictionary<string, string>();
            dic.Add("pageNo", PageIndex.ToString());
            dic.Add("pageSize", PageSize.ToString());
            dic.Add("auditStatus", "2");
            HttpMgr.SendPost(IModelDataHandle.NetData.CloudEyes.S_GetMediaList._ID, IModelDataHandle.NetData.CloudEyes.S_GetMediaList._URL, dic);
        }

        private void CallBackGetMediaFileList(object pArg)
        {
            // Responses are ignored unless the timed-broadcast tab is selected, since every
            // listener registered for this ID receives the same reply.
            if (MyBase.SelectedCloudRadioAITab != (int)CloudRadioAITab.定时播发)
            {
                return;
            }
            if (pArg == null)
            {
                return;
            }
            var dataModel = pArg as IModelDataHandle.NetData.CloudEyes.S_GetMediaList;

            // A successful reply with no data or no mediaList returns early, leaving the current
            // page and paging values unchanged.
            if (dataModel.code == 0 && (dataModel.data == null || dataModel.data.mediaList == null ))
            {
                return;
            }
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("获取媒体文件回调", () =>
            {
                if (dataModel.code != 0)
                {
                    // Code -1 shows the server's own msg text; any other non-zero code is passed
                    // to NetDataCommon.ShowNetMsg.
                    if (dataModel.code == -1)
                    {
                        MessageBox_Ext.Show(dataModel.msg);
                        return;
                    }
                    NetDataCommon.ShowNetMsg(pArg);
                    return;
                }

                var pageAudios = new ObservableCollection<AudioModel>();
                foreach (MediaListModel item in dataModel.data.mediaList)
                {
                    // id and MediaId both come from mediaId; a null playDuration or fileSize
                    // becomes 0.
                    var audio = new AudioModel();
                    audio.id = item.mediaId.ToString();
                    audio.MediaId = item.mediaId.ToString();
                    audio.PlayDuration = item.playDuration ?? 0;
                    audio.FileSize = item.fileSize ?? 0;
                    audio.DisplayName = item.mediaName;
                    audio.IsEnableCameraImg = false;
                    audio.IsCheckBoxEnable = true;
                    audio.TreeNodeType = 3;
                    pageAudios.Add(audio);
                }
                AudioList = pageAudios;

                // Page values come from the reply rather than from the request, so PageIndex shows
                // the page the server actually returned.
                PageCount = dataModel.data.totalPage;
                PageSize = dataModel.data.pageSize;
                PageIndex = dataModel.data.pageNo;
            });
        }

        #region CheckItem
        /// <summary>
        /// Static, so these collections are shared by every AddAudioVM instance and outlive each
        /// dialog.
        /// </summary>
        private static List<CameraItemVM> m_leftCheckedItem = new List<CameraItemVM>();

        private static Dictionary<string, List<CheckBoxParas>> m_LeftCheckedDic = new Dictionary<string, List<CheckBoxParas>>();
        private static Dictionary<string, List<CheckBoxParas>> m_RightCheckedDic = new Dictionary<string, List<CheckBoxParas>>();

        #endregion
    }
}
