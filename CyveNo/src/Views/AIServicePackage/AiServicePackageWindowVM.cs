/*
 * Backs a window that lists the AI service packages bound to the camera selected in a cascade
 * list. InitAiLoad records the selected camera and, on the UI dispatcher, either builds the list
 * from the camera's cached PackageInfos or registers a one-shot listener and posts a request keyed
 * by the camera id. The response handler then feeds each non-empty package list through
 * LoadPackages on the UI thread. IsLoadingVisibility is shown at the start of a load and collapsed
 * when loading ends or nothing arrives. OnPreviewCommand opens preview for the same camera and
 * closes the window.
 */
using Microsoft.Expression.Interactivity.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Views.CascadeTreeView.Vms;
using CyveNo.Views.WorkBenchs;
using IModelDataHandle.ResponseModel.AI;
using IModelDataHandle.NetData.CloudEyes.AIPackageSearch;
using CyveNo.SaveData;

namespace CyveNo.Views.AIServicePackage
{
    internal class AiServicePackageWindowVM : ViewModels.ViewModelBase
    {
        private ListVMAbstract _cascadeList;
        private ViewModels.CameraItemVM _cameraItemVm;
        private ObservableCollection<ApplicationDetailModel> _aiServicePackages = new ObservableCollection<ApplicationDetailModel>();
        private Visibility _isLoadingVisibility = Visibility.Collapsed;

