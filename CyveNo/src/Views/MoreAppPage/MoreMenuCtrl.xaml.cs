/*
 * Hosts the more-apps area: a menu overlay (menuControl) lists AI abilities above a content panel
 * (contentControl) that holds one lazily created page per feature. Navigation runs through the
 * NotifyBackToMenu event. Menu clicks and the cloud-radio button raise it with a name, and
 * CallBackNotifyBackToMenu maps that name to a child name for CheckBindChildControl, which shows
 * an existing page or builds it. InitAILoad rebuilds AIModelList from
 * SaveMenuListData.m_AIListDict, and names not known to the switch are looked up there, so that
 * list must be loaded before such pages open. The constructor also requests device usage counts,
 * which are stored on CloudRadioVM.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel.AI;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views.CarSearch;
using CyveNo.Views.CloudRadio;
using CyveNo.Views.CloudRadio.VM;
using CyveNo.Views.EpitomeTime;
using CyveNo.Views.FaceCaptureViews;
using CyveNo.Views.Patrol;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CyveNo.Views.MoreAppPage
{
    /// <summary>
    /// MoreMenuCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class MoreMenuCtrl : UserControl
    {   
        public MoreMenuCtrl()
        {
            // InitializeComponent must run first, because later steps set Visibility on the named
            // XAML elements btnCloudRadio and spCloudRadio.
            InitializeComponent();
            //事件注册
            DrareTra.Event.EventMgr.AddListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);

            //广播关闭事件
            DrareTra.Event.EventMgr.AddListener(EventId.WindowCloing, WindowCloing);      

            //初始化菜单功能项列表
            DrareTra.Event.EventMgr.AddListener(EventId.NotifyInitLoadMenuList, InitAILoad);

            //获取设备使用情况
            DrareTra.Event.EventMgr.AddListener(S_GetDeviceUserCount._ID, CallBackGetDeviceUserCount);
            // The reply listener is added just above, so it is already in place when this request
            // is sent.
            HttpMgr.SendPost(S_GetDeviceUserCount._ID, S_GetDeviceUserCount._URL);
            
            // The button starts collapsed and is shown only for roleType 2. For other roles the
            // whole spCloudRadio panel is collapsed as well.
            btnCloudRadio.Visibility = Visibility.Collapsed;
            if (LoginUserModel.roleType == 2)   // 设备管理员
            {
                btnCloudRadio.Visibility = Visibility.Visible;
                LoginUserModel.isCloudRadio = 0;    // 判断用户是否已有云广播， 有则为1，没有为0
            }
            else
            {
                this.spCloudRadio.Visibility = Visibility.Collapsed;
            }

            SaveMenuListData.GetInstance().getAIList();
        }

        /// <summary>
        /// Shows the child of contentControl whose Name equals ctName and collapses every other
        /// child. If no child has that name, it creates the matching page once and names it ctName,
        /// so later calls with the same name reuse the page. A new child is added with default
        /// visibility and appears. Every child of contentControl is cast to UserControl in the
        /// loop.
        /// </summary>
        private void CheckBindChildControl(string ctName)
        {
            bool bCtExist = false;

            foreach (UserControl uc in contentControl.Children)
            {
                if (uc.Name == ctName)
                {
                    bCtExist = true;
                    uc.Visibility = Visibility.Visible;
                }
                else
                {
                    uc.Visibility = Visibility.Collapsed;
                }
            }

            // A missing page is created only once; the loop above has already hidden every other
            // child.
            if (!bCtExist)
            {
                switch (ctName)
                {
                    case "faceCaptureCtrl":
                        FaceCaptureCtrl faceCaptureCtrl = new FaceCaptureCtrl();
                        faceCaptureCtrl.Name = "faceCaptureCtrl";
                        contentControl.Children.Add(faceCaptureCtrl);
                        break;
                    case "carSearchCtrl": //车牌抓拍
                        CarSearchAICtrl carSearchAICtrl = new CarSearchAICtrl();
                        carSearchAICtrl.Name = "carSearchCtrl";
                        contentControl.Children.Add(carSearchAICtrl);
                        break;
                    case "patrolCtrl":
                        PatrolCtrl patrolCtrl = new PatrolCtrl();
                        patrolCtrl.Name = "patrolCtrl";
                        contentControl.Children.Add(patrolCtrl);
                        break;
                    case "epitomeTimeCtrl":
                        EpitomeTimeCtrl epitomeTimeCtrl = new EpitomeTimeCtrl();
                        epitomeTimeCtrl.Name = "epitomeTimeCtrl";
                        contentControl.Children.Add(epitomeTimeCtrl);
                        break;
                    case "cloudRadioPage":
                        // The cloud-radio page is never created for users whose roleType is not 2,
                        // so the call just leaves all children hidden.
                        if (LoginUserModel.roleType != 2)
                            return;
                        CloudRadioPage cloudRadioPage = new CloudRadioPage();
                        cloudRadioPage.Name = "cloudRadioPage";
                        contentControl.Children.Add(cloudRadioPage);
                        break;
                    // Any other name is treated as an ability name. For example, clicking an
                    // ability whose aiName is X creates a MoreAppWeb page named X from its aiType
                    // and aiId. If X is not in AIModelList, or its aiType or aiId is null, nothing
                    // is added and the failure is logged.
                    default:
                        // 跳转更多菜单其他功能项页面，菜单名：aiName
                        // 查询AI模型详细信息
                        AIDetailModel aiDetail = AIModelList.Find((AIDetailModel t) =>
                        {
                            return t.aiName == ctName;
                        });
                        if (aiDetail != null && aiDetail.aiType != null && aiDetail.aiId != null)
                        {
                            MoreAppWeb webPage = new MoreAppWeb(aiDetail.aiType, aiDetail.aiId);
                            webPage.Name = aiDetail.aiName;
                            contentControl.Children.Add(webPage);
                        }
                        else
                        {
                            LogHelper.WriteLog("绑定" + ctName + "控件失败", LogType.ERROR);
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Central navigation handler for NotifyBackToMenu; obj is a menu name, and a null obj is
        /// ignored. Dispatcher.Invoke runs the body on the UI thread and waits for it, because the
        /// event may be raised off that thread.
        /// </summary>
        private void CallBackNotifyBackToMenu(object obj)
        {
            if (obj == null)
            {
                return;
            }

            this.Dispatcher.Invoke(() =>
            {
                // By default each entry hides the menu overlay and enables the content panel. Only
                // the main-menu entry and a declined consent dialog leave the overlay visible.
                menuControl.Visibility = Visibility.Hidden;
                contentControl.IsEnabled = true;

                RalleRel mainWindow = (RalleRel)Application.Current.MainWindow;
                CyveNo.VM.MainWindowVM mainWindowVM = mainWindow.DataContext as CyveNo.VM.MainWindowVM;
                var cmVM = mainWindowVM?.CommonBase;

                string menuName = obj.ToString();
                switch (menuName)
                {
                    case "人脸抓拍":
                        {
                            CheckBindChildControl("faceCaptureCtrl");
                            // After its page is shown, the face entry raises an event for the top
                            // node to be fetched.
                            EventMgr.TriggerEvent(EventId.NotifyGetTopNodeByFaceAI, null);
                        }

                        break;
                    case "车牌抓拍":
                        {
                            TalleViaLogHelper.AddTalleViaLog(null, "110000", "", "pc_CarSearch_Click_Success");

                            CheckBindChildControl("carSearchCtrl");
                            EventMgr.TriggerEvent(EventId.NotifyGetTopNodeByCarCaptureAI, null);
                        }

                        break;
                    case "画面异常巡检":
                        {
                            CheckBindChildControl("patrolCtrl");
                        }

                        break;
                    case "天翼云播":
                        {
                            // The overlay stays visible while the consent dialog is open. It is
                            // hidden again only when the cloud-radio page is actually opened.
                            menuControl.Visibility = Visibility.Visible;

                            if (LoginUserModel.authorized != 0)
                            {
                                GrantPrococolWebWindow grantPrococolWebWindow = new GrantPrococolWebWindow();
                                bool? isCloudOK = grantPrococolWebWindow.ShowDialog();
                                // Only an explicit false result blocks navigation. In that case
                                // authorized is set to -1 and the method returns with the menu
                                // still shown; a true or null result continues to the page.
                                if (isCloudOK == false)
                                {
                                    LoginUserModel.authorized = -1;
                                    return;
                                }
                            }

                            menuControl.Visibility = Visibility.Hidden;
                            CheckBindChildControl("cloudRadioPage");
                        }

                        break;

                    case "时光缩影":
                        {
                            CheckBindChildControl("epitomeTimeCtrl");
                        }
                        break;
                    case "主菜单":
                        {
                            // Returning to the main menu disables the content panel, so the hidden
                            // page behind the overlay cannot take input.
                            contentControl.IsEnabled = false;
                            menuControl.Visibility = Visibility.Visible;
                        }
                        break;
                    default:
                        {
                            // Ability names from the menu list land here and are resolved in
                            // CheckBindChildControl's default branch.
                            CheckBindChildControl(obj.ToString());
                        }

                        break;
                }
            });
        }

        /// <summary>
        /// Hides the menu overlay, leaving the content panel in view.
        /// </summary>
        private void InitControl()
        {
            menuControl.Visibility = Visibility.Hidden;
        }


        #region AI菜单图标
        /// <summary>
        /// AI菜单图标
        /// </summary>
        private ImageSource[] aiImageSources = new ImageSource[]
        {
            // 默认图标
            new BitmapImage(new System.Uri("pack://application:,,,/Images/StarryGreyStyle/CommonView/icon_main_title.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_Invasion.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_FlowStatistics.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_cookhats.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_smokewarning.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_Mask.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_playphone.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_firewarning.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_videoCollection.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iOCN_Face.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_Carnumber.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new System.Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_unusualInspect.png", UriKind.RelativeOrAbsolute)),
        };
        #endregion
        /// <summary>
        /// Rebuilt by InitAILoad and bound to lstMenu. CheckBindChildControl also searches it by
        /// aiName, so names resolve only after a load.
        /// </summary>
        public List<AIDetailModel> AIModelList = new List<AIDetailModel>();
        /// <summary>
        /// 初始化AI菜单能力文字
        /// </summary>
        /// <param name="pArg"></param>
        public void InitAILoad(object pArg)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展示AI能力列表", () =>
            {
                AIModelList.Clear();
                if (SaveMenuListData.m_AIListDict != null && SaveMenuListData.m_AIListDict.Count > 0)
                {
                    foreach (AiAbilityDto aiAbilityDto in SaveMenuListData.m_AIListDict.Values)
                    {
                        var aiModel = new AIDetailModel
                        {
                            aiId = aiAbilityDto.aiId,
                            aiName = aiAbilityDto.aiName,
                            aiType = aiAbilityDto.aitype,
                            aiDesc = aiAbilityDto.aiDesc,
                            sortNum = aiAbilityDto.sortNum,
                            Icon = SaveMenuListData.ConvertToAIImageSource(aiAbilityDto.aiIcon),  // 如果图标下载异常，使用本地图标
                        };
                        // Fallback icon when none came from ConvertToAIImageSource: the parsed
                        // aiType is used as an index into the 12-entry aiImageSources. For
                        // example, "3" selects index 3. "20" is not below 12 and gets the default
                        // entry at index 0. A string that does not parse leaves aiType 0, which is
                        // also the default. When aiType is null, Icon stays null.
                        if (aiModel.Icon == null)
                        {
                            if (aiModel.aiType != null)
                            {
                                int aiType;
                                int.TryParse(aiModel.aiType, out aiType);
                                if (aiImageSources.Count() > aiType)
                                {
                                    aiModel.Icon = aiImageSources[aiType];
                                }
                                else
                                {
                                    // 未知菜单使用默认的图标
                                    aiModel.Icon = aiImageSources[0];
                                }
                                
                            }

                        }
                       

                        AIModelList.Add(aiModel);
                        LogHelper.WriteLog("添加AI能力模块:" + aiModel.aiName);
                    }

                    // OrderBy returns a new list. AIModelList is reassigned to that sorted copy
                    // before binding, so the lookup in CheckBindChildControl sees the same items
                    // that lstMenu shows.
                    AIModelList = AIModelList.OrderBy((AIDetailModel item) =>
                    {
                        return item.sortNum;
                    }).ToList();
                    this.lstMenu.ItemsSource = AIModelList;
                }
                else
                {
                    LogHelper.WriteLog("SaveMenuListData.m_AIListDict出错", LogType.ERROR);
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Stores the total and in-use radio device counts in static fields of CloudRadioVM. This
        /// happens only when the reply has code 0 and non-null data; a null argument is ignored.
        /// </summary>
        private void CallBackGetDeviceUserCount(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_GetDeviceUserCount result = pArg as S_GetDeviceUserCount;

            if (result.code == 0 && result.data != null)
            {
                CloudRadioVM.radioDeviceCount = result.data.radioDeviceCount;
                CloudRadioVM.radioUseDeviceCount = result.data.radioUseDeviceCount;
            }
        }

        /// <summary>
        /// On window close, removes the navigation listener and this close listener, so events
        /// raised later no longer reach this control.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.NotifyBackToMenu, CallBackNotifyBackToMenu);
            DrareTra.Event.EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);
        }

        private void btnCloudRadio_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio");

            // Raising the event, rather than opening the page directly, sends the button through
            // the consent check in CallBackNotifyBackToMenu.
            EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "天翼云播");
        }

        private void moreMenuCtl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Click on one menu item: the clicked Border's DataContext is the bound AIDetailModel.
        /// Items with a blank aiType do nothing. Types "8" and "11" open their built-in pages. Any
        /// other type navigates by aiName and then sends a usage log keyed by aiType.
        /// </summary>
        private void MenuBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AIDetailModel aIDetailModel = (sender as Border).DataContext as AIDetailModel;
            if (aIDetailModel!=null)
            {
                if (string.IsNullOrWhiteSpace(aIDetailModel.aiType))
                {
                    return;
                }
                switch (aIDetailModel.aiType)
                {
                    case "8":
                        DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "152000", "", "pc_AIcenter_timeCompress");
                        EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "时光缩影");
                        break;
                    case "11":
                        DrareTra.Helpers.TalleViaLogHelper.AddTalleViaLog(null, "151000", "", "pc_AIcenter_pictureAbnormalCheck");
                        EventMgr.TriggerEvent(EventId.NotifyBackToMenu, "画面异常巡检");
                        break;
                    default:
                        // aiName is passed as the menu name, so an ability whose name matches one
                        // of the fixed cases in CallBackNotifyBackToMenu opens that built-in page
                        // instead of a web page.
                        EventMgr.TriggerEvent(EventId.NotifyBackToMenu, aIDetailModel.aiName);
                        SendTalleViaLog(aIDetailModel.aiType);
                        break;
                }

            }
            else
            {
                ViewModels.MessageBox_Ext.Show("菜单内容为空，无法访问！");
            }
        }
        /// <summary>
        /// 发送天翼云日志
        /// </summary>
        /// <param name="aiType"></param>
        private void SendTalleViaLog(string aiType)
        {
            switch (aiType)
            {
                case "1":
                    TalleViaLogHelper.AddTalleViaLog(null, "153000", "", "pc_AIcenter_regionIntrusion");
                    break;
                case "2":
                    TalleViaLogHelper.AddTalleViaLog(null, "154000", "", "pc_AIcenter_flowStatistics");
                    break;
                case "3":
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_Chumao");
                    break;
                case "4":
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_Chouyan");
                    break;
                case "5":
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_Kouzhao");
                    break;
                case "6":
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_WanShouji");
                    break;
                case "7":
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_Huoqin");
                    break;
                case "9":
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_FaceAI");
                    break;
                case "10":
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_CarAI");
                    break;
                default:
                    LogHelper.WriteLog("当前aiType为" + aiType);
                    TalleViaLogHelper.AddTalleViaLog(null, "158000", "", "pc_AIservices_" + aiType);
                    break;
            }
        }

        /// <summary>
        /// Re-raises the wheel input as a new bubbling MouseWheel event from lstMenu, with the same
        /// delta and with the sender as source, so handlers on lstMenu and its ancestors receive
        /// it. The original event is not marked handled.
        /// </summary>
        private void lstMenu_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            lstMenu.RaiseEvent(eventArg);
        }
    }

    /// <summary>
    /// Display item for one ability in lstMenu. Only Icon raises PropertyChanged, so the other
    /// properties must be set before the item is bound, as InitAILoad does.
    /// </summary>
    public class AIDetailModel : ViewModelBase
    {
        /// <summary>
        /// 排序号
        /// </summary>
        public int sortNum { get; set; }

        /// <summary>
        /// 能力ID
        /// </summary>
        public string aiId { get; set; }

        /// <summary>
        /// 能力名称
        /// </summary>
        public string aiName { get; set; }

        /// <summary>
        /// 能力类型
        /// </summary>
        public string aiType { get; set; }

        /// <summary>
        /// 能力描述
        /// </summary>
        public string aiDesc { get; set; }

        private ImageSource icon;

        /// <summary>
        /// 图标
        /// </summary>
        public ImageSource Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                // The notification lets a bound icon refresh if Icon is replaced after the item is
                // shown.
                this.OnPropertyChanged(() => this.Icon);
            }
        }
    }
}
