/*
 * WebMenuVM keeps an observable list of menu entries for the view and rebuilds it on the UI thread
 * from the static dictionaries in SaveMenuListData. The constructor subscribes InitAppLoad to the
 * app-list notification and subscribes WindowCloing to window closing, where listeners are
 * removed. InitLoad and InitAppLoad follow the same steps. Each clears the list, turns every
 * cached entry except one skipped name into a MenuDetailModel with its icon converted by
 * ConvertToImageSource, and adds one placeholder entry with an empty id if nothing was added.
 * MenuDetailModel holds an entry's id, name, icon and launch settings, and only its icon raises
 * change notification.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.SaveData;
using CyveNo.ViewModels;

namespace CyveNo.ViewForEyes.VM
{
    public class WebMenuVM : ViewModelBase
    {
        private ObservableCollection<MenuDetailModel> _menuModelList = new ObservableCollection<MenuDetailModel>();
        /// <summary>
        /// Replacing the whole collection raises PropertyChanged so bindings read the new instance;
        /// Clear and Add on the current instance are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<MenuDetailModel> MenuModelList
        {
            get { return _menuModelList; }
            set
            {
                _menuModelList = value;
                OnPropertyChanged(() => MenuModelList);
            }
        }

        public WebMenuVM()
        {
            MenuModelList = new ObservableCollection<MenuDetailModel>();
            // The menu-list notification is not subscribed here, so InitLoad runs only when
            // something else calls it.
            EventMgr.AddListener(EventId.WindowCloing, new EventCallBack(WindowCloing));
            //初始化菜单列表
            EventMgr.AddListener(EventId.NotifyInitLoadAppList, new EventCallBack(InitAppLoad));
        }
        /// <summary>
        /// 初始化分类
        /// </summary>
        /// <param name="pArg"></param>
        public void InitLoad(object pArg)
        {
            // Invoke runs the rebuild synchronously on the UI thread, so the collection the view
            // binds to is only changed there and the caller waits until the list is complete.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Clearing first makes each call replace the list instead of appending to it.
                MenuModelList.Clear();
                if (SaveMenuListData.m_MenuListDict.Count > 0)
                {
                    foreach (var item in SaveMenuListData.m_MenuListDict.Values)
                    {
                        // An exact match on this name skips the entry; all other names are copied.
                        if (item.menuName == "管理中心") //已去掉此菜单
                            continue;
                        MenuDetailModel menu = new MenuDetailModel()
                        {
                            menuId = item.menuId,
                            menuName = item.menuName,
                            menuIcon = SaveMenuListData.ConvertToImageSource(item.menuIcon)
                        };
                        MenuModelList.Add(menu);
                    }
                }
                // The placeholder is added when the dictionary is empty or every entry was
                // skipped. For example, one cached entry carrying the skipped name leaves Count at
                // 0 and gives one placeholder. Its empty menuId is what the click handler in
                // WebMenuCtrl checks in order to ignore it.
                if (MenuModelList.Count == 0)
                {
                    MenuDetailModel menu1 = new MenuDetailModel()
                    {
                        menuId = "",
                        menuName = "敬请期待"
                    };
                    // The icon path is the skin directory prefix joined with a fixed file name.
                    menu1.menuIcon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_More-normal.png", UriKind.RelativeOrAbsolute));
                    MenuModelList.Add(menu1);
                }
            }));

        }

        /// <summary>
        /// Same flow as InitLoad, but reads m_AppListDict, takes the id from item.id, and also
        /// copies thirdAppId and the launch settings.
        /// </summary>
        public void InitAppLoad(object pArg)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MenuModelList.Clear();
                if (SaveMenuListData.m_AppListDict.Count > 0)
                {
                    foreach (var item in SaveMenuListData.m_AppListDict.Values)
                    {
                        if (item.menuName == "管理中心")  //已去掉此菜单
                            continue;
                        MenuDetailModel menu = new MenuDetailModel()
                        {
                            menuId = item.id,
                            menuName = item.menuName,
                            thirdAppId = item.thirdAppId,
                            menuIcon = SaveMenuListData.ConvertToImageSource(item.iconUrl)

                        };
                        // When client info entries exist, every launch setting comes from the
                        // first one, and a null accessMethod or openType becomes 0.
                        if (item?.clientInfoList != null && item?.clientInfoList.Count > 0)
                        {
                            menu.appEnterUrl = item?.clientInfoList.FirstOrDefault().appEnterUrl;
                            menu.accessMethod = item?.clientInfoList.FirstOrDefault().accessMethod ?? 0;
                            menu.openType = item?.clientInfoList.FirstOrDefault().openType ?? 0;
                            menu.urlSchema = item?.clientInfoList.FirstOrDefault().urlSchema;
                            menu.installUrl = item?.clientInfoList.FirstOrDefault().installUrl;
                            menu.installationPath = item?.clientInfoList.FirstOrDefault().installationPath;
                            menu.installregeditPath = item?.clientInfoList.FirstOrDefault().installregeditPath;
                        }
                        else
                        {
                            // Without client info only the item's own entry URL and open type are
                            // used, and accessMethod keeps the int default of 0.
                            menu.appEnterUrl = item.appEnterUrl;
                            menu.openType = item.openType;
                        }
                        MenuModelList.Add(menu);
                    }
                }
                if (MenuModelList.Count == 0)
                {
                    // Unlike InitLoad's placeholder, this one also sets thirdAppId and appEnterUrl
                    // to empty strings.
                    MenuDetailModel menu1 = new MenuDetailModel()
                    {
                        menuId = "",
                        menuName = "敬请期待",
                        thirdAppId = "",
                        appEnterUrl = ""
                    };
                    menu1.menuIcon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_More-normal.png", UriKind.RelativeOrAbsolute));
                    MenuModelList.Add(menu1);
                }
            }));

        }


        /// <summary>
        /// Called on window close to take the view model's handlers off the event manager.
        /// </summary>
        private void WindowCloing(object obj)
        {
            EventMgr.RemoveListener(EventId.WindowCloing, new EventCallBack(WindowCloing));
            EventMgr.RemoveListener(EventId.NotifyInitLoadMenuList, new EventCallBack(InitLoad));
            EventMgr.RemoveListener(EventId.NotifyInitLoadAppList, new EventCallBack(InitAppLoad));

        }

    }

    /// <summary>
    /// One bindable menu entry; apart from menuIcon, its properties are plain auto-properties that
    /// raise no change notification.
    /// </summary>
    public class MenuDetailModel : ViewModelBase
    {
        /// <summary>
        /// 菜单ID
        /// </summary>
        public string menuId { get; set; }

        /// <summary>
        /// 菜单名称(国际化配置使用)
        /// </summary>
        public string menuName { get; set; }

        /// <summary>
        /// 菜单图标
        /// </summary>
        private ImageSource _menuIcon = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/icon_main_title.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// Starts as the title icon from the skin directory until a converted icon is assigned; the
        /// setter notifies so an icon assigned later still updates the view.
        /// </summary>
        public ImageSource menuIcon
        {
            get { return _menuIcon; }
            set
            {
                _menuIcon = value;
                OnPropertyChanged(() => menuIcon);
            }
        }


        /// <summary>
        /// 应用入口
        /// </summary>
        public string appEnterUrl { get; set; }


        /// <summary>
        /// 第三方应用ID
        /// </summary>
        public string thirdAppId { get; set; }


        /// <summary>
        /// 应用接入方式
        /// </summary>
        public int accessMethod { get; set; }


        /// <summary>
        /// 打开方式
        /// </summary>
        public int openType { get; set; }


        /// <summary>
        /// 安装包地址
        /// </summary>
        public string installUrl { get; set; }

        /// <summary>
        /// 应用安装路径
        /// </summary>
        public string installationPath { get; set; }

        /// <summary>
        /// 应用安装注册表路径
        /// </summary>
        public string installregeditPath { get; set; }
        /// <summary>
        /// 应用快捷唤起链接
        /// </summary>
        public string urlSchema { get; set; }
    }
}