        /// <summary>
        /// Fallback icons indexed by a package's parsed aiType, used when no icon can be made from
        /// the package's own aiIcon data. For example, appType "3" picks the fourth entry, while
        /// "20" is beyond the twelve entries and falls back to entry 0.
        /// </summary>
        private readonly ImageSource[] _aiImageSources =
        {
            new BitmapImage(
                new Uri(
                    "pack://application:,,,/Images/StarryGreyStyle/CommonView/icon_main_title.png",
                    UriKind.RelativeOrAbsolute)),
            new BitmapImage(
                new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_Invasion.png",
                    UriKind.RelativeOrAbsolute)),
            new BitmapImage(
                new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_FlowStatistics.png",
                    UriKind.RelativeOrAbsolute)),
            new BitmapImage(
                new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_cookhats.png",
                    UriKind.RelativeOrAbsolute)),
            new BitmapImage(new Uri(
                SkinHelper.getDirecotryPrefix() + "/AI/iCON_smokewarning.png",
                UriKind.RelativeOrAbsolute)),
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_Mask.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_playphone.png",
                UriKind.RelativeOrAbsolute)),
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_firewarning.png",
                UriKind.RelativeOrAbsolute)),
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_videoCollection.png",
                UriKind.RelativeOrAbsolute)),
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iOCN_Face.png", UriKind.RelativeOrAbsolute)),
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_Carnumber.png",
                UriKind.RelativeOrAbsolute)),
            new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/AI/iCON_unusualInspect.png",
                UriKind.RelativeOrAbsolute))
        };

        public AiServicePackageWindowVM()
        {
            OnPreviewCommand = new ActionCommand(OnPreview);
        }

        /// <summary>
        /// Must be called before each request: the handler unregisters itself on its first call, so
        /// only one response is handled per registration.
        /// </summary>
        public void Init()
        {
            EventMgr.AddListener(S_GetPackageByDeviceCode._ID, OnPackageCallBack);
        }

        private async void OnPackageCallBack(object obj)
        {
            // Removing the listener first makes the handler one-shot, so later broadcasts of the
            // same event id do not reload the list.
            EventMgr.RemoveListener(S_GetPackageByDeviceCode._ID, OnPackageCallBack);
            if (obj is S_GetPackageByDeviceCode res)
            {
                if (res == null || res.data == null)
                {
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI列表", () =>
                    {
                        IsLoadingVisibility = Visibility.Collapsed;
                    });
                    return;
                }

                bool loadedAny = false;
                // Each non-empty list is loaded in its own UI-thread call, and every one of those
                // LoadPackages runs collapses the loading indicator when it finishes.
                foreach (var dataItem in res.data)
                {
                    if (dataItem.Value == null || dataItem.Value.Count == 0)
                    {
                        continue;
                    }

                    loadedAny = true;
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI列表",
                        async () => { await LoadPackages(dataItem.Value); });
                }

                if (!loadedAny)
                {
                    // No package list had entries, so LoadPackages never runs and the indicator
                    // is hidden here.
                    AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("AI列表", () =>
                    {
                        IsLoadingVisibility = Visibility.Collapsed;
                    });
                }
            }
        }

        /// <summary>
        /// Sends the camera's id as the "deviceCodes" form field. The method returns at once; the
        /// result arrives through the event registered by Init.
        /// </summary>
        public void
            GetPackageByDeviceCodeAsync(ViewModels.CameraItemVM item)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("deviceCodes", item.id);
            HttpMgr.SendPost(S_GetPackageByDeviceCode._ID,
                S_GetPackageByDeviceCode._URL, data);
        }

        /// <summary>
        /// Requires a non-null SelectItem on the cascade list. The camera is kept in _cameraItemVm
        /// so that OnPreview later opens the same one.
        /// </summary>
        public void InitAiLoad(ListVMAbstract cascadeList)
        {
            _cascadeList = cascadeList;
            _cameraItemVm = _cascadeList.SelectItem;
            // Background priority lets the window render before the list is cleared and rebuilt.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("展示设备绑定的AI套餐", async () =>
            {
                IsLoadingVisibility = Visibility.Visible;
                AiServicePackages.Clear();
                // Only a camera with no cached packages goes to the network. Init must run before
                // the post so the response cannot arrive before the listener is registered.
                if (_cameraItemVm.PackageInfos == null || _cameraItemVm.PackageInfos.Count == 0)
                {
                    Init();
                    GetPackageByDeviceCodeAsync(_cameraItemVm);
                }
                else
                {
                    await LoadPackages(_cameraItemVm.PackageInfos);
                }

            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Runs on the UI thread, because it adds to the bound collection and sets
        /// IsLoadingVisibility. Items are appended to the existing list, not put in place of it.
        /// </summary>
        private async Task LoadPackages(List<PackageInfo> packageInfos)
        {
            foreach (var item in packageInfos)
            {
                var packageItem = new ApplicationDetailModel
                {
                    appId = item.aiType.ToString(),
                    appName = item.aiName,
                    appType = item.aiType.ToString(),
                    appDesc = item.aiName,
                    Icon = await Task.Run(() => { return SaveMenuListData.ConvertToAIImageSource(item.aiIcon); })
                };

                // A failed parse of appType leaves index at 0, so the first fallback icon is used.
                if (packageItem.Icon == null && packageItem.appType != null)
                {
                    int.TryParse(packageItem.appType, out var index);
                    packageItem.Icon = _aiImageSources.Count() > index ? _aiImageSources[index] : _aiImageSources[0];
                }

                AiServicePackages.Add(packageItem);
                LogHelper.WriteLog("添加AI能力模块:" + packageItem.appName);
            }

            AiServicePackages.OrderBy(item => item.sortNum);

            // Only a roleType of 2 triggers an app-list refresh; any other role writes a FATAL log
            // entry instead.
            if (LoginUserModel.roleType == 2)
            {
                SaveMenuListData.GetInstance().getAppList();
            }
            else
            {
                LogHelper.WriteLog("SaveMenuListData.m_AIListDict出错", LogType.FATAL);
            }

            // Hides the indicator once this batch is added, even when packageInfos was empty.
            IsLoadingVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Set by whoever opens the window. OnPreview closes it only if it has been set.
        /// </summary>
        public Window Windows { get; set; }

        public ICommand
            OnPreviewCommand { get; }

        /// <summary>
        /// Navigation happens before the window closes.
        /// </summary>
        private void OnPreview()
        {
            AlarmMessageMgr.GotoPreView(_cameraItemVm);
            Windows?.Close();
        }

        /// <summary>
        /// Replacing the whole collection raises a change notification, while Clear and Add on the
        /// current instance notify through ObservableCollection.
        /// </summary>
        public ObservableCollection<ApplicationDetailModel>
            AiServicePackages
        {
            get => _aiServicePackages;
            set
            {
                _aiServicePackages = value;
                OnPropertyChanged(() => AiServicePackages);
            }
        }

        public Visibility IsLoadingVisibility
        {
            get => _isLoadingVisibility;
            set
            {
                _isLoadingVisibility = value;
                OnPropertyChanged(() => IsLoadingVisibility);
            }
        }
    }
}
