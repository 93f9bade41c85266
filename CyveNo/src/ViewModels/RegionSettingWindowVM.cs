/*
 * Lets the user draw up to three polygon regions over a device snapshot and saves them to the
 * server. When the window loads, GetRegions posts a request keyed by the device code. Its callback
 * turns the returned fractional corner points into pixel points on the image grid, rebuilding one
 * RegionalSettingItem per region and drawing its outline canvas. The Add, Edit, Cancel and Confirm
 * commands share m_CurrentRegion as the region being drawn, and clicks on the image append corners
 * to it while its cancel/OK buttons show. Completed converts every region's corners back to
 * fractions of the grid size, orders them through ConvertPoint, serialises them as JSON and posts
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CyveNo.Views;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using CyveNo.Sdk;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.Views.MultiLivePlay;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// 区域配置界面ViewModel
    /// </summary>
    public class RegionSettingWindowVM : ViewModelBase
    {
        #region 属性与字段
        /// <summary>
        /// Sent as "deviceCode" with both the get and set requests, and used to build the snapshot
        /// file name looked up in CallBackRegionSnopPhoto.
        /// </summary>
        private string m_DeviceCode = null;

        /// <summary>
        /// 区域列表
        /// </summary>
        private ObservableCollection<RegionalSettingItem> _regionList;
        /// <summary>
        /// Bound to the region rows in the window; AddRegionExcute keeps it at three items or
        /// fewer, and SetRegionInfo serialises it in list order.
        /// </summary>
        public ObservableCollection<RegionalSettingItem> RegionList
        {
            get { return _regionList; }
            set
            {
                _regionList = value;
                OnPropertyChanged(() => RegionList);
            }
        }
        /// <summary>
        /// 区域截图
        /// </summary>
        private ImageSource _snapImage = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_RegionNoBackPhoto.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// Starts as the skin's placeholder picture; replaced by LoadBackImage or by the snapshot
        /// callback, always through the UI dispatcher.
        /// </summary>
        public ImageSource SnapImage
        {
            get { return _snapImage; }
            set
            {
                _snapImage = value;
                OnPropertyChanged(() => SnapImage);
            }
        }

        /// <summary>
        /// The snapshot callback sets Fill when a real snapshot file is shown and None for the
        /// placeholder.
        /// </summary>
        private Stretch _stretchImage;
        /// <summary>
        /// 截图图片缩放参数
        /// </summary> 
        public Stretch StretchImage
        {
            get { return _stretchImage; }
            set
            {
                _stretchImage = value;
                OnPropertyChanged(() => StretchImage);
            }
        }

        /// <summary>
        /// Starts true and is cleared only when the snapshot file is found and displayed.
        /// </summary>
        private bool _snapImageTips = true;
        /// <summary>
        /// 截图失败提示
        /// </summary>
        public bool SnapImageTips
        {
            get { return _snapImageTips; }
            set
            {
                _snapImageTips = value;
                OnPropertyChanged(() => SnapImageTips);
            }
        }

        /// <summary>
        /// Starts true so the waiting animation shows during loading; every branch of the snapshot
        /// callback that gets past its null check turns it off.
        /// </summary>
        private bool _isShownWaitingGif = true;
        /// <summary>
        /// 加载gif动画
        /// </summary> 
        public bool IsShownWaitingGif
        {
            get { return _isShownWaitingGif; }
            set
            {
                _isShownWaitingGif = value;
                OnPropertyChanged(() => IsShownWaitingGif);
            }
        }

        #region 变量
        /// <summary>
        /// The region being added or edited. While its IsShowCanelOKToolBtn is true it is in
        /// drawing mode, which blocks adding or editing any other region. After loading it holds
        /// the last region built.
        /// </summary>
        RegionalSettingItem m_CurrentRegion = null;
        Polygon lastPolygon = null;//最近一次画多边形
        /// <summary>
        /// Grid that hosts the image and the region canvases; its ActualWidth and ActualHeight
        /// scale points between fractions and pixels in both directions. It is set on load and
        /// again on every click.
        /// </summary>
        Grid m_GridImg = null;
        RegionSettingWindow m_RegionSettingWindow = null;
        /// <summary>
        /// Play info the shared player block held before this window reused it, kept so the
        /// snapshot callback can reopen it.
        /// </summary>
        private DrareTra.UserInfors.UserInfor m_CurrentPlayInfo;//MainWindow内用来播放的播放器播放信息 
        private VlcPlayerBlockItemVM m_BlockItem;
        /// <summary>
        /// Together with m_EditCanvasChildren this marks an edit rather than an add; Cancel trims
        /// the corners back to this count.
        /// </summary>
        int m_EditPointsCount = 0;//修改前的锚点数
        List<UIElement> m_EditCanvasChildren = null;//修改前的画布内容，修改中时不为null
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// No request is sent here; loading starts only when the window passes itself in through
        /// RegionSettingWinLoadCmd.
        /// </summary>
        public RegionSettingWindowVM(string deviceCode)
        {
            this.m_DeviceCode = deviceCode;
            RegionList = new ObservableCollection<RegionalSettingItem>();
            RegionSettingWinLoadCmd = new CommandBase(this.RegionSettingWinLoadExcute, null);
            AddRegionCommand = new CommandBase(this.AddRegionExcute, null);
            EditRegionCommand = new CommandBase(this.EditRegionExcute, null);
            DelRegionCommand = new CommandBase(this.DelRegionExcute, null);
            CanelAddCommand = new CommandBase(this.CanelAddExcute, null);
            ConfirmAddCommand = new CommandBase(this.ConfirmAddExcute, null);
            CompletedCommand = new CommandBase(this.CompletedExcute, null);
        }
        #endregion

        #region 绑定命令
        public CommandBase RegionSettingWinLoadCmd { set; get; }
        /// <summary>
        /// Must run before any drawing or conversion, because m_GridImg is read by all of them. The
        /// sender must be the RegionSettingWindow; any other value makes the next line throw.
        /// </summary>
        private void RegionSettingWinLoadExcute(object sender)
        {
            m_RegionSettingWindow = sender as RegionSettingWindow;
            this.m_GridImg = m_RegionSettingWindow.gdRegion;
            GetRegions();
        }
        /// <summary>
        /// 加载服务器图片通过URL
        /// </summary>
        /// <param name="bgImageUrl"></param>
        private void LoadBackImage(string bgImageUrl)
        {
            // The download runs on a pool thread, and any exception inside it becomes a null
            // result so that the continuation shows the placeholder. The outer catch only logs
            // failures raised while setting the task up.
            try
            {
                var taskbgImageUrl = Task.Run(() =>
                {
                    try
                    {
                        return HttpMgr.GetImageFromResponse(bgImageUrl, null);
                    }
                    catch
                    {
                        return null;
                    }
                });
                // The continuation runs once the download finishes; both branches still route the
                // SnapImage update through AsyncExecuteAppUIInvoke.
                taskbgImageUrl.GetAwaiter().OnCompleted(() =>
                {
                    if (taskbgImageUrl.Result != null)
                    {
                        // The bytes are wrapped in a MemoryStream that is not disposed, so it
                        // stays readable while BitmapFrame decodes it.
                        var ms = new MemoryStream(taskbgImageUrl.Result);
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("转换截图服务地址为区域图片显示", () =>
                        {
                            SnapImage = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                        });
                    }
                    else
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("缺省图区域图片显示", () =>
                        {
                            SnapImage = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_RegionNoBackPhoto.png", UriKind.RelativeOrAbsolute));
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取区域信息图片发生异常:" + ex.ToString());
            }
        }

        /// <summary>
        /// 获取已保存的区域设置
        /// </summary>
        private void GetRegions()
        {
            // The listener is registered before the post so that the reply cannot arrive unheard;
            // CallBackGetRegion removes it once a non-null reply arrives.
            EventMgr.AddListener(S_GetRegion._ID, CallBackGetRegion);

            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add("deviceCode", m_DeviceCode);

            // The form carries only the device code; the reply comes back through EventMgr under
            // S_GetRegion._ID.
            HttpMgr.SendPost(S_GetRegion._ID, S_GetRegion._URL, dicParam);
        }
        /// <summary>
        /// 获取已设置区域的回调函数
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetRegion(object pArg)
        {
            // A null reply returns before the listener is removed, so it stays registered for a
            // later reply.
            if (pArg == null)
            {
                return;
            }
            EventMgr.RemoveListener(S_GetRegion._ID, CallBackGetRegion);

            S_GetRegion sGetRegion = pArg as S_GetRegion;

            // A non-zero code shows the server's message and closes the window, leaving nothing to
            // edit.
            if (sGetRegion.code != 0)
            {
                NetDataCommon.ShowNetMsg(sGetRegion);
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭区域入侵设置窗口", () =>
                {
                    this.m_RegionSettingWindow.Close();
                });
            }
            else
            {
                // With code 0 but no data, the window stays open with an empty list and the
                // placeholder image.
                if (sGetRegion.data != null)
                {
                    //获取已设置的区域 
                    LoadRegionPhoto(sGetRegion.data);
                    LoadRegionInfo(sGetRegion.data.fencePoints);
                }
            }
        }

        /// <summary>
        /// 加载设备本地截图显示区域图片
        /// </summary>
        /// <param name="netDataGetRegion"></param>
        private void LoadRegionPhoto(IModelDataHandle.NetData.CloudEyes.NetDataGetRegion netDataGetRegion)
        {
            // Reuses the player block at index 15 and saves its current play info only when that
            // info has a non-blank uid, so only a real stream is restored later.
            m_BlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(15);
            if (m_BlockItem != null && m_BlockItem.PlayInfo != null && !string.IsNullOrWhiteSpace(m_BlockItem.PlayInfo.uid))
            {
                m_CurrentPlayInfo = m_BlockItem.PlayInfo;
            }
            var device = new DrareTra.UserInfors.UserInfor() { uid = m_DeviceCode, treeType = "1"};

            // Opens this device on the borrowed block, marked with treeType "1".
            m_BlockItem.OpenDevice(device);
        }
        /// <summary>
        /// 视频播放器截图赋值区域截图
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackRegionSnopPhoto(object obj)
        {
            // A null result returns before the saved play info is restored to the block.
            if (obj == null)
            {
                return;
            }
            // The borrowed block is handed back to its earlier stream first, whatever the snapshot
            // result.
            if (m_CurrentPlayInfo != null)
            {
                m_BlockItem?.OpenDevice(m_CurrentPlayInfo);
            }

            // The argument is expected to be a bool or something Convert.ToBoolean accepts, such
            // as the string "True".
            bool result = Convert.ToBoolean(obj);
            if (result)
            {
                // The snapshot is looked up under the Personal folder in PictureTemp, named by
                // device code and today's date; for example, device code A1 gives A1_, then eight
                // date digits, then .jpg.
                string snapshotCurrentFileDirPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PictureTemp";
                string filename = m_DeviceCode + "_" + DateTime.Now.ToString("yyyyMMdd") + ".jpg";

                // A true result with no file still falls back to the placeholder, but without the
                // failure message.
                if (File.Exists(snapshotCurrentFileDirPath + "\\" + filename))
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("实时视频截图区域图片显示", () =>
                    {
                        IsShownWaitingGif = false;
                        SnapImageTips = false;
                        StretchImage = Stretch.Fill;
                        SnapImage = new BitmapImage(new Uri(snapshotCurrentFileDirPath + "\\" + filename, UriKind.RelativeOrAbsolute));
                    });
                }
                else
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("缺省图区域图片显示", () =>
                    {
                        IsShownWaitingGif = false;
                        SnapImageTips = true;
                        StretchImage = Stretch.None;
                        SnapImage = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_RegionNoBackPhoto.png", UriKind.RelativeOrAbsolute));
                    });
                }
            }
            else
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("缺省图区域图片显示", () =>
                {
                    IsShownWaitingGif = false;
                    SnapImageTips = true;
                    StretchImage = Stretch.None;
                    SnapImage = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_RegionNoBackPhoto.png", UriKind.RelativeOrAbsolute));
                });
                // The failure message is shown only when the player reports a false result.
                MessageBox_Ext.Show("获取区域设置截图失败，请稍后重试！");
            }
        }
        /// <summary>
        /// 加载区域锚点信息
        /// </summary>
        /// <param name="fencePoints"></param>
        private void LoadRegionInfo(NetDataFencePoints fencePoints)
        {
            // All four checks must pass, but the loop runs over Regions.Count, so RegionNum acts
            // only as a non-zero gate.
            if (fencePoints != null && fencePoints.RegionNum > 0 && fencePoints.Regions != null && fencePoints.Regions.Count > 0)
            {
                for (int i = 0; i < fencePoints.Regions.Count; i++)
                {
                    // The copy gives each queued lambda its own index; capturing the shared loop
                    // variable i would let later dispatches see its final value.
                    int index = i;
                    // Each region is built in its own UI dispatch, so m_CurrentRegion ends up as
                    // the last region processed.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("加载区域坐标点UI信息", () =>
                    {
                        // The regionId comes from the server, while Index and the name come from
                        // position; for example, the second region gets Index 2 and the name "02
                        // 监控区域". Loaded regions start out of drawing mode.
                        m_CurrentRegion = new RegionalSettingItem()
                        {
                            regionId = fencePoints.Regions[index].RegionId,
                            Index = index + 1,
                            RegionName = "0" + (index + 1).ToString() + " 监控区域",
                            IsShowCanelOKToolBtn = false,
                            IsShowEditDelToolBtn = true,
                            pointsCollection = new PointCollection()
                        };
                        // The label colour follows the regionId; any id other than "1", "2" or "3"
                        // leaves RegionNameColor unset.
                        switch (m_CurrentRegion.regionId)
                        {
                            case "1":
                                m_CurrentRegion.RegionNameColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1CFA01"));
                                break;
                            case "2":
                                m_CurrentRegion.RegionNameColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAA001"));
                                break;
                            case "3":
                                m_CurrentRegion.RegionNameColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01E0FA"));
                                break;
                        }
                        if (fencePoints.Regions[index].RegionPoints != null && fencePoints.Regions[index].RegionPoints.Count > 0)
                        {
                            //将百分比坐标换算成实际图片容器内的坐标值
                            foreach (var item in fencePoints.Regions[index].RegionPoints)
                            {
                                // Fractions are scaled by the grid's current size and rounded to
                                // three places; for example, x "0.250" on an 800-wide grid gives
                                // 200. If the grid has not been laid out, its size is 0 and every
                                // point lands at the origin.
                                Point point = new Point(Math.Round(Convert.ToDouble(item.x) * this.m_GridImg.ActualWidth, 3), Math.Round(Convert.ToDouble(item.y) * this.m_GridImg.ActualHeight, 3));
                                m_CurrentRegion.pointsCollection.Add(point);
                            }
                            // False keeps the server's point order instead of reordering through
                            // ConvertPoint, and the outline then shares pointsCollection itself.
                            // Loaded regions get no corner dots.
                            DrawPolygon(m_CurrentRegion, false); ;//画出多边形
                        }
                        RegionList.Add(m_CurrentRegion);
                    });

                }
            }
        }
        /// <summary>
        /// 绑定添加区域命令
        /// 只有对象为null与隐藏取消完成按钮才能新增区域
        /// </summary>
        public CommandBase AddRegionCommand { set; get; }
        /// <summary>
        /// Creates a new region in drawing mode with an empty point list; clicks on the image then
        /// fill it.
        /// </summary>
        private void AddRegionExcute(object obj)
        {
            // Only one region may be in drawing mode at a time; adding does nothing until it is
            // confirmed or cancelled.
            if (m_CurrentRegion != null && m_CurrentRegion.IsShowCanelOKToolBtn)
            {
                return;
            }
            // Three is the limit, matching the three ids and colours handled throughout the
            // drawing code.
            if (RegionList.Count >= 3)
            {
                MessageBox_Ext.Show("最多添加三个监控区域！");
                return;
            }

            //区域Id命名规范
            string regionId = "1";
            // Picks the lowest free id of "1" and "2", falling back to "3"; for example, a list
            // holding "1" and "3" gets "2", and a list holding "1" and "2" gets "3".
            if (RegionList.Count > 0)
            {
                if (RegionList.FirstOrDefault(p => p.regionId == "1") == null)
                {
                    regionId = "1";
                }
                else if (RegionList.FirstOrDefault(p => p.regionId == "2") == null)
                {
                    regionId = "2";
                }
                else
                {
                    regionId = "3";
                }
            }

            // Here Index follows the id rather than the list position, unlike regions loaded from
            // the server.
            m_CurrentRegion = new RegionalSettingItem()
            {
                Index = Convert.ToInt32(regionId),
                regionId = regionId,
                RegionName = "0" + regionId + " 监控区域",
                IsShowCanelOKToolBtn = true,
                pointsCollection = new PointCollection()
            };
            switch (m_CurrentRegion.regionId)
            {
                case "1":
                    m_CurrentRegion.RegionNameColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1CFA01"));
                    break;
                case "2":
                    m_CurrentRegion.RegionNameColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAA001"));
                    break;
                case "3":
                    m_CurrentRegion.RegionNameColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01E0FA"));
                    break;
            }

            RegionList.Add(m_CurrentRegion);
        }

        /// <summary>
        /// 绑定修改区域命令
        /// </summary>
        public CommandBase EditRegionCommand { set; get; }
        /// <summary>
        /// 修改区域命令执行实现
        /// </summary>
        /// <param name="obj"></param>
        public void EditRegionExcute(object obj)
        {
            //取消还是完成，着两个button事件完成区域数据的保存与重绘或者删除
            var btn = obj as System.Windows.Controls.Button;
            // The button's DataContext is the region row that was clicked; any other sender is
            // ignored.
            if (btn != null && btn.DataContext != null)
            {
                RegionalSettingItem regionSetting = btn.DataContext as RegionalSettingItem;
                // A region in drawing mode blocks editing any other region. Editing the same
                // region again retakes the snapshot from its current state.
                if (m_CurrentRegion != null && m_CurrentRegion.IsShowCanelOKToolBtn && m_CurrentRegion != regionSetting)
                {
                    return;
                }
                // The corners and canvas before the edit are kept, so cancel can put them back.
                m_EditPointsCount = regionSetting.pointsCollection.Count;
                // ToList copies the children, so clearing the canvas later does not empty the
                // saved list.
                m_EditCanvasChildren = regionSetting.canvasPhoto.Children.Cast<UIElement>().ToList();
                // Switching the buttons puts the region into drawing mode, which
                // Imgbg_MouseLeftButtonUp requires before it accepts clicks.
                regionSetting.IsShowCanelOKToolBtn = true;
                regionSetting.IsShowEditDelToolBtn = false;
                m_CurrentRegion = regionSetting;
            }
        }
        /// <summary>
        /// 绑定删除区域命令
        /// </summary>
        public CommandBase DelRegionCommand { set; get; }
        /// <summary>
        /// 删除区域命令执行实现
        /// </summary>
        /// <param name="obj"></param>
        public void DelRegionExcute(object obj)
        {
            // The clicked button's DataContext names the row to delete; its id becomes free for
            // the next Add.
            var btn = obj as System.Windows.Controls.Button;
            if (btn != null && btn.DataContext != null)
            {
                RegionalSettingItem regionSetting = btn.DataContext as RegionalSettingItem;
                // The canvas is detached from the grid only when the grid has more than one child
                // and actually holds this canvas.
                if (this.m_GridImg != null && this.m_GridImg.Children.Count > 1 && this.m_GridImg.Children.Contains(regionSetting.canvasPhoto))
                {
                    this.m_GridImg.Children.Remove(regionSetting.canvasPhoto);
                }
                RegionList.Remove(regionSetting);
            }
        }
        /// <summary>
        /// 绑定取消区域命令
        /// </summary>
        public CommandBase CanelAddCommand { set; get; }
        /// <summary>
        /// 取消区域命令执行实现
        /// </summary>
        /// <param name="obj"></param>
        public void CanelAddExcute(object obj)
        {
            // With no region in progress, Cancel does nothing.
            if (m_CurrentRegion != null)
            {
                // Cancelling an edit of an existing region drops the corners clicked since Edit and
                // restores its canvas; only a region still being added is removed. Edit only ever
                // appends corners, and a loaded outline shares pointsCollection, so it is cut back
                // in place.
                if (m_EditCanvasChildren != null)
                {
                    // Corners are removed from the end until the count saved at Edit is reached;
                    // for example, 4 saved and 6 now drops the last two.
                    while (m_CurrentRegion.pointsCollection.Count > m_EditPointsCount)
                    {
                        m_CurrentRegion.pointsCollection.RemoveAt(m_CurrentRegion.pointsCollection.Count - 1);
                    }
                    // The canvas is rebuilt from the saved children, so the dots and outline drawn
                    // during the edit disappear.
                    m_CurrentRegion.canvasPhoto.Children.Clear();
                    m_EditCanvasChildren.ForEach(c => m_CurrentRegion.canvasPhoto.Children.Add(c));
                    m_EditCanvasChildren = null;
                    m_CurrentRegion.IsShowCanelOKToolBtn = false;
                    m_CurrentRegion.IsShowEditDelToolBtn = true;
                    return;
                }
                //更新集合内数据
                var t_RegionSetting = RegionList.FirstOrDefault(p => p.regionId == m_CurrentRegion.regionId);
                // The region is found by id. Clearing m_CurrentRegion lets Add and Edit work
                // again.
                if (t_RegionSetting != null)
                {
                    RegionList.Remove(m_CurrentRegion);
                    m_CurrentRegion = null;
                    if (this.m_GridImg != null && this.m_GridImg.Children.Count > 1 && this.m_GridImg.Children.Contains(t_RegionSetting.canvasPhoto))
                    {
                        this.m_GridImg.Children.Remove(t_RegionSetting.canvasPhoto);
                    }
                }
            }
        }
        /// <summary>
        /// 绑定完成命令
        /// </summary>
        public CommandBase ConfirmAddCommand { set; get; }
        /// <summary>
        /// 完成命令执行实现
        /// </summary>
        /// <param name="obj"></param>
        public void ConfirmAddExcute(object obj)
        {
            // Leaves drawing mode and drops the edit snapshot, so a later Cancel no longer
            // restores anything. Nothing is sent to the server until Completed.
            if (m_CurrentRegion != null)
            {
                m_CurrentRegion.IsShowCanelOKToolBtn = false;
                m_CurrentRegion.IsShowEditDelToolBtn = true;
                m_EditCanvasChildren = null;

                var t_RegionSetting = RegionList.FirstOrDefault(p => p.regionId == m_CurrentRegion.regionId);
                if (t_RegionSetting == null)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// 绑定完成区域设置命令
        /// </summary>
        public CommandBase CompletedCommand { set; get; }
        /// <summary>
        /// 完成区域设置命令执行实现
        /// </summary>
        /// <param name="obj"></param>
        private void CompletedExcute(object obj)
        {
            // Logs the fixed event code before saving; the window itself is closed later by
            // CallBackSetRegion.
            TalleViaLogHelper.AddTalleViaLog(null, "153000", "", "pc_AIcenter_regionIntrusion_setting_finishConfig", "", null);
            SetRegionInfo();
        }
        /// <summary>
        /// 设置区域设定信息
        /// </summary>
        private void SetRegionInfo()
        {
            // RegionNum is the row count, including rows that have no points.
            NetDataFencePoints netDataFencePoints = new NetDataFencePoints();
            netDataFencePoints.RegionNum = RegionList.Count;
            netDataFencePoints.Regions = new List<NetDataRegions>();

            if (RegionList != null && RegionList.Count > 0)
            {
                //存图处理区域内容，只需要坐标信息
                for (int i = 0; i < RegionList.Count; i++)
                {
                    NetDataRegions netDataRegions = new NetDataRegions();

                    // Ids are renumbered from list position rather than taken from each item's
                    // regionId; for example, rows with ids "1" and "3" are saved as "1" and "2".
                    netDataRegions.RegionId = (i + 1).ToString();

                    // A row with no corners is still sent, with RegionPoints left null.
                    if (RegionList[i].pointsCollection != null && RegionList[i].pointsCollection.Count > 0)
                    {
                        // Corners are reordered through ConvertPoint before saving, so the stored
                        // order may differ from the click order.
                        netDataRegions.RegionPoints = new List<NetDataRegionPoints>();
                        //需要顺时针保存锚点
                        foreach (var item in ConvertPoint(RegionList[i].pointsCollection))
                        {
                            NetDataRegionPoints netPoint = new NetDataRegionPoints();
                            // Pixels become fractions of the grid size, formatted with three
                            // decimals; for example, 200 on an 800-wide grid gives "0.250", the
                            // reverse of the scaling done on load.
                            netPoint.x = (Math.Round(item.X / this.m_GridImg.ActualWidth, 3)).ToString("0.000");
                            netPoint.y = (Math.Round(item.Y / this.m_GridImg.ActualHeight, 3)).ToString("0.000");

                            netDataRegions.RegionPoints.Add(netPoint);
                        }
                    }
                    netDataFencePoints.Regions.Add(netDataRegions);
                }
            }

            // As with the get request, the listener is registered before the post so that the
            // reply is not missed.
            EventMgr.AddListener(S_SetRegion._ID, CallBackSetRegion);

            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam.Add("deviceCode", m_DeviceCode);
            // The whole fence structure travels as one JSON string in the "fencePoints" form
            // field.
            dicParam.Add("fencePoints", JsonHelper.JsonSerializerByObj(netDataFencePoints));

            HttpMgr.SendPost(S_SetRegion._ID, S_SetRegion._URL, dicParam);
        }
        /// <summary>
        /// 设置区域坐标回调函数
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackSetRegion(object pArg)
        {
            // The window is closed as soon as any reply arrives, including null or failed ones;
            // failure messages are shown after the close is queued.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("关闭区域配置窗口", () =>
            {
                this.m_RegionSettingWindow.Close();
            });


            // A null reply leaves the listener registered.
            if (pArg == null)
            {
                return;
            }

            EventMgr.RemoveListener(S_SetRegion._ID, CallBackSetRegion);

            S_SetRegion sSetRegion = pArg as S_SetRegion;

            if (sSetRegion.code != 0)
            {
                NetDataCommon.ShowNetMsg(sSetRegion);
            }
        }
        #endregion

        #region 控件事件与方法
        /// <summary>
        /// 图片背景点击获取坐标设置多边形顶点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Imgbg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks are ignored unless the current region is in drawing mode, that is, while its
            // edit/delete buttons are hidden.
            if (m_CurrentRegion == null || (m_CurrentRegion != null && m_CurrentRegion.IsShowEditDelToolBtn))
            {
                return;
            }
            // The region must still be in the list; a region already removed takes no more
            // corners.
            if (RegionList.FirstOrDefault(p => p.regionId == m_CurrentRegion.regionId) == null)
            {
                return;
            }
            // A region takes at most ten corners; the eleventh click only shows a message.
            if (m_CurrentRegion.pointsCollection != null && m_CurrentRegion.pointsCollection.Count >= 10)
            {
                MessageBox_Ext.Show("单区域最多绘制10个锚点。");
                return;
            }
            //获取所在容器与点击位置大小比例
            Image img = sender as Image;
            // The grid is taken again from the image's parent on every click, so later scaling
            // uses the container actually clicked.
            this.m_GridImg = img.Parent as Grid;
            // The position is taken relative to the image, the same space in which points are
            // stored and the canvases draw.
            Point p = e.GetPosition(img);

            m_CurrentRegion.pointsCollection.Add(p);
            Console.WriteLine(string.Format("{0},{1}", p.X, p.Y));
            //在画布内的固定位置画点
            DrawEllipse(m_CurrentRegion.regionId, p, m_CurrentRegion.canvasPhoto);
            // The dot marks the raw click point, while the outline is redrawn from a reordered
            // copy, leaving pointsCollection in click order.
            DrawPolygon(m_CurrentRegion, true);
        }

        /// <summary>
        /// 绘制多边形
        /// </summary>
        /// <param name="regionalSettingItem"></param>
        /// <param name="IsAddPoint"></param>
        private void DrawPolygon(RegionalSettingItem regionalSettingItem, bool IsAddPoint)
        {
            // Any exception while drawing is swallowed, so a failed redraw leaves the previous
            // state on screen.
            try
            {
                var pointsTemp = regionalSettingItem.pointsCollection;
                var canvasTemp = regionalSettingItem.canvasPhoto;

                // When adding points, the outline uses ConvertPoint's new collection; otherwise it
                // uses pointsCollection itself, so later changes to that collection reach the
                // drawn outline.
                var t_Points = IsAddPoint ? ConvertPoint(pointsTemp) : pointsTemp;

                // The canvas is detached before being re-added, because a WPF panel throws when an
                // element that is already its child is added again.
                if (regionalSettingItem.canvasPhoto != null && this.m_GridImg.Children.Contains(regionalSettingItem.canvasPhoto))
                {
                    this.m_GridImg.Children.Remove(regionalSettingItem.canvasPhoto);
                }
                // DrawPolygonLine changes the canvas it is given and returns that same canvas.
                regionalSettingItem.canvasPhoto = DrawPolygonLine(regionalSettingItem.regionId, t_Points, canvasTemp);

                this.m_GridImg.Children.Add(regionalSettingItem.canvasPhoto);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 绘制填充区域的多边形
        /// </summary>
        /// <param name="regionId"></param>
        /// <param name="pointsTemp"></param>
        /// <param name="canvasTemp"></param>
        /// <returns></returns>
        private Canvas DrawPolygonPhoto(string regionId, PointCollection pointsTemp, Canvas canvasTemp)
        {
            // Builds a filled Polygon at half opacity, coloured by region id, and puts it in place
            // of any existing Polygon on the canvas.
            Polygon polygon = new Polygon();
            polygon.StrokeThickness = 2;//线段大小
            polygon.Opacity = 0.5; //线段透明度
            switch (regionId)
            {
                case "1":
                    polygon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1CFA01"));
                    break;
                case "2":
                    polygon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAA001"));
                    break;
                case "3":
                    polygon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01E0FA"));
                    break;
            }
            polygon.Points = pointsTemp;
            //清除上次的Path对象
            List<UIElement> lines = new List<UIElement>();
            foreach (UIElement item in canvasTemp.Children)
            {
                // Matching is by runtime type name, so only Polygon children are removed; dots and
                // polylines stay.
                if (item.GetType().Name == "Polygon")
                {
                    lines.Add(item);
                }
            }
            if (lines.Count > 0)
            {
                foreach (UIElement item in lines)
                {
                    canvasTemp.Children.Remove(item);
                }
            }

            if (!canvasTemp.Children.Contains(polygon))
            {
                canvasTemp.Children.Add(polygon);
            }

            return canvasTemp;
        }
        /// <summary>
        /// 绘制单边
        /// </summary>
        /// <param name="regionId"></param>
        /// <param name="pointsTemp"></param>
        /// <param name="canvasTemp"></param>
        /// <returns></returns>
        private Canvas DrawLine(string regionId, PointCollection pointsTemp, Canvas canvasTemp)
        {

            // Adds one Line per point from point i to point i+1. The last point joins back to the
            // first only when there are more than two points; for example, three points give 0-1,
            // 1-2 and 2-0, while two points give 0-1 plus a zero-length line at point 1.
            for (int i = 0; i < pointsTemp.Count; i++)
            {
                Line line = new Line();
                line.StrokeThickness = 2;//线段大小
                switch (regionId)
                {
                    case "1":
                        line.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1CFA01"));
                        line.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1CFA01"));
                        break;
                    case "2":
                        line.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAA001"));
                        line.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAA001"));
                        break;
                    case "3":
                        line.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01E0FA"));
                        line.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01E0FA"));
                        break;
                }
                //点击鼠标在图片上获取坐标 
                line.X1 = pointsTemp[i].X;
                line.Y1 = pointsTemp[i].Y;

                if (i + 1 < pointsTemp.Count)
                {
                    line.X2 = pointsTemp[i + 1].X;
                    line.Y2 = pointsTemp[i + 1].Y;
                }
                else
                {
                    if (pointsTemp.Count > 2)
                    {
                        line.X2 = pointsTemp[0].X;
                        line.Y2 = pointsTemp[0].Y;
                    }
                    else
                    {
                        line.X2 = pointsTemp[i].X;
                        line.Y2 = pointsTemp[i].Y;
                    }

                }
                if (!canvasTemp.Children.Contains(line))
                {
                    canvasTemp.Children.Add(line);
                }


            }
            return canvasTemp;
        }
        /// <summary>
        /// 绘制图形轮廓
        /// </summary>
        /// <param name="regionId"></param>
        /// <param name="pointsTemp"></param>
        /// <param name="canvasTemp"></param>
        /// <returns></returns>
        private Canvas DrawPolygonLine(string regionId, PointCollection pointsTemp, Canvas canvasTemp)
        {

            // A Polyline's stroke does not draw the edge from the last point back to the first,
            // but its Fill still covers the enclosed area at half opacity.
            Polyline linePolygon = new Polyline();
            linePolygon.StrokeThickness = 2;//线段大小
            linePolygon.Opacity = 0.5; //线段透明度
            switch (regionId)
            {
                case "1":
                    linePolygon.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1CFA01"));
                    linePolygon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1CFA01"));
                    break;
                case "2":
                    linePolygon.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAA001"));
                    linePolygon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAA001"));
                    break;
                case "3":
                    linePolygon.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01E0FA"));
                    linePolygon.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01E0FA"));
                    break;
            }

            linePolygon.Points = pointsTemp;
            //清除上次的Path对象
            List<UIElement> lines = new List<UIElement>();
            // Every earlier Polyline is removed, so each redraw leaves exactly one outline, while
            // the corner dots stay.
            foreach (UIElement item in canvasTemp.Children)
            {
                if (item.GetType().Name == "Polyline")
                {
                    lines.Add(item);
                }
            }
            if (lines.Count > 0)
            {
                foreach (UIElement item in lines)
                {
                    canvasTemp.Children.Remove(item);
                }
            }

            if (!canvasTemp.Children.Contains(linePolygon))
            {
                canvasTemp.Children.Add(linePolygon);
            }
            return canvasTemp;
        }
        /// <summary>
        /// 绘制锚点
        /// </summary>
        /// <param name="regionId"></param>
        /// <param name="item"></param>
        /// <param name="canvasTemp"></param>
        private void DrawEllipse(string regionId, Point item, Canvas canvasTemp)
        {
            // An 8 by 8 dot coloured by region id.
            Ellipse ellipse = new Ellipse();

            ellipse.Width = 8;
            ellipse.Height = 8;
            switch (regionId)
            {
                case "1":
                    ellipse.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1CFA01"));
                    break;
                case "2":
                    ellipse.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FAA001"));
                    break;
                case "3":
                    ellipse.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#01E0FA"));
                    break;
            }

            // Offsetting by half the size, 4, centres the dot on the click point; the position is
            // set through Margin rather than the Canvas.Left and Canvas.Top properties.
            ellipse.Margin = new Thickness(item.X - 4, item.Y - 4, 0, 0);

            ellipse.HorizontalAlignment = HorizontalAlignment.Left;
            ellipse.VerticalAlignment = VerticalAlignment.Top;
            if (!canvasTemp.Children.Contains(ellipse))
            {
                canvasTemp.Children.Add(ellipse);
            }
        }
        /// <summary>
        /// 点集合转换为顺时针排序的点集合  
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        private PointCollection ConvertPoint(PointCollection points)
        {
            try
            {
                // Copies the coordinates, rounded to three places, into an n by 2 array for
                // ClosedPolygon.closed_polygon_construct, which fills point_out with the new
                // order.
                int point_num = points.Count;
                double[,] point_in = new double[point_num, 2];
                for (int i = 0; i < point_num; ++i)
                {
                    point_in[i, 0] = Math.Round(points[i].X, 3);
                    point_in[i, 1] = Math.Round(points[i].Y, 3);
                }

                double[,] point_out = new double[point_num, 2];
                ClosedPolygon.closed_polygon_construct(point_in, ref point_out, point_num);

                PointCollection pointsResult = new PointCollection();
                // Empty input gives an empty collection. Only point_num rows are read back, so the
                // point count never changes.
                if (point_out != null && point_num > 0)
                {
                    for (int i = 0; i < point_num; i++)
                    {
                        Point point = new Point();
                        point.X = point_out[i, 0];
                        point.Y = point_out[i, 1];
                        pointsResult.Add(point);
                    }
                }
                return pointsResult;
            }
            catch (Exception ex)
            {
                // On any exception the caller gets the input collection itself, in its original
                // order.
                LogHelper.WriteLog("转换坐标点发生异常！" + ex.ToString());
                return points;
            }
        }
        #endregion

    }
}
