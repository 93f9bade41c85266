/*
 * Builds the workbench menu of a WPF client and turns clicks on its entries into views, tabs or
 * windows. The constructor fills the All list with fixed entries chosen by
 * LoginUserModel.roleType, subscribes to EventMgr events and, unless roleType is 4, asks
 * SaveMenuListData for the AI list. InitAILoad merges the AI entries into the All list and then
 * requests the industry apps, which InitAppLoad merges in the same way. A click raises
 * NotifyBackToMenu with a name; CallBackNotifyBackToMenu either switches a main-window tab or
 * calls CheckBindChildControl, which writes click logs and opens a window. The list object bound
 * to lstMenu is state shared by these handlers: each edits it in place and rebinds it so the
 * ListBox redraws. Industry apps that need an authorized address send an S_GetAppUrl request, and
 * its reply is handled in CallBackGetAppUrl.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RunData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Function;
using CyveNo.ViewForEyes.WebAICenter;
using CyveNo.ViewModels;
using CyveNo.Views.CloudRadio;
using CyveNo.Views.CloudRadio.VM;
using CyveNo.Event;
using CyveNo.SaveData;
using CyveNo.VM;
using CyveNo.Views.CarSearch;
using CyveNo.Views.EpitomeTime;
using CyveNo.Views.FaceCaptureViews;
using CyveNo.Views.Patrol;
using IModelDataHandle.ResponseModel.AI;
using IModelDataHandle.ResponseModel;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;

namespace CyveNo.Views.WorkBenchs
{
    /// <summary>
    /// WorkBenchAppInfoCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkBenchAppInfoCtrl : UserControl
    {
        #region 依赖注入
        /// <summary>
        /// 置顶窗体WINDOWAPI
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="cmdShow"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        /// <summary>
        /// 置顶窗体WINDOWAPI
        /// </summary>
        /// <param name="hWnd"></param>
        /// <returns></returns>
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// 鸿云平台 应用菜单
        /// </summary>
        public static ApplicationDetailModel YtstApplicationDetailModel { get; set; }

        /// <summary>
        /// 工作台AI能力模块列表
        /// </summary>
        List<ApplicationDetailModel> AIModelList = new List<ApplicationDetailModel>();

        /// <summary>
        /// 工作台行业应用普通功能列表
        /// </summary>
        List<ApplicationDetailModel> NormalAppModelList = new List<ApplicationDetailModel>();

        /// <summary>
        /// 工作台行业应用列表
        /// </summary>
        List<ApplicationDetailModel> ProAppModelList = new List<ApplicationDetailModel>();

        /// <summary>
        /// AI能力图标默认配置
        /// </summary>
        ImageSource[] aiImageSources =
        {
            new BitmapImage(new Uri(@"pack://application:,,,/Images/StarryGreyStyle/CommonView/icon_main_title.png", UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_Invasion.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_FlowStatistics.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_cookhats.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_smokewarning.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_Mask.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_playphone.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_firewarning.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_videoCollection.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iOCN_Face.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_Carnumber.png",UriKind.RelativeOrAbsolute))
            ,new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+"/AI/iCON_unusualInspect.png",UriKind.RelativeOrAbsolute)), };
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public WorkBenchAppInfoCtrl()
        {
            // InitializeComponent must come first, because InitNormalLoad assigns
            // lstMenu.ItemsSource and the named elements are null before it.
            InitializeComponent();
            //加载默认菜单
            InitNormalLoad();
            //注册事件
            EventMgr.AddListener(EventId.NotifyBackToAppMenu, CallBackNotifyBackToAppMenu);
            //接收子窗口通知返回主菜单通知
            EventMgr.AddListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);
            //监听主窗体关闭事件，用于注销监听
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
            //事件侦听 云平台 AI模块
            EventMgr.AddListener(EventId.NotifyInitLoadMenuList, InitAILoad);
            //事件侦听消息中心应用
            EventMgr.AddListener(EventId.NotifyInitLoadAppList, InitAppLoad);
            // The reply listener is registered before SendPost so that the response cannot arrive
            // before anyone is listening.
            EventMgr.AddListener(EventId.RedirectToManageWeb, RedirectToManageWeb);
            EventMgr.AddListener(S_GetDeviceUserCount._ID, CallBackGetDeviceUserCount);
            // The reply arrives in CallBackGetDeviceUserCount, which only copies two counts into
            // static fields of CloudRadioVM. Nothing else in this control reads them, so building
            // the workbench does not wait for this request.
            HttpMgr.SendPost(S_GetDeviceUserCount._ID, S_GetDeviceUserCount._URL, "");

            // For roleType 4, the AI list is never requested from here, and both extra tabs are
            // hidden. The All tab then holds only the fixed entries.
            if (LoginUserModel.roleType != 4)
            {
                // The industry list is requested only from inside InitAILoad, which runs on
                // NotifyInitLoadMenuList. When this call is skipped for roleType 4, the
                // constructor starts neither the AI load nor the industry load, and the All tab
                // keeps the fixed entries from InitNormalLoad.
                SaveMenuListData.GetInstance().getAIList();
            }
            else
            {
                //工作台智能AI管控
                this.tabAiMenu.Visibility = Visibility.Collapsed;
                //工作台行业应用管控
                this.tabProMenu.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 加载默认菜单
        /// </summary>
        private void InitNormalLoad()
        {
            // Clearing first lets the method run again without duplicating the fixed entries.
            NormalAppModelList.Clear();
            //实时视频
            var live = new ApplicationDetailModel()
            {
                appId = "pc_live",
                appName = "实时视频",
                appType = "实时视频",
                appDesc = "实时视频",
                sortNum = -100,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_live_work.png", UriKind.RelativeOrAbsolute))
            };

            // sortNum on these fixed entries orders nothing. NormalAppModelList is bound as built,
            // so the All tab shows them in the order of these Add calls; only AIModelList is
            // sorted by sortNum, in InitAILoad.
            NormalAppModelList.Add(live);
            //云回看
            var cloud = new ApplicationDetailModel()
            {
                appId = "pc_cloud",
                appName = "云回看",
                appType = "云回看",
                appDesc = "云回看",
                sortNum = -99,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_cloud_work.png", UriKind.RelativeOrAbsolute))
            };

            NormalAppModelList.Add(cloud);
            //电子地图
            var map = new ApplicationDetailModel()
            {
                appId = "pc_map",
                appName = "电子地图",
                appType = "电子地图",
                appDesc = "电子地图",
                sortNum = -98,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_map_work.png", UriKind.RelativeOrAbsolute))
            };

            NormalAppModelList.Add(map);
            //消息中心
            var msg = new ApplicationDetailModel()
            {
                appId = "pc_msg",
                appName = "消息中心",
                appType = "消息中心",
                appDesc = "消息中心",
                sortNum = -97,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_msg_work.png", UriKind.RelativeOrAbsolute))
            };

            NormalAppModelList.Add(msg);
            //物联设备
            if (LoginUserModel.roleType == 2)
            {
                // Only roleType 2 gets this entry. A click sends its appName through
                // NotifyBackToMenu, and CallBackNotifyBackToMenu maps that name to the IotCtrl
                // key, so the appId set here plays no part in choosing what opens.
                var iot = new ApplicationDetailModel()
                {
                    appId = "pc_iot",
                    appName = "物联设备",
                    appType = "物联设备",
                    appDesc = "物联设备",
                    sortNum = -90,
                    Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_iotdevices_work.png", UriKind.RelativeOrAbsolute))
                };

                NormalAppModelList.Add(iot);
            }
            //管理中心
            if (LoginUserModel.roleType == 2 || LoginUserModel.roleType == 4)
            {
                // Roles 2 and 4 get this entry. InitAppLoad skips any server app with the same
                // service name, so it is not added a second time from there. The click ends in the
                // managerCenterCtrl case, which brings an open management window forward instead
                // of building another.
                var manager = new ApplicationDetailModel()
                {
                    appId = "pc_manager",
                    appName = "管理中心",
                    appType = "管理中心",
                    appDesc = "管理中心",
                    sortNum = -96,
                    Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_manager_work.png", UriKind.RelativeOrAbsolute))
                };

                NormalAppModelList.Add(manager);
            }

            //驾驶舱模式
            var bigScreen = new ApplicationDetailModel()
            {
                appId = "pc_big_screen",
                appType = "驾驶舱模式",
                appName = "驾驶舱模式",
                appDesc = "驾驶舱模式",
                sortNum = -94,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_datascreen_work.png", UriKind.RelativeOrAbsolute))
            };

            NormalAppModelList.Add(bigScreen);
            //虚拟体验
            var virtualExperience = new ApplicationDetailModel()
            {
                appId = "pc_VirtualExperience",
                appName = "虚拟体验",
                appType = "虚拟体验",
                appDesc = "虚拟体验",
                sortNum = -93,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_VirtualExperience.png", UriKind.RelativeOrAbsolute))
            };
            // A click maps to the VirtualExperienceCtrl case, which loads a fixed web path under
            // NetDataBase._BaseURLs into a new modal window.
            NormalAppModelList.Add(virtualExperience);

            // Both the radio entry and the reset of LoginUserModel.isCloudRadio below depend on
            // roleType 2. The same check guards the cloudRadioPage case in CheckBindChildControl,
            // so other roles cannot open the page even if the name is raised another way.
            if (LoginUserModel.roleType == 2)
            {
                //天翼云播
                var radioModel = new ApplicationDetailModel()
                {
                    appId = "pc_radio",
                    appName = "天翼云播",
                    appType = "天翼云播",
                    appDesc = "天翼云播",
                    sortNum = -92,
                    Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_Radio_work.png", UriKind.RelativeOrAbsolute))
                };

                // isCloudRadio is reset only for roleType 2, the only role that gets this entry.
                LoginUserModel.isCloudRadio = 0;
                NormalAppModelList.Add(radioModel);
            }
            //设备筛选
            var deviceFilterModel = new ApplicationDetailModel()
            {
                appId = "pc_device_filter",
                appType = "设备筛选",
                appName = "设备筛选",
                appDesc = "设备筛选",
                sortNum = -91,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/iCON_Devicesearch_work.png", UriKind.RelativeOrAbsolute))
            };
            // Like the radio entry, a click on this one passes the consent gate in
            // CallBackNotifyBackToMenu before the deviceFilter case opens DeviceFilterWindow or
            // brings it forward.
            NormalAppModelList.Add(deviceFilterModel);

            // Its sortNum repeats the radio entry's -92, and the next entry repeats the device
            // filter's -91. Fixed entries are not sorted, so these duplicates leave the order
            // unchanged. A click is routed through CallBackNotifyBackToMenu to the case that opens
            // RalnoRiaArMapWindow modally.
            var hIKArMapModel = new ApplicationDetailModel()
            {
                appId = "pc_hIKArMapModel",
                appName = "AR实景地图",
                appType = "AR实景地图",
                appDesc = "AR实景地图",
                sortNum = -92,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/Allapplication_iCON_ARmap.png", UriKind.RelativeOrAbsolute))
            };
            NormalAppModelList.Add(hIKArMapModel);

            // A click is routed to the case that opens RalnoRiaTreeFireWindow modally. Like the AR
            // map entry, it is added for every role.
            var hIKTreeFireModel = new ApplicationDetailModel()
            {
                appId = "pc_hIKTreeFireModel",
                appName = "森林防火应用",
                appType = "森林防火应用",
                appDesc = "森林防火应用",
                sortNum = -91,
                Icon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/WorkBench/Allapplication_iCON_fireproof.png", UriKind.RelativeOrAbsolute))
            };
            NormalAppModelList.Add(hIKTreeFireModel);
            //默认显示
            this.lstMenu.ItemsSource = NormalAppModelList;
        }

        /// <summary>
        /// 检测绑定子功能控件
        /// </summary>
        /// <param name="ctName">根据值判断</param>
        /// <param name="etc">参数</param>
        private void CheckBindChildControl(string ctName, object etc = null)
        {
            //检测AI应用是否存在，返回true 执行绑定其他操作的
            var aiItem = AIModelList.Find(t => t.appName == ctName);
            // isAiApp is true only when ctName matches an AI entry by appName and that entry has both
            // appType and appId. It decides whether the click log below is written and whether the
            // default branch further down opens an AI window or an industry app.
            var isAiApp = aiItem != null && aiItem.appType != null && aiItem.appId != null;
            // Click logging for AI entries happens only in this block. The window is opened later,
            // in the default branch of the second switch, so a name that has its own fixed case
            // there opens that case's window instead of an AI window, even when it also matches an
            // AI entry.
            if (isAiApp)
            {
                // The log codes follow the case order. On the All tab, prefix 01 runs from 010708
                // to 010720 and prefix 02 from 010406 to 010418. On the AI tab, the runs are
                // 010801 to 010813 and 010501 to 010513.
                switch (ctName)
                {
                    case "抽烟识别":
                        {
                            // Tab 0 is All apps and tab 1 is Smart AI. A click from any other tab,
                            // or with a role prefix other than "01" or "02", writes no log here.
                            // Each log code depends on both the tab and the prefix.
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010708", "工作台_全部应用_抽烟识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010406", "工作台_全部应用_抽烟识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010801", "工作台_智能AI_抽烟识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010501", "工作台_智能AI_抽烟识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "区域入侵":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010709", "工作台_全部应用_区域入侵");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010407", "工作台_全部应用_区域入侵");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010802", "工作台_智能AI_区域入侵");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010502", "工作台_智能AI_区域入侵");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "口罩识别":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010710", "工作台_全部应用_口罩识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010408", "工作台_全部应用_口罩识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010803", "工作台_智能AI_口罩识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010503", "工作台_智能AI_口罩识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "客流统计":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010711", "工作台_全部应用_客流统计");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010409", "工作台_全部应用_客流统计");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010804", "工作台_智能AI_客流统计");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010504", "工作台_智能AI_客流统计");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "戴帽识别":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010712", "工作台_全部应用_戴帽识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010410", "工作台_全部应用_戴帽识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010805", "工作台_智能AI_戴帽识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010505", "工作台_智能AI_戴帽识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "火情预警":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010713", "工作台_全部应用_火情预警");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010411", "工作台_全部应用_火情预警");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010806", "工作台_智能AI_火情预警");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010506", "工作台_智能AI_火情预警");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "人脸布控":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010714", "工作台_全部应用_人脸布控");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010412", "工作台_全部应用_人脸布控");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010807", "工作台_智能AI_人脸布控");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010507", "工作台_智能AI_人脸布控");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "车牌布控":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010715", "工作台_全部应用_车牌布控");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010413", "工作台_全部应用_车牌布控");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010808", "工作台_智能AI_车牌布控");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010508", "工作台_智能AI_车牌布控");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    // MenuBorder_MouseLeftButtonDown sends this same text for an entry with
                    // appType 11. Such a click is logged here only when an AI entry's appName is
                    // exactly this text.
                    case "画面异常巡检":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010716", "工作台_全部应用_画面异常巡检");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010414", "工作台_全部应用_画面异常巡检");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010809", "工作台_智能AI_画面异常巡检");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010509", "工作台_智能AI_画面异常巡检");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "店员玩手机":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010717", "工作台_全部应用_店员玩手机");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010415", "工作台_全部应用_店员玩手机");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010810", "工作台_智能AI_店员玩手机");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010510", "工作台_智能AI_店员玩手机");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "动物识别":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010718", "工作台_全部应用_动物识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010416", "工作台_全部应用_动物识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010811", "工作台_智能AI_动物识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010511", "工作台_智能AI_动物识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    case "电动车识别":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010719", "工作台_全部应用_电动车识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010417", "工作台_全部应用_电动车识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010812", "工作台_智能AI_电动车识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010512", "工作台_智能AI_电动车识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    // A name with no case in this switch falls to the default below and writes no
                    // log. If it is an AI name, the default branch of the second switch still
                    // opens its window.
                    case "防护服识别":
                        {
                            if (MyTabControl.SelectedIndex == 0)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010720", "工作台_全部应用_防护服识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010418", "工作台_全部应用_防护服识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (MyTabControl.SelectedIndex == 1)
                            {
                                switch (TalleViaLogHelper.talleviaRolePrefix)
                                {
                                    case "01":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010813", "工作台_智能AI_防护服识别");
                                        break;
                                    case "02":
                                        TalleViaLogHelper.AddTalleViaLogByAction("010513", "工作台_智能AI_防护服识别");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            // This switch runs whether or not isAiApp is set. The fixed keys such as "cloudRadioPage"
            // are internal names passed from CallBackNotifyBackToMenu, not menu display names.
            switch (ctName)
            {
                //天翼云播
                case "cloudRadioPage":
                    {
                        // A cloud radio request from any other role is dropped without a message.
                        if (LoginUserModel.roleType != 2)
                        {
                            return;
                        }


                        var cloudRadioPage = new CloudRadioPage();
                        cloudRadioPage.Name = "cloudRadioPage";
                        var appWindow = new WorkBenchAppWindow("天翼云播", 1230);
                        appWindow.contentControl.Children.Add(cloudRadioPage);
                        // ShowDialog returns only after the user closes the window. The caller of
                        // this method, and any log it writes after the call, waits until then.
                        appWindow.ShowDialog();
                    }
                    break;
                //物联设备
                case "IotCtrl":
                    {
                        // The token is fetched synchronously through Result before the window is
                        // built, so the UI thread waits for it.
                        var iotCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/vcpbs/web-ai/iot/index.html#/?tokenCode=" + FreeSignOnManager.GetTokenCodeByToken().Result);
                        // This case and the other ShowDialog cases build a new window on every
                        // call. Only the managerCenterCtrl and deviceFilter cases and the AI
                        // branch look for an open window first.
                        var appWindow = new WorkBenchAppWindow("物联设备", 1230);
                        appWindow.contentControl.Children.Add(iotCtrl);
                        appWindow.ShowDialog();
                    }
                    break;
                //管理中心
                case "managerCenterCtrl":
                    {
                        // A non-string etc becomes null through the as cast. With no etc at all,
                        // the page gets an empty URL.
                        string url = "";
                        if (etc != null)
                        {
                            url = etc as string;
                        }
                        //已打开就不用再打开了
                        Window window = AppWindowApiHelper.GetCurrentWindow("ManagementCenterWeb");
                        // The string passed to GetCurrentWindow is the same one written to
                        // appWindow.Tag below. The deviceFilter case and the AI branch pair their
                        // keys the same way, so changing only one side of a pair stops the open
                        // window from being found and reused.
                        if (window == null)
                        {
                            var ctl = new ManagementCenterWeb(url);
                            var appWindow = new WorkBenchAppWindow("管理中心", 1230);
                            appWindow.contentControl.Children.Add(ctl);
                            appWindow.Tag = "ManagementCenterWeb";
                            // No Show or ShowDialog call is made here. Displaying the new window
                            // is left to the foreground helper.
                            AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(appWindow);
                        }
                        else
                        {
                            // An existing window only gets focus. The etc URL is used only when a
                            // new ManagementCenterWeb is built, so a redirect that arrives while
                            // the window is open leaves its page as it is.
                            AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(window);
                        }
                    }
                    break;
                //设备筛选
                case "deviceFilter":
                    {
                        //已打开就不用再打开了
                        Window window = AppWindowApiHelper.GetCurrentWindow("DeviceFilterWindow");
                        // DeviceFilterWindow is a window in its own right, so it is tagged and
                        // handed to the foreground helper directly instead of being hosted in a
                        // WorkBenchAppWindow.
                        if (window == null)
                        {
                            var appWindow = new DeviceFilterWindow();
                            appWindow.Tag = "DeviceFilterWindow";
                            AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(appWindow);
                        }
                        else
                        {
                            AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(window);
                        }
                    }
                    break;

                //以图搜视频
                case "SearchImagesCtrl":
                    // The image search page uses a fixed path under NetDataBase._BaseURLs with no
                    // token. IotCtrl, by contrast, appends a token code that it fetches first.
                    var visionRetrievalCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/vcpbs/web-ai/image-search/index.html#/");
                    var imageSearchWindow = new WorkBenchAppWindow("以图搜视频", 1230);
                    imageSearchWindow.contentControl.Children.Add(visionRetrievalCtrl);
                    imageSearchWindow.ShowDialog();
                    break;
                //虚拟体验
                case "VirtualExperienceCtrl":
                    {

                        var virtualExperienceCtrl = new WorkBenchNormalWeb(NetDataBase._BaseURLs + "/eh5/virtually-web/#/virtuals");
                        var appWindow = new WorkBenchAppWindow("虚拟体验", 1230);
                        appWindow.contentControl.Children.Add(virtualExperienceCtrl);
                        appWindow.ShowDialog();
                    }
                    break;
                case "RalnoRiaFuntionWindow":
                    // These three keys open their own window types modally, with no
                    // WorkBenchAppWindow wrapper and no reuse check.
                    var ralnoRiaFuntionWindow = new RalnoRiaFuntionWindow();
                    ralnoRiaFuntionWindow.ShowDialog();
                    break;
                case "HIKArMapModel":
                    var ralnoRiaArMapWindow = new RalnoRiaArMapWindow();
                    ralnoRiaArMapWindow.ShowDialog();
                    break;
                case "HIKTreeFireModel":
                    var hIKArMapTreeFireWindow = new RalnoRiaTreeFireWindow();
                    hIKArMapTreeFireWindow.ShowDialog();
                    break;
                default:
                    if (isAiApp)
                    {

                        // This repeats the lookup behind isAiApp, so item is the same entry as aiItem.
                        // The window key is appName, set both as Tag and as the lookup string.
                        var item = AIModelList.Find(t => t.appName == ctName);
                        if (item != null && item.appType != null && item.appId != null)
                        {
                            Window commonWindow = AppWindowApiHelper.GetCurrentWindow(item.appName);
                            if (commonWindow == null)
                            {
                                // MoreAppWeb receives appType and appId. appName serves as the
                                // control's Name, the window title, the Tag and the lookup key.
                                var ctl = new MoreAppWeb(item.appType, item.appId);
                                ctl.Name = item.appName;
                                // contentControl = { Children = { ctl } } has no new, so it is a
                                // nested object initializer. ctl is added to the window's existing
                                // Children collection; contentControl itself is not replaced.
                                AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(new WorkBenchAppWindow(item.appName, 1230)
                                {
                                    contentControl =
                                        {
                                            Children = { ctl }
                                        },
                                    Tag = item.appName
                                });
                            }
                            else
                            {
                                AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(commonWindow);
                            }
                        }
                    }
                    else
                    {
                        // These names are industry apps. Only the All tab (0) and the Industry tab
                        // (2) write a log, and that log does not depend on the role prefix.
                        switch (ctName)
                        {
                            case "平安慧眼":
                                {
                                    if (MyTabControl.SelectedIndex == 0)
                                    {
                                        TalleViaLogHelper.AddTalleViaLogByAction("010721", "工作台_全部应用_平安慧眼");
                                    }
                                    else if (MyTabControl.SelectedIndex == 2)
                                    {
                                        TalleViaLogHelper.AddTalleViaLogByAction("010901", "工作台_行业应用_平安慧眼");
                                    }

                                }
                                break;
                            // Case labels must equal appName exactly, including the full-width
                            // parentheses. Otherwise the click is not logged, but the app still
                            // opens below.
                            case "智慧商企（21版）":
                                {
                                    if (MyTabControl.SelectedIndex == 0)
                                    {
                                        TalleViaLogHelper.AddTalleViaLogByAction("010722", "工作台_全部应用_智慧商企（21版）");
                                    }
                                    else if (MyTabControl.SelectedIndex == 2)
                                    {
                                        TalleViaLogHelper.AddTalleViaLogByAction("010902", "工作台_行业应用_智慧商企（21版）");
                                    }
                                }
                                break;
                            case "视图库":
                                {
                                    if (MyTabControl.SelectedIndex == 0)
                                    {
                                        TalleViaLogHelper.AddTalleViaLogByAction("010723", "工作台_全部应用_视图库");
                                    }
                                    else if (MyTabControl.SelectedIndex == 2)
                                    {
                                        TalleViaLogHelper.AddTalleViaLogByAction("010903", "工作台_行业应用_视图库");
                                    }

                                }
                                break;
                            case "天翼应急":
                                {
                                    if (MyTabControl.SelectedIndex == 0)
                                    {
                                        TalleViaLogHelper.AddTalleViaLogByAction("010724", "工作台_全部应用_天翼应急");
                                    }
                                    else if (MyTabControl.SelectedIndex == 2)
                                    {
                                        TalleViaLogHelper.AddTalleViaLogByAction("010904", "工作台_行业应用_天翼应急");
                                    }

                                }
                                break;
                            default:
                                break;
                        }
                        //中台接口加载，提供APPID，APPNAME，APPTYPE信息
                        var item = ProAppModelList.Find(t => t.appName == ctName);
                        // Find returns the first entry with this appName. ApplyDownloadedIcon
                        // moves entries to the end of ProAppModelList as their icons arrive, so if
                        // two entries share a name, which one opens can change after icons load. A
                        // blank appId counts as not found.
                        if (item != null && !string.IsNullOrWhiteSpace(item.appId))
                        {
                            // AppBigType is set by InitAppLoad: 2 for entries from m_AppListDict
                            // and 3 for entries from m_IndustryAppListDict.
                            if (item.AppBigType == 2)//视换
                            {
                                // When smartNum is zero or below, only the entry with this
                                // menuName is refused. Every other AppBigType 2 entry still opens
                                // CountryGrantMenuWindow.
                                if (RunDataMgr.smartNum <= 0 && item.menuName == "ywsjdp")
                                {
                                    MessageBox_Ext.Show("您还未受理开通视频汇聚智能版服务套餐，暂无权限访问数据大屏功能。");
                                }
                                else
                                {
                                    // CountryGrantMenuWindow receives the whole model. This branch
                                    // sends no S_GetAppUrl request; that request is made only for
                                    // the single type-3 name handled below.
                                    var grantWindow = new CountryGrantMenuWindow(item);
                                    grantWindow.ShowDialog();
                                }
                            }
                            else if (item.AppBigType == 3)//政企
                            {
                                // For type 3 entries the data-screen check is by appName, while
                                // the type 2 branch above checks menuName.
                                if (RunDataMgr.smartNum <= 0 && item.appName == "运维数据大屏")
                                {
                                    MessageBox_Ext.Show("您还未受理开通视频汇聚智能版服务套餐，暂无权限访问数据大屏功能。");
                                }
                                //对解码上墙特殊处理，解码上墙不查询URL地址使用URL.json配置的URL打开网页
                                else if (item.appName == "解码上墙介绍")
                                {
                                    #region
                                    // This is a one-shot subscription. It is added just before the
                                    // request, and CallBackGetAppUrl removes it first thing. Every
                                    // click adds it again. The item passed as the last argument is
                                    // expected back as the second element of the callback's
                                    // object[].
                                    EventMgr.AddListener(S_GetAppUrl._ID, CallBackGetAppUrl);
                                    Dictionary<string, string> para = new Dictionary<string, string>();
                                    // thirdAppId and appEnterUrl come from InitAppLoad. For
                                    // industry entries, appEnterUrl is the first clientInfoList
                                    // entry's value, or the item's own value when that list is
                                    // empty.
                                    para.Add("appServiceId", item.thirdAppId);
                                    para.Add("appEnterUrl", item.appEnterUrl);
                                    HttpMgr.SendPost(S_GetAppUrl._ID, S_GetAppUrl._URL, para, item);
                                    #endregion
                                }
                                else
                                {
                                    // Every other type-3 entry opens GrantMenuWindow modally with
                                    // the whole model, and no URL request is made from here.
                                    var grantWindow = new GrantMenuWindow(item);
                                    grantWindow.ShowDialog();
                                }

                            }
                        }
                        else
                        {
                            // Reached when no ProAppModelList entry has this appName, or when the
                            // match has a blank appId; any log above has already been written. An
                            // entry that is found but whose AppBigType is neither 2 nor 3 reaches
                            // neither branch and does nothing.
                            LogHelper.WriteLog("绑定" + ctName + "控件失败", LogType.Error);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 授权地址进入行业产品回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetAppUrl(object pArg)
        {
            // The listener is removed before any early return, so a malformed reply still leaves
            // no stale subscription.
            EventMgr.RemoveListener(S_GetAppUrl._ID, CallBackGetAppUrl);
            if (pArg == null)
                return;

            object[] param = pArg as object[];
            // The callback expects exactly two elements: the S_GetAppUrl reply and the
            // ApplicationDetailModel sent with the request. Anything else is ignored silently.
            if (param == null || param.Length != 2)
                return;

            var model = param[0] as S_GetAppUrl;
            var proDetailModel = param[1] as ApplicationDetailModel;
            // Code 0 means success. Code 1000 is reported as the service not being opened, and any
            // other code goes to the generic network message.
            if (model.code == 0)
            {
                if (model.data == null || string.IsNullOrWhiteSpace(model.data))
                {
                    MessageBox_Ext.Show("获取" + proDetailModel.appName + "地址为空，请重试。", "授权登录失败");
                    return;
                }
                // openType 0 embeds the page in a client window, and 1 hands the URL to the shell.
                // Any other value does nothing.
                if (proDetailModel.openType == 0)
                {
                    /********** 添加内嵌 *********/
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("端内打开行业应用", () =>
                    {
                        // Window lookup and creation run inside the UI invoke, because WPF windows
                        // and controls have to be created and queried on the dispatcher thread.
                        Window commonWindow = AppWindowApiHelper.GetCurrentWindow(proDetailModel.appName);
                        if (commonWindow == null)
                        {
                            var appWindow = new WorkBenchAppWindow(proDetailModel.appName, 1230);
                            AppCenterWeb ctl = new AppCenterWeb("");
                            // ctl.Tag and appWindow.Tag both hold appName. The window Tag pairs
                            // with the GetCurrentWindow key above, so a later reply for the same
                            // app can find this window.
                            ctl.Tag = proDetailModel.appName;
                            // The page is constructed before these events fire, and the URL
                            // reaches it only through NotifyAppCenterLoadUrl, not through its
                            // constructor argument.
                            EventMgr.TriggerEvent(EventId.NotifyMoreAppPageChooseApp, true);
                            EventMgr.TriggerEvent(EventId.NotifyAppCenterLoadUrl, model.data, false);
                            appWindow.contentControl.Children.Add(ctl);
                            appWindow.Tag = proDetailModel.appName;
                            AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(appWindow);
                        }
                        else
                        {
                            // When the window already exists, it is reused. The new URL is pushed
                            // to it by event before it is brought to the front.
                            EventMgr.TriggerEvent(EventId.NotifyAppCenterLoadUrl, model.data, false);
                            AppWindowApiHelper.SetWindowToForegroundWithAttachThreadInput(commonWindow);
                        }
                    });
                }
                else if (proDetailModel.openType == 1)
                {
                    //不以云平台进行授权的方式跳转
                    try
                    {
                        // The URL is logged before Process.Start, so it stays in the log even when
                        // the start throws.
                        LogHelper.WriteLog(proDetailModel.appName + "WEB地址：" + model.data, LogType.Info);
                        // Process.Start with a URL opens it with the system default handler.
                        // Failures are only shown to the user.
                        Process.Start(model.data);
                    }
                    catch (Exception ex)
                    {
                        // Only the exception message is shown. The address itself is in the Info
                        // log written just above.
                        MessageBox_Ext.Show(ex.Message);
                    }
                }
            }
            else if (model.code == 1000)
            {
                MessageBox_Ext.Show("您尚未开通" + proDetailModel.appName + "业务，暂无法登录。", "授权登录失败");
            }
            else
            {
                NetDataCommon.ShowNetMsg(model);
            }
        }

        /// <summary>
        /// 子菜单返回到主菜单回调通知--切换tabcontrol对相关的应用进行操作
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackNotifyBackToMenu(object obj)
        {
            // Null is dropped before the UI hop. Any other payload is matched by its ToString
            // text, so a non-string object is routed by whatever its ToString returns.
            if (obj == null) return;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("区分对应的应用操作", () =>
            {
                // These SelectedTab numbers select tabs of the main window's CommonBase; the fixed
                // mapping is 1 to 4 for the four built-in views.
                CommonBase mainGridCommonBase = ((Application.Current.MainWindow as RalleRel).DataContext as CyveNo.VM.MainWindowVM)?.CommonBase;

                // Names with no case here, which covers AI and industry app names, go straight to
                // CheckBindChildControl.
                string menuName = obj.ToString();
                // menuName can be a fixed-entry display name, an internal key, or an AI or
                // industry appName. The fixed entries that need a window are translated here into
                // the internal keys that CheckBindChildControl switches on.
                switch (menuName)
                {
                    case "实时视频":
                        // Setting SelectedTab switches the main window's work area. For these four
                        // entries the workbench opens no window of its own.
                        mainGridCommonBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PreViewWorkSpace;
                        // For these four tab entries, prefixes 02 and 03 share one code, while 01
                        // has its own.
                        switch (TalleViaLogHelper.talleviaRolePrefix)
                        {
                            case "01":
                                TalleViaLogHelper.AddTalleViaLogByAction("010701", "工作台_全部应用_实时视频");
                                break;
                            case "02":
                            case "03":
                                TalleViaLogHelper.AddTalleViaLogByAction("010401", "工作台_全部应用_实时视频");
                                break;
                            default:
                                break;
                        }
                        break;
                    case "云回看":
                        mainGridCommonBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.PlayBackWorkSpace;
                        switch (TalleViaLogHelper.talleviaRolePrefix)
                        {
                            case "01":
                                TalleViaLogHelper.AddTalleViaLogByAction("010702", "工作台_全部应用_云回看");
                                break;
                            case "02":
                            case "03":
                                TalleViaLogHelper.AddTalleViaLogByAction("010402", "工作台_全部应用_云回看");
                                break;
                            default:
                                break;
                        }
                        break;
                    case "电子地图":
                        mainGridCommonBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.ElectronicMapWorkSpace;

                        switch (TalleViaLogHelper.talleviaRolePrefix)
                        {
                            case "01":
                                TalleViaLogHelper.AddTalleViaLogByAction("010703", "工作台_全部应用_电子地图");
                                break;
                            case "02":
                            case "03":
                                TalleViaLogHelper.AddTalleViaLogByAction("010403", "工作台_全部应用_电子地图");
                                break;
                            default:
                                break;
                        }
                        break;
                    case "消息中心":
                        mainGridCommonBase.SelectedTab = (int)CommonBase.EWorkSpaceTab.MessagesCenterWorkSpace;

                        switch (TalleViaLogHelper.talleviaRolePrefix)
                        {
                            case "01":
                                TalleViaLogHelper.AddTalleViaLogByAction("010704", "工作台_全部应用_消息中心");
                                break;
                            case "02":
                            case "03":
                                TalleViaLogHelper.AddTalleViaLogByAction("010404", "工作台_全部应用_消息中心");
                                break;
                            default:
                                break;
                        }
                        break;
                    case "管理中心":
                        // This one-argument call binds to the overload without an optional
                        // parameter. That overload has no case for this key, so it forwards the
                        // key with etc set to null, and the management page is built with no URL.
                        CheckBindChildControl("managerCenterCtrl");
                        // For this entry the 01 and 03 prefixes are logged, and 02 is not.
                        switch (TalleViaLogHelper.talleviaRolePrefix)
                        {
                            case "01":
                                TalleViaLogHelper.AddTalleViaLogByAction("010705", "工作台_全部应用_管理中心");
                                break;
                            case "03":
                                TalleViaLogHelper.AddTalleViaLogByAction("010405", "工作台_全部应用_管理中心");
                                break;
                            default:
                                break;
                        }
                        break;
                    case "时光缩影":
                        // epitomeTimeCtrl is one of the four keys that the one-parameter overload
                        // opens itself, as a new modal EpitomeTimeCtrl window.
                        // MenuBorder_MouseLeftButtonDown sends this display name for any entry
                        // with appType 8.
                        CheckBindChildControl("epitomeTimeCtrl");
                        break;
                    case "物联设备":
                        // IotCtrl has no case in the one-parameter overload, so it is forwarded to
                        // the two-parameter router. That router waits synchronously for the token
                        // before opening the window.
                        CheckBindChildControl("IotCtrl");
                        break;
                    case "虚拟体验":
                        CheckBindChildControl("VirtualExperienceCtrl");
                        // This log follows a ShowDialog call, so it is written only after the
                        // virtual experience window is closed.
                        switch (TalleViaLogHelper.talleviaRolePrefix)
                        {
                            case "01":
                                TalleViaLogHelper.AddTalleViaLogByAction("010706", "工作台_全部应用_虚拟体验");
                                break;
                            case "02":
                                TalleViaLogHelper.AddTalleViaLogByAction("010405", "工作台_全部应用_虚拟体验");
                                break;
                            case "03":
                                TalleViaLogHelper.AddTalleViaLogByAction("010406", "工作台_全部应用_虚拟体验");
                                break;
                            default:
                                break;
                        }
                        break;
                    case "鹰眼摄像头":
                        // These three keys pass through the one-parameter overload unchanged to
                        // the two-parameter router, whose matching cases open their windows
                        // modally. None of the three writes a click log.
                        CheckBindChildControl("RalnoRiaFuntionWindow");
                        break;
                    case "AR实景地图":
                        CheckBindChildControl("HIKArMapModel");
                        break;
                    case "森林防火应用":
                        CheckBindChildControl("HIKTreeFireModel");
                        break;
                    case "天翼云播":
                        // The log is written before the consent dialog, so it is recorded even
                        // when the user declines.
                        TalleViaLogHelper.AddTalleViaLogByAction("010707", "工作台_全部应用_天翼云播");
                        // Any authorized value other than 0 shows the protocol dialog on every
                        // click. Declining sets -1. Accepting leaves the value as it is here.
                        if (LoginUserModel.authorized != 0)
                        {
                            GrantPrococolWebWindow protocolWindow = new GrantPrococolWebWindow();
                            // ShowDialog returns bool?, and only an explicit false counts as a
                            // refusal. True or null both continue to the page.
                            if (protocolWindow.ShowDialog() == false)
                            {
                                LoginUserModel.authorized = -1;
                                // This break leaves the switch, so the page is never opened after
                                // a refusal.
                                break;
                            }
                        }
                        CheckBindChildControl("cloudRadioPage");
                        break;
                    case "设备筛选":
                        TalleViaLogHelper.AddTalleViaLogByAction("010707", "工作台_全部应用_设备筛选");
                        // The device filter shares the consent gate with the radio entry. A
                        // non-zero authorized shows the dialog, and an explicit false stores -1
                        // and leaves the switch before the filter window opens.
                        if (LoginUserModel.authorized != 0)
                        {
                            GrantPrococolWebWindow protocolWindow = new GrantPrococolWebWindow();
                            if (protocolWindow.ShowDialog() == false)
                            {
                                LoginUserModel.authorized = -1;
                                break;
                            }
                        }
                        // deviceFilter reaches the two-parameter router through the default of the
                        // one-parameter overload.
                        CheckBindChildControl("deviceFilter");
                        break;
                    // The main menu entry only needs the workbench itself, so nothing is opened.
                    case "主菜单":

                        break;
                    default://根据选中显示对应的功能
                        // AI and industry names land here. So does the text sent for appType 11,
                        // because no case above matches it. The one-parameter overload checks its
                        // four keys first and then forwards the name to the router, which matches
                        // it by appName against AIModelList and then ProAppModelList.
                        CheckBindChildControl(obj.ToString());
                        break;
                }


            });
        }

        /// <summary>
        /// 子菜单返回到应用菜单回调
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackNotifyBackToAppMenu(object obj)
        {
            if (obj == null)
            {
                return;
            }

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("端内打开行业应用", () =>
            {
                // Every call opens a new modal window titled with obj. No existing window is
                // looked up.
                var appWindow = new WorkBenchAppWindow(obj.ToString(), 1230);
                // obj is kept only as the page's Tag and the window title. This handler raises no
                // load event for the page.
                AppCenterWeb ctl = new AppCenterWeb("");
                ctl.Tag = obj;
                appWindow.contentControl.Children.Add(ctl);
                // A new modal window is shown on every call, so this handler returns only after
                // that window is closed.
                appWindow.ShowDialog();
            });

        }

        /// <summary>
        /// 管理中心相关权限跳转
        /// </summary>
        /// <param name="pArg"></param>
        public void RedirectToManageWeb(object pArg)
        {
            // Two arguments bind straight to the two-parameter overload, skipping the four keys of
            // the one-parameter one. pArg becomes etc, and only a string payload becomes the page
            // URL.
            CheckBindChildControl("managerCenterCtrl", pArg);
        }

        /// <summary>
        /// 初始化加载AI菜单
        /// </summary>
        /// <param name="pArg"></param>
        public void InitAILoad(object pArg)
        {
            //展示智能AI
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展示AI能力列表", async () =>
            {
                // The list is rebuilt on every NotifyInitLoadMenuList. Each rebuild replaces the
                // previous AI entries in the All tab list.
                var oldAllList = this.lstMenu.ItemsSource as List<ApplicationDetailModel>;
                // Contains uses the default equality of ApplicationDetailModel, which compares
                // references unless that type overrides Equals. So this removes the AI objects
                // merged by the previous run, and it must run before AIModelList is cleared.
                oldAllList?.RemoveAll(p => AIModelList.Contains(p));
                AIModelList.Clear();
                // With a null or empty dictionary, no AI entries are merged. The previous ones
                // were already removed above, so the All list loses its AI entries, and lstAiMenu
                // stays bound to the now empty list.
                if (SaveMenuListData.m_AIListDict != null && SaveMenuListData.m_AIListDict.Count > 0)
                {
                    foreach (var item in SaveMenuListData.m_AIListDict.Values)
                    {
                        // Each icon conversion is awaited off the UI thread one item at a time.
                        // Each continuation resumes on the dispatcher, which is required because
                        // ItemsSource is set below.
                        var model = new ApplicationDetailModel()
                        {
                            appId = item.aiId,
                            appName = item.aiName,
                            appType = item.aitype,
                            appDesc = item.aiDesc,
                            sortNum = item.sortNum,
                            Icon = await Task.Run(() =>
                            {
                                return SaveMenuListData.ConvertToAIImageSource(item.aiIcon);
                            })
                        };
                        if (model.Icon == null)
                        {
                            if (model.appType != null)
                            {
                                // This fallback runs only when the server icon converts to null. A
                                // non-numeric appType parses to 0. With 12 icons, "11" picks the
                                // last one, and "12" or above falls back to index 0. A null
                                // appType leaves Icon null.
                                int appIconIndex;
                                int.TryParse(model.appType, out appIconIndex);
                                if (aiImageSources.Count() > appIconIndex)
                                {
                                    model.Icon = aiImageSources[appIconIndex];
                                }
                                else
                                {
                                    model.Icon = aiImageSources[0];
                                }
                            }
                        }
                        // Entries are added even when Icon stays null, for instance when appType
                        // is null and the server icon fails to convert.
                        AIModelList.Add(model);
                        LogHelper.WriteLog("添加AI能力模块:" + model.appName, LogType.Info);
                    }

                    // OrderBy is stable, so entries with equal sortNum keep the enumeration order
                    // of m_AIListDict. The field now refers to a new list, and lstAiMenu is bound
                    // to that new instance.
                    AIModelList = AIModelList.OrderBy(j => { return j.sortNum; }).ToList();

                    // InitNormalLoad sets ItemsSource from the constructor, so this branch is the
                    // one normally taken. The else branch binds AIModelList itself to the All tab.
                    if (this.lstMenu.ItemsSource != null)
                    {
                        // This cast returns the very list object bound in InitNormalLoad, so
                        // AddRange grows NormalAppModelList itself. Any later Clear of
                        // NormalAppModelList also empties the AI and industry entries shown in the
                        // All tab.
                        var allList = this.lstMenu.ItemsSource as List<ApplicationDetailModel>;
                        allList.AddRange(AIModelList);
                        // List<T> raises no change notifications, so the source is set to null and
                        // then back again to force the ListBox to rebuild its items.
                        this.lstMenu.ItemsSource = null;
                        this.lstMenu.ItemsSource = allList;
                    }
                    else
                    {
                        this.lstMenu.ItemsSource = AIModelList;
                    }
                    //专业子菜单
                    this.lstAiMenu.ItemsSource = AIModelList;

                    // The industry app list is requested only from here, after the AI list has
                    // loaded. If m_AIListDict is null or empty, the else branch below requests it.
                    if (LoginUserModel.roleType != 4)
                    {
                        // InitAppLoad appends industry entries at the end of the All list. When
                        // the app list is loaded through this request, the industry entries
                        // therefore come after the AI entries merged just above.
                        SaveMenuListData.GetInstance().getAppList();
                    }
                    else
                    {
                        //工作台行业应用管控,适用于普通用户
                        this.tabProMenu.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    LogHelper.WriteLog("SaveMenuListData.m_AIListDict出错", LogType.Error);
                    if (LoginUserModel.roleType != 4)
                    {
                        // For roleType 4 nothing is requested here, and the constructor has
                        // already collapsed tabProMenu for that role.
                        SaveMenuListData.GetInstance().getAppList();
                    }
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// 初始化加载APP菜单
        /// </summary>
        /// <param name="pArg"></param>
        public void InitAppLoad(object pArg)
        {
            // The whole rebuild runs in one UI invoke. ApplyDownloadedIcon, declared at the end of
            // this lambda, captures allList and ProAppModelList and runs later, once for each icon
            // download that finishes.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("初始化加载行业应用", () =>
            {
                //1.初始化基础菜单
                var allList = this.lstMenu.ItemsSource as List<ApplicationDetailModel>;
                // Step 1 removes the industry entries of the previous load from the All list, so a
                // repeated NotifyInitLoadAppList does not show them twice. The match is by appId,
                // but the old instance is the one removed.
                foreach (var subitem in ProAppModelList)
                {
                    if (allList.FirstOrDefault(p => p.appId == subitem.appId) != null)
                        allList.Remove(subitem);
                }
                // Rebinding right after the removal makes the All tab drop the old industry
                // entries before the new ones are built.
                this.lstMenu.ItemsSource = null;
                this.lstMenu.ItemsSource = allList;
                // lstProMenu is unbound here and bound again only after both loops, so it shows
                // nothing while ProAppModelList is cleared and refilled.
                this.lstProMenu.ItemsSource = null;
                ProAppModelList.Clear();
                //中台接口加载行业应用
                if (SaveMenuListData.m_AppListDict.Count > 0)
                {
                    foreach (var item in SaveMenuListData.m_AppListDict.Values)
                    {
                        // The management center is skipped here because the fixed menu already
                        // adds pc_manager for roleType 2 and 4.
                        if (item.appServiceName == "管理中心")
                        {
                            continue;
                        }
                        else if (item.serviceName == "ytst")
                        {
                            // This loop tests ytst against serviceName, while the industry loop
                            // below tests menuName. Here a ytst entry is hidden only from roleType
                            // 4, and the other entries of this loop are kept for all roles.
                            if (LoginUserModel.roleType == 4)
                                continue;
                        }


                        // The icon download starts at once on the thread pool while the model is
                        // built with a placeholder icon. Any exception is swallowed and becomes
                        // null, so ApplyDownloadedIcon leaves the placeholder in place.
                        var iconTask = Task.Run(() =>
                        {
                            try
                            {
                                // GetImageFromResponse yields the raw bytes that
                                // ApplyDownloadedIcon decodes. The download runs while the rest of
                                // this loop and the binding below go on.
                                return HttpMgr.GetImageFromResponse(item.iconUrl, null);
                            }
                            catch
                            {
                                return null;
                            }
                        });


                        // appType is set to appServiceName, so MenuBorder_MouseLeftButtonDown
                        // reroutes one of these entries only if its service name is literally "8"
                        // or "11". Otherwise it sends appName, which is what the Find in
                        // CheckBindChildControl matches.
                        var model = new ApplicationDetailModel()
                        {
                            appId = item.id,
                            appName = item.appServiceName,
                            appType = item.appServiceName,
                            thirdAppId = item.thirdAppId,
                            Icon = new BitmapImage(new Uri(@"pack://application:,,,/Images/StarryGreyStyle/CommonView/icon_main_title.png", UriKind.RelativeOrAbsolute)),
                            AppBigType = 2
                        };

                        //保留原有逻辑

                        if (item.clientInfoList != null && item.clientInfoList.Count > 0)
                        {
                            // Only the first clientInfoList entry is used, and each FirstOrDefault
                            // call returns that same element again.
                            model.appEnterUrl = item.clientInfoList.FirstOrDefault().appEnterUrl;
                            model.accessMethod = item.clientInfoList.FirstOrDefault().accessMethod;
                            model.openType = item.clientInfoList.FirstOrDefault().openType;
                            model.urlSchema = item.clientInfoList.FirstOrDefault().urlSchema;
                            model.installUrl = item.clientInfoList.FirstOrDefault().installUrl;
                            model.installationPath = item.clientInfoList.FirstOrDefault().installationPath;
                            model.installregeditPath = item.clientInfoList.FirstOrDefault().installregeditPath;
                            model.privacyPolicy = item.clientInfoList.FirstOrDefault().privacyPolicy;
                            model.serviceAgreement = item.clientInfoList.FirstOrDefault().serviceAgreement;
                        }
                        //end 保留原有逻辑
                        iconTask.GetAwaiter().OnCompleted(() => ApplyDownloadedIcon(model, iconTask));

                        // The OnCompleted registration just above uses the task awaiter, which
                        // resumes on the SynchronizationContext captured at registration. Here
                        // that context is the dispatcher's, so ApplyDownloadedIcon edits the lists
                        // and ItemsSource on the UI thread.
                        if (item.serviceName == "ytst")
                        {
                            // When several entries carry ytst, the last one wins. The industry
                            // loop runs after this one, so an industry ytst entry replaces one
                            // from m_AppListDict.
                            YtstApplicationDetailModel = new ApplicationDetailModel();
                            // YtstApplicationDetailModel ends up as the very object added to
                            // ProAppModelList, so the icon set later by ApplyDownloadedIcon is
                            // visible through it too.
                            YtstApplicationDetailModel = model;
                        }
                        ProAppModelList.Add(model);
                    }
                }

                #region 加载政企菜单
                if (SaveMenuListData.m_IndustryAppListDict.Count > 0)
                {
                    foreach (var item in SaveMenuListData.m_IndustryAppListDict.Values)
                    {
                        //政企应用
                        if (item.appServiceName == "管理中心")
                        {
                            continue;
                        }
                        // A ytst entry is hidden only from roleType 4. Every other industry entry
                        // is shown only to roleType 2.
                        if (item.menuName == "ytst")
                        {
                            if (LoginUserModel.roleType == 4)
                                continue;
                        }
                        else if (LoginUserModel.roleType != 2)
                        {
                            continue;
                        }

                        var iconTask = Task.Run(() =>
                        {
                            try
                            {
                                return HttpMgr.GetImageFromResponse(item.iconUrl, null);
                            }
                            catch
                            {
                                return null;
                            }
                        });

                        // AppBigType 3 sends a click on this entry to the type-3 branch of
                        // CheckBindChildControl. There, 解码上墙介绍 requests an authorized URL and
                        // other names open GrantMenuWindow. The icon here is converted
                        // synchronously from iconUrl.
                        var model = new ApplicationDetailModel()
                        {
                            appId = item.id,
                            appName = item.appServiceName,
                            menuName = item.menuName,
                            appType = item.appServiceName,
                            thirdAppId = item.thirdAppId,
                            Icon = SaveMenuListData.ConvertToImageSource(item.iconUrl),
                            AppBigType = 3
                        };

                        if (item.clientInfoList != null && item.clientInfoList.Count > 0)
                        {
                            model.appEnterUrl = item.clientInfoList.FirstOrDefault().appEnterUrl;
                            model.accessMethod = item.clientInfoList.FirstOrDefault().accessMethod;
                            model.openType = item.clientInfoList.FirstOrDefault().openType;
                            model.urlSchema = item.clientInfoList.FirstOrDefault().urlSchema;
                            model.installUrl = item.clientInfoList.FirstOrDefault().installUrl;
                            model.installationPath = item.clientInfoList.FirstOrDefault().installationPath;
                            model.installregeditPath = item.clientInfoList.FirstOrDefault().installregeditPath;
                        }
                        else
                        {
                            // Without client info, the entry's own appEnterUrl and openType are
                            // used. openType later selects the branch in CallBackGetAppUrl.
                            model.appEnterUrl = item.appEnterUrl;
                            model.openType = item.openType;
                        }

                        if (item.menuName == "ytst")
                        {
                            YtstApplicationDetailModel = new ApplicationDetailModel();
                            YtstApplicationDetailModel = model;
                        }
                        ProAppModelList.Add(model);
                    }
                }
                #endregion

                //2.更新总MENU
                if (this.lstMenu.ItemsSource != null)
                {
                    // Example: if the industry dictionary holds two entries with appId A, the
                    // first is appended, and the second then finds it and is skipped. Both entries
                    // still stay in ProAppModelList and lstProMenu.
                    foreach (var subitem in ProAppModelList)
                    {
                        // A new entry is not added when the All list already holds one with the
                        // same appId and AppBigType 3. AppBigType 2 entries are appended
                        // regardless of that check.
                        if (allList.FirstOrDefault(p => p.appId == subitem.appId && p.AppBigType == 3) == null)
                            allList.Add(subitem);
                    }
                    this.lstMenu.ItemsSource = null;
                    this.lstMenu.ItemsSource = allList;
                }
                else
                {
                    this.lstMenu.ItemsSource = ProAppModelList;
                }

                // lstProMenu is bound after both loops. The ytst notification raised next is sent
                // whether or not this load found a ytst entry, and YtstApplicationDetailModel
                // keeps its earlier value when none was found.
                this.lstProMenu.ItemsSource = ProAppModelList;

                //触发事件，通知更改云拨数据
                EventMgr.TriggerEvent(EventId.NotifyCloudPlayIsHasYtstApp, true);

                // Moving the item to the end of both lists is how the new icon gets shown, because
                // the lists do not notify changes. Icons therefore reorder the industry entries in
                // the order their downloads finish, not in server order.
                void ApplyDownloadedIcon(ApplicationDetailModel model, Task<byte[]> iconTask)
                {
                    // iconTask has completed when this runs, so Result returns without blocking. A
                    // null result, from a failed download or a swallowed exception, leaves the
                    // placeholder icon.
                    if (iconTask.Result != null)
                    {
                        var image = new BitmapImage();
                        using (var ms = new MemoryStream(iconTask.Result))
                        {
                            // OnLoad decodes the whole stream during EndInit, so disposing the
                            // MemoryStream afterwards is allowed. Freeze makes the bitmap usable
                            // across threads.
                            image.BeginInit();
                            image.StreamSource = ms;
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.EndInit();
                            image.Freeze();
                        }

                        // Only AppBigType 2 entries, which come from m_AppListDict, get their icon
                        // replaced here. Industry entries (AppBigType 3) keep the icon from
                        // ConvertToImageSource.
                        var item = allList.FirstOrDefault(p => p.appId == model.appId && p.AppBigType == 2);
                        // The match is by appId, not by the model passed in. A download still
                        // running from an earlier load therefore updates the entry with the same
                        // appId from the newest load.
                        if (item != null)
                        {
                            allList.Remove(item);
                            ProAppModelList.Remove(item);

                            item.Icon = image;
                            allList.Add(item);
                            ProAppModelList.Add(item);

                            // Both lists are unbound and rebound because List<T> sends no change
                            // notifications. This happens once for each downloaded icon.
                            this.lstMenu.ItemsSource = null;
                            this.lstMenu.ItemsSource = allList;
                            this.lstProMenu.ItemsSource = null;
                            this.lstProMenu.ItemsSource = ProAppModelList;
                        }
                    }
                }
            });
        }


        /// <summary>
        /// 获取设备使用情况
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetDeviceUserCount(object pArg)
        {
            if (pArg == null) return;

            // The as cast yields null for any other payload type. Only a zero code with data
            // updates the radio counters.
            var model = pArg as IModelDataHandle.NetData.CloudEyes.S_GetDeviceUserCount;
            // Only a zero code with data copies the counts. Any other reply leaves the previous
            // counts in place.
            if (model.code == 0 && model.data != null)
            {
                // radioDeviceCount and radioUseDeviceCount are static members of CloudRadioVM,
                // written through the type, so they are not tied to this control instance.
                CloudRadioVM.radioDeviceCount = model.data.radioDeviceCount;
                CloudRadioVM.radioUseDeviceCount = model.data.radioUseDeviceCount;
            }
        }

        /// <summary>
        /// 注销监听通知返回主屏消息
        /// </summary>
        /// <param name="obj"></param>
        private void WindowCloing(object obj)
        {
            // Only these two listeners are removed here. The others registered in the constructor
            // stay attached.
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);
            //主窗体关闭注销该通知监听
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        /// <summary>
        /// 天翼云播
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCloudRadio_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //分发事件，切换至对应菜单项 
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "天翼云播", false);
        }

        /// <summary>
        /// Menu clicks are raised as NotifyBackToMenu events instead of being handled here, the
        /// same way btnCloudRadio_MouseLeftButtonUp sends the radio entry. CallBackNotifyBackToMenu
        /// is where the names are routed.
        /// </summary>
        private void MenuBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is the Border from MenuItemTemplate, and its DataContext is the clicked
            // list item.
            ApplicationDetailModel model = (sender as Border).DataContext as ApplicationDetailModel;
            if (model != null)
            {
                // Entries without appType are ignored silently. Every fixed entry sets appType, so
                // this affects only entries built from server data.
                if (string.IsNullOrWhiteSpace(model.appType))
                {
                    return;
                }

                //手动匹配#画面异常巡检,AI对应名称不是平台应用名称需要特殊判定跳转
                if (model.appType != null && model.appType == "8")
                {
                    // Only the appType codes "8" and "11" are rerouted to a fixed name. The fixed
                    // entries use Chinese appType text, so they always fall through to appName.
                    EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "时光缩影", false);
                }
                else if (model.appType != null && model.appType == "11")
                {
                    // An entry with appType 11 sends this text whatever its own appName is.
                    // CallBackNotifyBackToMenu has no case for it, so it travels on to
                    // CheckBindChildControl and its AI lookup by appName.
                    EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "画面异常巡检", false);
                }
                else
                {
                    // All other entries send appName. An entry with appType 8 sends 时光缩影 instead,
                    // which CallBackNotifyBackToMenu maps to epitomeTimeCtrl, so that entry opens
                    // EpitomeTimeCtrl whatever its appName and writes no AI click log.
                    EventMgr.TriggerEvent(EventId.NotifyBackToMenu, model.appName, false);
                }
            }
            else
            {
                // Reached when the Border's DataContext is not an ApplicationDetailModel. The
                // message is shown and nothing is routed.
                MessageBox_Ext.Show("菜单内容为空，无法访问！");
            }
        }

        /// <summary>
        /// The wheel event is raised again on the ListBox as a bubbling MouseWheel event. It then
        /// reaches the outer ScrollViewer, which scrolls the wrapped item grid.
        /// </summary>
        private void lstMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new args object is raised because the incoming one is the tunneling preview event.
            // MouseDevice, Timestamp and Delta are copied, so the outer ScrollViewer scrolls by
            // the same Delta the wheel produced.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            // Source is set to the ListBox, so handlers further up see the list, not an inner
            // element, as the origin.
            eventArg.Source = sender;
            (sender as ListBox)?.RaiseEvent(eventArg);
        }

        /// <summary>
        /// TabItem selects on mouse down, so SelectedIndex already reflects the clicked tab. A
        /// click on the tab that is already selected logs again.
        /// </summary>
        private void TabHeaderPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            int selectIndex = MyTabControl.SelectedIndex;
            switch (selectIndex)
            {
                case 0:
                    // Prefix "03" is logged only for the All tab. The Industry tab uses one code
                    // for every prefix.
                    switch (TalleViaLogHelper.talleviaRolePrefix)
                    {
                        case "01":
                            // The tab-level codes are the first four digits of the per-item codes
                            // in this class. All-tab item codes start with 0107 for prefix 01 and
                            // with 0104 for 02 and 03, AI-tab codes start with 0108 or 0105, and
                            // industry-tab codes start with 0109.
                            TalleViaLogHelper.AddTalleViaLogByAction("0107", "工作台_全部应用");
                            break;
                        case "02":
                        case "03":
                            TalleViaLogHelper.AddTalleViaLogByAction("0104", "工作台_全部应用");
                            break;
                        default:
                            break;
                    }
                    break;
                case 1:
                    switch (TalleViaLogHelper.talleviaRolePrefix)
                    {
                        case "01":
                            TalleViaLogHelper.AddTalleViaLogByAction("0108", "工作台_智能AI");
                            break;
                        case "02":
                            TalleViaLogHelper.AddTalleViaLogByAction("0105", "工作台_智能AI");
                            break;
                        default:
                            break;
                    }
                    break;
                case 2:
                    // The Industry tab logs one code for every prefix, and so do the per-app
                    // industry logs in CheckBindChildControl.
                    TalleViaLogHelper.AddTalleViaLogByAction("0109", "工作台_行业应用");
                    break;
                default:
                    break;
            }
        }

        // members carried over from WorkBenchAppInfoCtrl.2.xaml.cs, a repeat of this class left out of the build

        private void CheckBindChildControl(string ctName)
        {
            // This overload has no optional parameter, so C# overload resolution picks it for
            // every one-argument call in this class. Those calls are checked against these four
            // keys before being forwarded.
            switch (ctName)
            {
                case "faceCaptureCtrl":
                    // Each of these four keys builds a fresh control and a new modal window on
                    // every call, and no open window is looked up.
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
                default:
                    // Every other name goes to the built router, which holds the other apps.
                    CheckBindChildControl(ctName, null);
                    break;
            }
        }

        private void SendTalleViaLog(string appType)
        {
            // The codes "1" to "10" map to fixed event names, except "8", which has no case.
            // Example: "8" falls to the default and is logged as pc_services_8 under 158000.
            switch (appType)
            {
                case "1"://入侵检测
                    // Only "1" and "2" get codes of their own. "3" to "7", "9" and "10" share
                    // 158000 and differ only in event name.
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
                // Industry apps use menuName as appType, so these cases match the app names from
                // the server.
                case "平安慧眼":
                    // Each of these five name cases uses code 160000 and differs only in event
                    // name.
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
                    // Any appType without its own case is logged under an event name built from
                    // the appType text itself.
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_services_" + appType, "");
                    break;
            }
        }
    }
}
