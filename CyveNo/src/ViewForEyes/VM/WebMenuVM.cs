/*
 * Rebuilds the bindable list of menu tiles from the dictionaries held by SaveMenuListData,
 * reacting to EventMgr notifications registered in the constructor and released on the
 * window-closing event. Each rebuild clears and refills the collection on the UI dispatcher. It
 * skips any entry named "管理中心". If nothing remains, it adds a single "敬请期待" placeholder whose
 * menuId is empty. The view reads these items as MenuDetailModel instances and treats an empty
 * menuId as not clickable.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.ViewModels;
using CyveNo.SaveData;

namespace CyveNo.ViewForEyes.VM
{
    /// <summary>
    /// WebMenuVM 数据
    /// </summary>
    public class WebMenuVM : ViewModelBase
    {
        /// <summary>
        /// The constructor assigns a new collection anyway, so this initializer only matters if the
        /// property is read before construction finishes.
        /// </summary>
        private ObservableCollection<MenuDetailModel> _menuModelList = new ObservableCollection<MenuDetailModel>();
        public ObservableCollection<MenuDetailModel> MenuModelList
        {
            get { return _menuModelList; }
            // Replacing the whole collection raises a change so bindings switch to the new
            // instance. Clear and Add on the existing one notify through ObservableCollection
            // itself.
            set
            {
                _menuModelList = value;
                this.OnPropertyChanged(() => this.MenuModelList);
            }
        }

        /// <summary>
        /// Registration here ties the instance's lifetime to EventMgr until WindowCloing runs.
        /// </summary>
        public WebMenuVM()
        {
            //初始化创建对象
            this.MenuModelList = new ObservableCollection<MenuDetailModel>();
            //添加底层事件
            EventMgr.AddListener(EventId.WindowCloing, new EventCallBack(this.WindowCloing));
            EventMgr.AddListener(EventId.NotifyInitLoadAppList, new EventCallBack(this.InitAppLoad));
        }
        /// <summary>
        /// Builds tiles from m_MenuListDict with only id, name and icon, leaving every launch field
        /// at its default. pArg is not read.
        /// </summary>
        public void InitLoad(object pArg)
        {
            // Invoke runs the rebuild on the UI thread, which is required because the collection
            // is bound to the view. It also blocks the calling thread until the rebuild finishes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                //绑定
                this.MenuModelList.Clear();
                if (SaveMenuListData.m_MenuListDict.Count > 0)
                {
                    foreach (var menu in SaveMenuListData.m_MenuListDict.Values)
                    {
                        // Entries with this exact name are never shown as tiles.
                        if (menu.menuName == "管理中心")
                        {
                            continue;
                        }
                        var md = new MenuDetailModel()
                        {
                            menuId = menu.menuId,
                            menuName = menu.menuName,
                            menuIcon = SaveMenuListData.ConvertToImageSource(menu.menuIcon)
                        };
                        this.MenuModelList.Add(md);
                    }
                }
                // An empty menuId makes MenuBorder_MouseLeftButtonUp in WebMenuCtrl return early,
                // so clicking this placeholder opens nothing.
                if (this.MenuModelList.Count == 0)
                {
                    //我关注为空时显示敬请期待
                    MenuDetailModel comingSoonMenu = new MenuDetailModel();
                    comingSoonMenu.menuId = "";
                    comingSoonMenu.menuName = "敬请期待";
                    comingSoonMenu.menuIcon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_More-normal.png", UriKind.RelativeOrAbsolute));
                    this.MenuModelList.Add(comingSoonMenu);
                }
            });
        }
        /// <summary>
        /// Merges two sources into one list: all entries of m_AppListDict first, then those of
        /// m_IndustryAppListDict, each in dictionary enumeration order. For example, three apps
        /// with one named "管理中心" plus two industry apps give four tiles.
        /// </summary>
        public void InitAppLoad(object pArg)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                //绑定
                this.MenuModelList.Clear();

                if (SaveMenuListData.m_AppListDict.Count > 0)
                {
                    foreach (var services in SaveMenuListData.m_AppListDict.Values)
                    {
                        // App services are matched on appServiceName, while the other two loops
                        // match on menuName.
                        if (services.appServiceName == "管理中心")
                        {
                            continue;
                        }
                        var md = new MenuDetailModel()
                        {
                            menuId = services.id,
                            menuName = services.appServiceName,
                            thirdAppId = services.thirdAppId,
                            menuIcon = SaveMenuListData.ConvertToImageSource(services.iconUrl)
                        };

                        // Launch fields come only from the first client info. Further entries are
                        // ignored. With a null or empty list, the strings stay null and
                        // accessMethod and openType stay 0.
                        if (services.clientInfoList != null && services.clientInfoList.Count > 0)
                        {
                            md.appEnterUrl = services.clientInfoList.FirstOrDefault().appEnterUrl;
                            md.accessMethod = services.clientInfoList.FirstOrDefault().accessMethod;
                            md.openType = services.clientInfoList.FirstOrDefault().openType;
                            md.urlSchema = services.clientInfoList.FirstOrDefault().urlSchema;
                            md.installUrl = services.clientInfoList.FirstOrDefault().installUrl;
                            md.installationPath = services.clientInfoList.FirstOrDefault().installationPath;
                            md.installregeditPath = services.clientInfoList.FirstOrDefault().installregeditPath;
                            md.privacyPolicy = services.clientInfoList.FirstOrDefault().privacyPolicy;
                            md.serviceAgreement = services.clientInfoList.FirstOrDefault().serviceAgreement;
                        }

                        this.MenuModelList.Add(md);
                    }
                }
                // Runs regardless of whether the app loop added anything, so both sources always
                // contribute.
                if (SaveMenuListData.m_IndustryAppListDict.Count > 0)
                {
                    foreach (var industserviceEntity in SaveMenuListData.m_IndustryAppListDict.Values)
                    {
                        if (industserviceEntity.menuName == "管理中心")
                        {
                            continue;
                        }
                        var md = new MenuDetailModel()
                        {
                            menuId = industserviceEntity.id,
                            menuName = industserviceEntity.menuName,
                            thirdAppId = industserviceEntity.thirdAppId,
                            menuIcon = SaveMenuListData.ConvertToImageSource(industserviceEntity.iconUrl)
                        };
                        // Unlike the app branch, privacyPolicy and serviceAgreement are not copied
                        // for industry entries.
                        if (industserviceEntity.clientInfoList != null && industserviceEntity.clientInfoList.Count > 0)
                        {
                            md.appEnterUrl = industserviceEntity.clientInfoList.FirstOrDefault().appEnterUrl;
                            md.accessMethod = industserviceEntity.clientInfoList.FirstOrDefault().accessMethod;
                            md.openType = industserviceEntity.clientInfoList.FirstOrDefault().openType;
                            md.urlSchema = industserviceEntity.clientInfoList.FirstOrDefault().urlSchema;
                            md.installUrl = industserviceEntity.clientInfoList.FirstOrDefault().installUrl;
                            md.installationPath = industserviceEntity.clientInfoList.FirstOrDefault().installationPath;
                            md.installregeditPath = industserviceEntity.clientInfoList.FirstOrDefault().installregeditPath;
                        }
                        else
                        {
                            // Without client info, the entity's own entry address and open type
                            // are used. accessMethod stays 0.
                            md.appEnterUrl = industserviceEntity.appEnterUrl;
                            md.openType = industserviceEntity.openType;
                        }

                        this.MenuModelList.Add(md);
                    }
                }
                // Besides an empty menuId, this placeholder also has empty thirdAppId and
                // appEnterUrl strings rather than nulls.
                if (this.MenuModelList.Count == 0)
                {
                    //我关注为空时显示敬请期待
                    MenuDetailModel comingSoonMenu = new MenuDetailModel();
                    comingSoonMenu.menuId = "";
                    comingSoonMenu.menuName = "敬请期待";
                    comingSoonMenu.thirdAppId = "";
                    comingSoonMenu.appEnterUrl = "";
                    comingSoonMenu.menuIcon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_More-normal.png", UriKind.RelativeOrAbsolute));
                    this.MenuModelList.Add(comingSoonMenu);
                }
            });
        }

        /// <summary>
        /// Each removal passes a newly created delegate that targets the same instance method used
        /// when registering.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.WindowCloing, new EventCallBack(this.WindowCloing));
            EventMgr.RemoveListener(EventId.NotifyInitLoadMenuList, new EventCallBack(this.InitLoad));
            EventMgr.RemoveListener(EventId.NotifyInitLoadAppList, new EventCallBack(this.InitAppLoad));

        }
    }
}
