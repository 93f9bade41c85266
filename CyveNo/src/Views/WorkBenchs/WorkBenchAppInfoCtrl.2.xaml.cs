/*
 * Builds and serves the workbench app menu, which lists fixed built-in items, AI abilities and
 * industry apps. The constructor fills NormalAppModelList and binds it to lstMenu, registers
 * EventMgr listeners, and then sends requests whose replies come back as events. InitAILoad and
 * InitAppLoad append their lists to the list already bound to lstMenu, so that one list object
 * grows as each load arrives, while lstAiMenu and lstProMenu get their own lists. A click on a
 * menu item raises NotifyBackToMenu with a name. CallBackNotifyBackToMenu turns that name into a
 * main-window tab switch or a CheckBindChildControl call, which opens a modal WorkBenchAppWindow
 * that holds the matching control.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AI;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.SaveData;
using CyveNo.ViewForEyes.WebAICenter;
using CyveNo.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CyveNo.Views.CarSearch;
using CyveNo.Views.CloudRadio;
using CyveNo.Views.CloudRadio.VM;
using CyveNo.Views.EpitomeTime;
using CyveNo.Views.FaceCaptureViews;
using CyveNo.Views.Patrol;
using CyveNo.VM;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchAppInfoCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchAppInfoCtrl : UserControl
    {
        /// <summary>
        /// AI模块集合
        /// </summary>
        List<ApplicationDetailModel> AIModelList = new List<ApplicationDetailModel>();
        /// <summary>
        /// Built-in entries such as live video, playback and map. This list object is what lstMenu
        /// is bound to first, so the AI and industry loads later AddRange into it and it ends up
        /// holding all three kinds of item.
        /// </summary>
        List<ApplicationDetailModel> NormalAppModelList = new List<ApplicationDetailModel>();
        /// <summary>
        /// Industry apps rebuilt from SaveMenuListData.m_AppListDict by InitAppLoad.
        /// CheckBindChildControl searches it by display name when a name matches no AI item.
        /// </summary>
        List<ApplicationDetailModel> ProAppModelList = new List<ApplicationDetailModel>();
        /// <summary>
        /// Fallback icons indexed by the numeric AI appType, with 0 to 11 used as array positions.
        /// Index 0 is the generic icon that InitAILoad uses when the type is out of range or fails
        /// to parse. For example, appType "5" picks the sixth entry.
        /// </summary>
        private ImageSource[] aiImageSources = new ImageSource[]{
            new BitmapImage(new Uri("pack://application:,,,/Images/StarryGreyStyle/CommonView/icon_main_title.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_Invasion.png", UriKind.RelativeOrAbsolute)),    //入侵检测
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_FlowStatistics.png", UriKind.RelativeOrAbsolute)), //人流统计
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_cookhats.png", UriKind.RelativeOrAbsolute)),      //厨师帽
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_smokewarning.png", UriKind.RelativeOrAbsolute)),   //吸烟检测
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_Mask.png", UriKind.RelativeOrAbsolute)),           //口罩检测
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_playphone.png", UriKind.RelativeOrAbsolute)),      //玩手机检测
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_firewarning.png", UriKind.RelativeOrAbsolute)),    //火情检测
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_videoCollection.png", UriKind.RelativeOrAbsolute)), //时光缩影
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iOCN_Face.png", UriKind.RelativeOrAbsolute)),           //人脸检测
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_Carnumber.png", UriKind.RelativeOrAbsolute)),      //车牌检测
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_unusualInspect.png", UriKind.RelativeOrAbsolute)) //异常巡检
        };                                                  // 配置图标库

        /// <summary>
        /// The order of steps matters: the normal list is bound first, then the listeners are
        /// registered, and only then are the device-count and AI-list requests sent, so the
        /// handlers are in place before any reply.
        /// </summary>
        public WorkBenchAppInfoCtrl()
        {
            InitializeComponent();
            // Binding lstMenu here gives it a non-null ItemsSource, so the later AI and app loads
            // take their append branch instead of replacing the list.
            InitNormalLoad();
            EventMgr.AddListener(EventId.NotifyBackToAppMenu, CallBackNotifyBackToAppMenu);
            EventMgr.AddListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            EventMgr.AddListener(EventId.NotifyInitLoadMenuList, InitAILoad);
            EventMgr.AddListener(EventId.NotifyInitLoadAppList, InitAppLoad);
            // The handler for the device-count reply is registered just before the POST that
            // produces it.
            EventMgr.AddListener(S_GetDeviceUserCount._ID, CallBackGetDeviceUserCount);
            //获取设备账号数量
            HttpMgr.SendPost(S_GetDeviceUserCount._ID, S_GetDeviceUserCount._URL);

            // For roleType 4 no AI list is requested here, and the AI and industry tabs are
            // collapsed. The all-apps list then holds only the built-in items unless the load
            // events are raised from elsewhere.
            if (LoginUserModel.roleType != 4) //非巡逻员
            {
                SaveMenuListData.GetInstance().getAIList();
            }

            else
            {
                this.tabAiMenu.Visibility = Visibility.Collapsed;
                this.tabProMenu.Visibility = Visibility.Collapsed;              
            }
        }

        /// <summary>
        /// 初始化常规菜单
        /// </summary>
        void InitNormalLoad()
        {
            // Clearing first keeps a second call from adding the fixed items twice.
            NormalAppModelList.Clear();
            // The fixed items carry sortNum values from -100 upward in the order they are added.
            // Nothing in this method sorts the list, so the display order is the insertion order.
            var item_live = new ApplicationDetailModel
            {
                appId = "pc_live",
                appName = "实时视频",
                appType = "实时视频",
                appDesc = "实时视频",
                sortNum = -100,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_live_work.png", UriKind.RelativeOrAbsolute))
            };
            NormalAppModelList.Add(item_live);

            var item_cloud = new ApplicationDetailModel
            {
                appId = "pc_cloud",
                appName = "云回看",
                appType = "云回看",
                appDesc = "云回看",
                sortNum = -99,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_cloud_work.png", UriKind.RelativeOrAbsolute))
            };
            NormalAppModelList.Add(item_cloud);

            var item_map = new ApplicationDetailModel
            {
                appId = "pc_map",
                appName = "电子地图",
                appType = "电子地图",
                appDesc = "电子地图",
                sortNum = -98,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_map_work.png", UriKind.RelativeOrAbsolute))
            };
            NormalAppModelList.Add(item_map);

            var item_msg = new ApplicationDetailModel
            {
                appId = "pc_msg",
                appName = "消息中心",
                appType = "消息中心",
                appDesc = "消息中心",
                sortNum = -97,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_msg_work.png", UriKind.RelativeOrAbsolute))
            };
            NormalAppModelList.Add(item_msg);

            // The management-centre entry is added only for roleType 2 or 4.
            if (LoginUserModel.roleType == 2 || LoginUserModel.roleType == 4)
            {
                var item_manager = new ApplicationDetailModel
                {
                    appId = "pc_manager",
                    appName = "管理中心",
                    appType = "管理中心",
                    appDesc = "管理中心",
                    sortNum = -96,
                    Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_manager_work.png", UriKind.RelativeOrAbsolute))
                };
                NormalAppModelList.Add(item_manager);
            }

            var item_hy = new ApplicationDetailModel
            {
                appId = "pc_VirtualExperience",
                appName = "虚拟体验",
                appType = "虚拟体验",
                appDesc = "虚拟体验",
                sortNum = -95,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_VirtualExperience.png", UriKind.RelativeOrAbsolute))
            };
            NormalAppModelList.Add(item_hy);

            // The entry with appId pc_radio exists only for roleType 2. Adding it also resets
            // LoginUserModel.isCloudRadio to 0.
            if (LoginUserModel.roleType == 2)
            {
                var item_radio = new ApplicationDetailModel
                {
                    appId = "pc_radio",
                    appName = "天翼云播",
                    appType = "天翼云播",
                    appDesc = "天翼云播",
                    sortNum = -94,
                    Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_Radio_work.png", UriKind.RelativeOrAbsolute))
                };
                LoginUserModel.isCloudRadio = 0; //云播功能权限
                NormalAppModelList.Add(item_radio);
            }

            // This binds the list object itself, which InitAILoad and InitAppLoad later cast back
            // from ItemsSource and extend in place.
            this.lstMenu.ItemsSource = this.NormalAppModelList;

        }

        /// <summary>
        /// Maps a control key or a display name to a modal WorkBenchAppWindow of width 1230 and
        /// returns once that window is closed, because ShowDialog blocks. Fixed keys come first.
        /// Any other name is looked up in AIModelList and then in ProAppModelList, and a name found
        /// in neither is only logged as a warning.
        /// </summary>
        private void CheckBindChildControl(string ctName)
        {
            switch (ctName)
            {
                // The face and plate capture keys are named by no case in
                // CallBackNotifyBackToMenu. They arrive here only when an event payload is exactly
                // this key, passed on by its default case.
                case "faceCaptureCtrl":
                    var faceCaptureCtrl = new CyveNo.Views.FaceCaptureViews.FaceCaptureCtrl();
                    faceCaptureCtrl.Name = "faceCaptureCtrl";
                    var faceCaptureWindow = new WorkBenchAppWindow("人脸抓拍", 1230);
                    faceCaptureWindow.contentControl.Children.Add(faceCaptureCtrl);
                    faceCaptureWindow.ShowDialog();
                    break;
                case "carSearchCtrl":
                    var carSearchCtrl = new CyveNo.Views.CarSearch.CarSearchAICtrl();
                    carSearchCtrl.Name = "carSearchAICtrl";
                    var carSearchWindow = new WorkBenchAppWindow("车牌抓拍", 1230);
                    carSearchWindow.contentControl.Children.Add(carSearchCtrl);
                    carSearchWindow.ShowDialog();
                    break;
                case "patrolCtrl":
                    var patrolCtrl = new CyveNo.Views.Patrol.PatrolCtrl();
                    patrolCtrl.Name = "patrolCtrl";
                    var patrolWindow = new WorkBenchAppWindow("画面异常巡检", 1230);
                    patrolWindow.contentControl.Children.Add(patrolCtrl);
                    patrolWindow.ShowDialog();
                    break;
                case "epitomeTimeCtrl":
                    var epitometimeCtrl = new EpitomeTimeCtrl();
                    epitometimeCtrl.Name = "epitomeTimeCtrl";
                    var epitometimeWindow = new WorkBenchAppWindow("时光缩影", 1230);
                    epitometimeWindow.contentControl.Children.Add(epitometimeCtrl);
                    epitometimeWindow.ShowDialog();
                    break;
                case "cloudRadioPage":
                    // A second role check: users who are not roleType 2 get no window and no
                    // message.
                    if (LoginUserModel.roleType != 2)
                        return;
                    var cloudRadioPage = new CyveNo.Views.CloudRadio.CloudRadioPage();
                    cloudRadioPage.Name = "cloudRadioPage";
                    var cloudRadioWindow = new WorkBenchAppWindow("天翼云播", 1230);
                    cloudRadioWindow.contentControl.Children.Add(cloudRadioPage);
                    cloudRadioWindow.ShowDialog();
                    break;
                case "managerCenterCtrl":
                    // The management-centre control is created with an empty string argument and
                    // is given no Name, unlike the controls above.
                    ManagementCenterWeb managementCenterCtrl = new ManagementCenterWeb("");
                    var managerCenterWindow = new WorkBenchAppWindow("管理中心", 1230);
                    managerCenterWindow.contentControl.Children.Add(managementCenterCtrl);
                    managerCenterWindow.ShowDialog();
                    break;
                case "VirtualExperienceCtrl":
                    // The page address is built from NetDataBase._BaseURLs plus a fixed path, so
                    // it follows whatever base address is configured.
                    WorkBenchNormalWeb wbVirtualExperienceControl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtuals");
                    var virtualExperienceCtrlWindow = new WorkBenchAppWindow("虚拟体验", 1230);
                    virtualExperienceCtrlWindow.contentControl.Children.Add(wbVirtualExperienceControl);
                    virtualExperienceCtrlWindow.ShowDialog();
                    break;
                default:
                    // The lookup is by display name, so if two AI entries share a name the first
                    // in sorted order wins. An AI hit needs both appType and appId, because
                    // MoreAppWeb is built from them.
                    ApplicationDetailModel aiMenu = AIModelList.Find(t => t.appName == ctName);
                    if (aiMenu != null && aiMenu.appType != null && aiMenu.appId != null)
                    {
                        var wb = new MoreAppWeb(aiMenu.appType, aiMenu.appId);
                        wb.Name = aiMenu.appName;
                        var window = new WorkBenchAppWindow(aiMenu.appName, 1230);
                        window.contentControl.Children.Add(wb);
                        window.ShowDialog();
                    }
                    else
                    {
                        // Industry apps are not embedded here. GrantMenuWindow receives the whole
                        // model and needs a non-blank appId.
                        ApplicationDetailModel appMenu = ProAppModelList.Find(t => t.appName == ctName);

                        if (appMenu != null && !string.IsNullOrWhiteSpace(appMenu.appId))
                        {
                            GrantMenuWindow grantMenuWindow = new GrantMenuWindow(appMenu);
                            grantMenuWindow.ShowDialog();
                        }
                        else
                        {
                            LogHelper.WriteLog("绑定" + ctName + "控件失败", LogType.WARN);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Handles NotifyBackToMenu, which menu clicks and the cloud-radio button raise with a
        /// display name. A null payload is ignored, and the rest of the work is handed to
        /// AsyncExecuteUIHelper under a descriptive label.
        /// </summary>
        private void CallBackNotifyBackToMenu(object obj)
        {
            if (obj == null)
                return;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("区分对应的应用操作", () =>
            {
                // This assumes the main window is a RalleRel. Only the DataContext lookup is
                // null-guarded, so commonBase can still be null here.
                var commonBase = (((RalleRel)Application.Current.MainWindow).DataContext as MainWindowVM)?.CommonBase;

                // The four main features switch the main window's tab. For example, "云回看" sets
                // SelectedTab to 2. The named tools become CheckBindChildControl keys, the
                // main-menu name does nothing, and any other name is passed through unchanged for
                // the AI and industry lookup.
                switch (obj.ToString())
                {
                    case "实时视频":
                        commonBase.SelectedTab = 1;
                        break;
                    case "云回看":
                        commonBase.SelectedTab = 2;
                        break;
                    case "电子地图":
                        commonBase.SelectedTab = 3;
                        break;
                    case "消息中心":
                        commonBase.SelectedTab = 4;
                        break;
                    case "管理中心":
                        CheckBindChildControl("managerCenterCtrl");
                        break;
                    case "虚拟体验":
                        CheckBindChildControl("VirtualExperienceCtrl");
                        break;
                    case "画面异常巡检":
                        CheckBindChildControl("patrolCtrl");
                        break;
                    case "时光缩影":
                        CheckBindChildControl("epitomeTimeCtrl");
                        break;
                    case "天翼云播":
                        // The protocol dialog appears whenever authorized is not 0. A dialog
                        // result of false or null sets authorized to -1 and returns before the
                        // page opens. Since -1 is still not 0, the next click shows the dialog
                        // again.
                        if (LoginUserModel.authorized != 0)
                        {
                            GrantPrococolWebWindow grantPro = new GrantPrococolWebWindow();
                            if (grantPro.ShowDialog() == true ? false : true)
                            {
                                LoginUserModel.authorized = -1;
                                return;
                            }
                        }
                        CheckBindChildControl("cloudRadioPage");
                        break;
                    case "主菜单":
                        break;
                    default:
                        CheckBindChildControl(obj.ToString());
                        break;
                }
            });
        }

        /// <summary>
        /// Handles NotifyBackToAppMenu by opening a window titled with the payload text. The
        /// AppCenterWeb control gets the original payload object as its Tag, not its string form.
        /// </summary>
        private void CallBackNotifyBackToAppMenu(object obj)
        {
            if (obj == null)
                return;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("端内打开行业应用", () =>
            {
                WorkBenchAppWindow workBenchAppWindow = new WorkBenchAppWindow(obj.ToString(), 1230);
                AppCenterWeb wbAppControll = new AppCenterWeb() { Tag = obj };
                workBenchAppWindow.contentControl.Children.Add(wbAppControll);
                workBenchAppWindow.ShowDialog();
            });
        }

        /// <summary>
        /// Rebuilds the AI entries from SaveMenuListData.m_AIListDict and hands the work to
        /// AsyncExecuteUIHelper's BeginInvoke helper at Background priority. It swaps the earlier
        /// AI items in the shared lstMenu list for the new ones, binds lstAiMenu, and then requests
        /// the industry list for roleType 2.
        /// </summary>
        public void InitAILoad(object pArg)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展示AI能力列表", () =>
            {
                (lstMenu.ItemsSource as List<ApplicationDetailModel>)?.RemoveAll(p => AIModelList.Contains(p));
                // The RemoveAll above has to run before this Clear, because it matches against the
                // old AIModelList contents. Without that order, earlier AI items would stay in
                // lstMenu and appear twice.
                AIModelList.Clear();
                if (SaveMenuListData.m_AIListDict != null && SaveMenuListData.m_AIListDict.Count > 0)
                {
                    foreach (var entity in SaveMenuListData.m_AIListDict.Values)
                    {
                        var item = new ApplicationDetailModel
                        {
                            appId = entity.aiId,
                            appName = entity.aiName,
                            appType = entity.aitype,
                            appDesc = entity.aiDesc,
                            sortNum = entity.sortNum,
                            Icon = SaveMenuListData.ConvertToAIImageSource(entity.aiIcon)
                        };
                        // The fallback applies only when the converted icon is null and appType is
                        // set. A failed parse leaves index at 0, which gives the generic icon. For
                        // example, "7" selects entry 7, and "12" fails the 12 > 12 test and gets
                        // entry 0.
                        if(item.Icon == null && item.appType != null)
                        {
                            int index;
                            int.TryParse(item.appType, out index);
                            if(aiImageSources.Count() > index )
                            {
                                item.Icon = aiImageSources[index];
                            }else
                            {
                                item.Icon = aiImageSources[0];
                            }
                        }
                        AIModelList.Add(item);
                        LogHelper.WriteLog("添加AI能力模块:" + item.appName, LogType.INFO);
                    }
                    // OrderBy returns a new list, so AIModelList now refers to a different object.
                    // It is that sorted object that gets appended and bound to lstAiMenu below.
                    AIModelList = AIModelList.OrderBy(item => item.sortNum).ToList();
                    if (lstMenu.ItemsSource != null)
                    {
                        // The list already bound to lstMenu is NormalAppModelList itself, or the
                        // AI list, so appending here grows that same list in place. The items of
                        // an earlier call were removed from it first.
                        List<ApplicationDetailModel> detailModels = lstMenu.ItemsSource as List<ApplicationDetailModel>;
                        detailModels.AddRange(AIModelList);
                        // List<T> raises no change notifications, so setting ItemsSource back to
                        // the same reference would not redraw. Clearing it to null first forces
                        // the ListBox to regenerate its items.
                        lstMenu.ItemsSource = null;
                        lstMenu.ItemsSource = detailModels;
                    }
                    else
                    {
                        // Reached only if lstMenu has no source yet. In that case the sorted AI
                        // list itself becomes the bound list that later loads append to.
                        lstMenu.ItemsSource = AIModelList;
                    }
                    lstAiMenu.ItemsSource = AIModelList;
                    //判断企业用户才去加载专业服务
                    if (LoginUserModel.roleType == 2)
                    {
                        // Only roleType 2 asks SaveMenuListData for the industry list. For other
                        // roles the industry tab is hidden.
                        SaveMenuListData.GetInstance().getAppList();
                    }
                    else
                    {
                        this.tabProMenu.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // With an empty or missing AI dictionary nothing is rebound, but the
                    // industry-app list is still requested for roleType 2.
                    LogHelper.WriteLog("SaveMenuListData.m_AIListDict出错", LogType.WARN);
                    if (LoginUserModel.roleType == 2)
                    {
                        SaveMenuListData.GetInstance().getAppList();
                    }
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Rebuilds ProAppModelList from SaveMenuListData.m_AppListDict and appends it to the list
        /// bound to lstMenu. It skips the entry named "管理中心" because the built-in list has its own
        /// item with that name. Unlike InitAILoad, it does not remove earlier industry items from
        /// lstMenu before appending.
        /// </summary>
        public void InitAppLoad(object pArg)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("初始化加载行业应用",() =>
            {
                ProAppModelList.Clear();
                if (SaveMenuListData.m_AppListDict.Count > 0)
                {
                    foreach (var entity in SaveMenuListData.m_AppListDict.Values)
                    {
                        if (entity.menuName!="管理中心")
                        {
                            var item = new ApplicationDetailModel
                            {
                                appId = entity.id,
                                appName = entity.menuName,
                                appType = entity.menuName,
                                thirdAppId = entity.thirdAppId,
                                Icon = SaveMenuListData.ConvertToImageSource(entity.iconUrl)
                            };

                            // When client info exists, its first element supplies the entry URL,
                            // access method, open type, scheme and install details. Otherwise only
                            // appEnterUrl and openType come from the entity, and the other fields
                            // keep their defaults.
                            if (entity.clientInfoList != null && entity.clientInfoList.Count > 0)
                            {
                                item.appEnterUrl = entity.clientInfoList.FirstOrDefault().appEnterUrl;
                                item.accessMethod = entity.clientInfoList.FirstOrDefault().accessMethod; //访问方式（0：免登录  1：token登录 2：账号密码登录）
                                item.openType = entity.clientInfoList.FirstOrDefault().openType;//打开方式（0.浏览器 1.app嵌套 2.端内嵌套 3.反向代理）
                                item.urlSchema = entity.clientInfoList.FirstOrDefault().urlSchema;
                                item.installUrl = entity.clientInfoList.FirstOrDefault().installUrl;
                                item.installationPath = entity.clientInfoList.FirstOrDefault().installationPath;
                                item.installregeditPath = entity.clientInfoList.FirstOrDefault().installregeditPath;
                            }
                            else
                            {
                                item.appEnterUrl = entity.appEnterUrl;
                                item.openType = entity.openType;
                            }
                            ProAppModelList.Add(item);
                        }

                    }
                }
                if (lstMenu.ItemsSource != null)
                {
                    // This uses the same in-place append and null-then-rebind refresh as the AI
                    // load.
                    List<ApplicationDetailModel> detailModels = lstMenu.ItemsSource as List<ApplicationDetailModel>;
                    detailModels.AddRange(ProAppModelList);
                    lstMenu.ItemsSource = null;
                    lstMenu.ItemsSource = detailModels;
                }
                else
                {
                    lstMenu.ItemsSource = ProAppModelList;
                }
                // lstProMenu shows the same object that CheckBindChildControl searches, so the tab
                // and the click lookup always agree.
                lstProMenu.ItemsSource = ProAppModelList;
            });
        }

        /// <summary>
        /// 设备账号数量 回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetDeviceUserCount(object pArg)
        {
            // Stores the device-account counts from the reply in static CloudRadioVM fields, but
            // only when code is 0 and data is present. Any other reply leaves the earlier counts
            // unchanged.
            if (pArg == null)
                return;
            var obj = pArg as S_GetDeviceUserCount;
            if (obj.code == 0 && obj.data != null)
            {
                CloudRadioVM.radioDeviceCount = obj.data.radioDeviceCount;
                CloudRadioVM.radioUseDeviceCount = obj.data.radioUseDeviceCount;
            }
        }

        /// <summary>
        /// Detaches only the NotifyBackToMenu handler and this handler itself. The other listeners
        /// registered in the constructor stay attached.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        /// <summary>
        /// Logs the analytics event and then raises NotifyBackToMenu with the cloud-radio name.
        /// That leads to the authorization check in CallBackNotifyBackToMenu before the page opens.
        /// </summary>
        private void btnCloudRadio_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //云播埋点
            TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio", "");
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "天翼云播");
        }

        private void MenuBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked Border's DataContext is the item it displays. A non-model context shows
            // a message box, and a model with a blank appType is ignored without any message.
            var ctx = ((Border)sender).DataContext as ApplicationDetailModel;
            if (ctx != null)
            {
                if (string.IsNullOrWhiteSpace(ctx.appType))
                {
                    return;
                }

                // Time-lapse and picture-inspection items send fixed event names and log their own
                // analytics. All other items pass their display name and log through
                // SendTalleViaLog.
                switch (ctx.appType)
                {
                    // Types "8" and "11" send fixed names that CallBackNotifyBackToMenu maps to
                    // its own controls, rather than the appName that came from the server.
                    case "8"://时光缩影
                        TalleViaLogHelper.AddTalleViaLog(null, "152000", "", "pc_AIcenter_timeCompress", "");
                        EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "时光缩影");
                        break;
                    case "11"://画面异常巡检
                        TalleViaLogHelper.AddTalleViaLog(null, "151000", "", "pc_AIcenter_pictureAbnormalCheck", "");
                        EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "画面异常巡检");
                        break;

                    default:
                        // Every other item raises its display name first, and SendTalleViaLog then
                        // logs the event code chosen by its appType.
                        EventMgr.TriggerEvent(EventId.NotifyBackToMenu, ctx.appName);
                        SendTalleViaLog(ctx.appType);
                        break;
                }
            }else
            {
                MessageBox_Ext.Show("菜单内容为空，无法访问！");
            }
        }

        /// <summary>
        /// Maps an appType to a fixed analytics code. Numeric AI types and named industry apps each
        /// have their own case. An unlisted type is logged and reported under 158000 with the type
        /// appended. For example, "12" gives "pc_services_12". Types "8" and "11" never reach here,
        /// because the click handler logs them itself.
        /// </summary>
        private void SendTalleViaLog(string appType)
        {
            switch (appType)
            {
                case "1"://入侵检测
                    TalleViaLogHelper.AddTalleViaLog(null, "153000", "", "pc_AIcenter_regionIntrusion", "");
                    break;
                case "2"://人流统计
                    TalleViaLogHelper.AddTalleViaLog(null, "154000", "", "pc_AIcenter_flowStatistics", "");
                    break;
                case "3"://厨帽限制
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_Chumao", "");
                    break;
                case "4"://吸烟监测
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_Chouyan", "");
                    break;
                case "5"://口罩监测
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_Kouzhao", "");
                    break;
                case "6"://玩手机监测
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_WanShouji", "");
                    break;
                case "7"://火情监测
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_Huoqin", "");
                    break;
                case "9"://人脸AI
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_FaceAI", "");
                    break;
                case "10"://车牌AI
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_CarAI", "");
                    break;
                case "平安慧眼":
                    TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_pahy", "");
                    break;
                case "智慧商企":
                    TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_zhsq", "");
                    break;
                case "明厨亮灶":
                    TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_mclz", "");
                    break;
                case "天翼应急":
                    TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_tyyj", "");
                    break;
                case "视图库":
                    TalleViaLogHelper.AddTalleViaLog(null, "160000", "", "pc_applicationCenter_1400stk", "");
                    break;
                default:
                    LogHelper.WriteLog("当前appType为" + appType, LogType.INFO);
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_services_" + appType, "");
                    break;
            }
        }

        private void lstMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Re-raises the wheel input as a MouseWheel event that starts at lstMenu and bubbles
            // to its ancestors, so an enclosing scroll container can scroll. The original event is
            // not marked handled.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = sender;
            lstMenu.RaiseEvent(eventArg);
        }

        private void TabHeaderPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only tab indexes 0, 1 and 2 are logged, each with its own workbench code. Any other
            // index logs nothing.
            int curIndex = MyTabControl.SelectedIndex; //获取当前tab标签的index
            if(curIndex == 0)      //判断具体哪个tab标签选项
            {
                TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_workbench_allApp", "");
            }
            else if (1 == curIndex)      //判断具体哪个tab标签选项
            {
                TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_workbench_AIApp", "");
            }
            else if (2 == curIndex)      //判断具体哪个tab标签选项
            {
                TalleViaLogHelper.AddTalleViaLog(null, "140000", "", "newpc_workbench_professionalApp", "");
            }
           

        }
    }
}
