/*
 * Supplies static helpers for a WPF device tree built from CameraItemVM nodes. They pick status
 * and playing icons, walk the tree recursively to find, flag or attach nodes, and maintain the
 * loading placeholder node whose TreeNodeType is 100. The lookup helpers near the end resolve a
 * device code to a DeviceItem through CusDeviceMgr, GroupDataMgr and ShareDeviceMgr, and the
 * capability checks read PTZ, focus, zoom, speed, voice and bind flags from that record. All
 * shared state is static: icon bitmaps built once at type initialization, the four-entry icon maps
 * that index into them, and playing images loaded lazily on first use. The one required ordering
 * is that the icon properties are declared before the maps that read them.
 */
#region using

    using IModelDataHandle.ResponseModel;
    using System;
    using System.Text.RegularExpressions;
    using System.Windows.Controls;
    using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Interactivity;
using System.Windows;
using System.Collections.ObjectModel;
using System.Linq;
using DrareTra.Helpers;
using CyveNo.Device;
using System.Windows.Media.Imaging;
using CyveNo.Models.DataModel.TreeView;
using System.Text;
using CyveNo.ViewModels;
using System.Diagnostics.Eventing.Reader;
using System.Windows.Media.Effects;
using DrareTra;
using DrareTra.UserInfors;
#endregion

namespace CyveNo.Function
{
    /// <summary>
    /// Holds no instance state. Every helper works only on the collections and values passed in,
    /// the static image caches, and the device stores it queries, so lookup results depend on the
    /// stores' current contents.
    /// </summary>
    public static class DeviceTreeFunction
    {
        #region 图片属性

        #region 自建
        /// <summary>
        /// Each icon is built once during type initialization from the skin prefix returned at that
        /// moment, so a later change of prefix does not change these images; the playing images
        /// further down are loaded on first use instead.
        /// </summary>
        public static BitmapImage m_iconLocationNormal { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_location_online_normal.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSelfDeviceOnNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Self_Divers_online_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSelfDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Self_Divers_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSelfDeviceOffNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Self_Divers_offline_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSelfDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Self_Divers_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconNvrOnNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_nvr_online_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconNvrOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_nvr_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconNvrOffNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_nvr_offline_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconNvrOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_nvr_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconDeviceOnNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_online_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconDeviceOffNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_offline_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconGbDeviceOnNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_gb_online_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconGbDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_gb_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconGbDeviceOffNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_gb_offline_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconGbDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_gb_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconSsDeviceOnNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_ss_online_normal-cloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSsDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_ss_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSsDeviceOffNormalCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_ss_offline_normal-cloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSsDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Divers_ss_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// The families from here down have only a no-cloud image for online and offline, so their
        /// maps reuse these two images in every slot.
        /// </summary>
        public static BitmapImage m_iconIotYDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_SmokeSenser_online.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconIotYDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_SmokeSenser_offline.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconIotQDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_GasSenser_online.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconIotQDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_GasSenser_offline.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconIotHDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Millimeter_online.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconIotHDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Millimeter_offline.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconIotSYQDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_AudioRecognition_online.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconIotSYQDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_AudioRecognition_offline.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Every map is indexed by cloudIndex from SetSelectedImg: 0 offline without cloud, 1
        /// online without cloud, 2 offline with cloud, 3 online with cloud. Static initializers run
        /// in textual order, so these arrays must stay below the icon properties; moved above them
        /// they would capture null entries.
        /// </summary>
        private static BitmapImage[] iconSelfMap = new BitmapImage[]
        {
            m_iconSelfDeviceOffNormalNoCloud,
            m_iconSelfDeviceOnNormalNoCloud,
            m_iconSelfDeviceOffNormalCloud,
            m_iconSelfDeviceOnNormalCloud,
        };
        private static BitmapImage[] iconMap = new BitmapImage[]
        {
            m_iconDeviceOffNormalNoCloud,
            m_iconDeviceOnNormalNoCloud,
            m_iconDeviceOffNormalCloud,
            m_iconDeviceOnNormalCloud,
        };
        private static BitmapImage[] iconGbMap = new BitmapImage[]
        {
            m_iconGbDeviceOffNormalNoCloud,
            m_iconGbDeviceOnNormalNoCloud,
            m_iconGbDeviceOffNormalCloud,
            m_iconGbDeviceOnNormalCloud,
        };
        private static BitmapImage[] iconSsMap = new BitmapImage[]
        {
            m_iconSsDeviceOffNormalNoCloud,
            m_iconSsDeviceOnNormalNoCloud,
            m_iconSsDeviceOffNormalCloud,
            m_iconSsDeviceOnNormalCloud,
        };
        private static BitmapImage[] iconNvrMap = new BitmapImage[]
        {
            m_iconNvrOffNormalNoCloud,
            m_iconNvrOnNormalNoCloud,
            m_iconNvrOffNormalCloud,
            m_iconNvrOnNormalCloud,
        };
        /// <summary>
        /// Entries 2 and 3 repeat entries 0 and 1, so for this family and the three below it the
        /// cloud bit is ignored and only online status changes the icon.
        /// </summary>
        private static BitmapImage[] iconIotYMap = new BitmapImage[]
        {
            m_iconIotYDeviceOffNormalNoCloud,
            m_iconIotYDeviceOnNormalNoCloud,
            m_iconIotYDeviceOffNormalNoCloud,
            m_iconIotYDeviceOnNormalNoCloud,
        };
        private static BitmapImage[] iconIotQMap = new BitmapImage[]
        {
            m_iconIotQDeviceOffNormalNoCloud,
            m_iconIotQDeviceOnNormalNoCloud,
            m_iconIotQDeviceOffNormalNoCloud,
            m_iconIotQDeviceOnNormalNoCloud,
        };
        private static BitmapImage[] iconIotHMap = new BitmapImage[]
        {
            m_iconIotHDeviceOffNormalNoCloud,
            m_iconIotHDeviceOnNormalNoCloud,
            m_iconIotHDeviceOffNormalNoCloud,
            m_iconIotHDeviceOnNormalNoCloud,
        };
        private static BitmapImage[] iconIotSMap = new BitmapImage[]
        {
            m_iconIotSYQDeviceOffNormalNoCloud,
            m_iconIotSYQDeviceOnNormalNoCloud,
            m_iconIotSYQDeviceOffNormalNoCloud,
            m_iconIotSYQDeviceOnNormalNoCloud,
        };
        #endregion

        #region 播放中相关
        /// <summary>
        /// These caches stay null until a SetPlayingImg call with isPlaying true loads them;
        /// _bmpPlayingNormal and _bmpPlayingHover are read and filled by both SetPlayingImg
        /// overloads.
        /// </summary>
        private static BitmapImage _bmpPlayingNormal;//播放中_默认
        private static BitmapImage _bmpAiPlayingNormal;//(AI智能+)播放中_默认
        private static BitmapImage _bmpPlayingHover;//播放中_悬浮框
        private static BitmapImage _bmpAiPlayingHover;//(AI智能+)播放中_悬浮框
        #endregion

        #endregion

        #region 设置设备树多选框是否选中
        /// <summary>
        /// 设置设备树或自建设备节点的图片-离线取消 在云 取消
        /// </summary>
        /// <param name="IsSelected">是否选中</param>
        /// <param name="type">节点类型</param>
        /// <param name="onlineStatus">是否在线</param>
        /// <param name="CloudStatus">是否在云</param>
        /// <returns></returns>
        public static ImageSource SetSelectedImg(bool IsSelected, int type, bool onlineStatus = false, bool CloudStatus = false, string deviceSource = "", int? SourceTypeFlag = null,string categoryId=null)
        {
            // 节点类型为：分组节点 = 1，云设备：直属父节点 =2，区域节点: 99
            if (type == 1 || type == 2 || type == 99)
            {
                // Node types 1, 2 and 99 all get the location icon regardless of the online,
                // cloud, source or category arguments.
                return m_iconLocationNormal;
            }
            else
            {
                // Packs the two flags into a two-bit map index, with online as bit 0 and cloud as
                // bit 1. For example online true and cloud false gives 1 + 0 = 1, the online
                // no-cloud icon; online false and cloud true gives 0 + 2 = 2, the offline cloud
                // icon. The result is always 0 to 3, inside every map.
                int cloudIndex = Convert.ToInt32(onlineStatus) + (Convert.ToInt32(CloudStatus) << 1);
                if (deviceSource == "4")//"离路"设备的dvr/nvr
                {
                    // deviceSource is compared as a string, so codes must match exactly; "04" or "
                    // 4" fall through to the later branches.
                    return iconNvrMap[cloudIndex];
                }
                else if ((deviceSource == "6" || deviceSource == "7" || deviceSource == "8" || deviceSource == "20"))//国标
                {
                    return iconGbMap[cloudIndex];
                }
                else if (deviceSource == "11")//SS类型
                {
                    return iconSsMap[cloudIndex];
                }
                else if (deviceSource == "13")//IOT类型
                {
                    // Within source "13" the icon family is chosen by categoryId, and any category
                    // other than the three named ones, including null, falls to iconIotYMap.
                    if (categoryId == CategoryId.QG)
                    {
                        return iconIotQMap[cloudIndex];
                    }
                    else if (categoryId == CategoryId.HM)
                    {
                        return iconIotHMap[cloudIndex];
                    }
                    else if (categoryId == CategoryId.SYQ)
                    {
                        return iconIotSMap[cloudIndex];
                    }
                    else
                    {
                        return iconIotYMap[cloudIndex];
                    }
                }
                else
                {
                    // Sources not matched above use the self map when SourceTypeFlag equals 1 and
                    // the general device map otherwise, including when SourceTypeFlag is null.
                    if (deviceSource == "4" || (SourceTypeFlag != null && SourceTypeFlag == 1))//自建设备的dvr/nvr
                    {
                        return iconSelfMap[cloudIndex];
                    }
                    else
                    {
                        return iconMap[cloudIndex];
                    }
                }
            }
        }

        //正在播放的图片主要是等于播放状态为true才显示出来，否则置为null
        //值等于播放状态为true，或者ai接入+设备的播放状态为true
        public static ImageSource[] SetPlayingImg(bool isSelect, string parentId, string treeType, bool isPlaying,bool isAiBind)
        {
            // The result always has two slots, the normal image at index 0 and the hover image at
            // index 1; both stay null when nothing is playing so the caller can clear the
            // indicator.
            ImageSource[] objimgs = new ImageSource[2];
            if (isPlaying == true)
            {
                // Images are loaded only on the first playing call and then reused, so later calls
                // with isPlaying true create no new bitmaps.
                if (_bmpPlayingNormal == null)
                {
                    _bmpPlayingNormal = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Playing_normal.png", UriKind.RelativeOrAbsolute));
                }
                if (_bmpPlayingHover == null)
                {
                    _bmpPlayingHover = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_Playing_hover.png", UriKind.RelativeOrAbsolute));
                }
                _bmpAiPlayingNormal = _bmpAiPlayingNormal ?? new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_AI+Nowplay_normal.png", UriKind.RelativeOrAbsolute));
                _bmpAiPlayingHover = _bmpAiPlayingHover ?? new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/Tree/iCON_AI+Nowplay_hover.png", UriKind.RelativeOrAbsolute));
                // isAiBind switches both slots to the AI images together, so normal and hover
                // always come from the same pair.
                objimgs[0] = isAiBind ? _bmpAiPlayingNormal : _bmpPlayingNormal;
                objimgs[1] = isAiBind ? _bmpAiPlayingHover : _bmpPlayingHover;
            }
            else
            {
                objimgs[0] = null;
                objimgs[1] = null;
            }
            return objimgs;
        }

        /// <summary>
        /// Sets IsChildMultCheck on the items directly in input only; their children are not
        /// visited. A null or empty collection returns without changes.
        /// </summary>
        public static void SetGroupIsMult(ObservableCollection<CameraItemVM> input, bool enable = false, string filter = null)
        {
            if (input == null || input.Count < 1)
            {
                return;
            }
            foreach (CameraItemVM item in input)
            {
                item.IsChildMultCheck = enable;
            }
        }

        /// <summary>
        /// 增加filter参数是为了区分通道设备树的问题，已确定的是下匹配规则的自建和其他来源要区分，自建是类型1，云设备是2和3，如果使用类型1会导致自建被勾选后设备没被选中的问题
        /// </summary>
        /// <param name="input"></param>
        /// <param name="enable"></param>
        /// <param name="filter"></param>
        public static void SetDeviceTreeCheckBoxEnable(ObservableCollection<CameraItemVM> input, bool enable = false, string filter = null)
        {
            // A null or empty collection ends that branch of the recursion, which is also how
            // descent stops at leaves.
            if (input == null || input.Count < 1)
            {
                return;
            }
            foreach (CameraItemVM item in input)
            {
                // With a filter, only nodes whose TreeNodeType equals the parsed filter change;
                // for example filter "1" updates type-1 nodes and leaves type-2 and type-3 nodes
                // as they were. Without a filter every node changes.
                if (!string.IsNullOrEmpty(filter))
                {
                    // The filter is parsed once per item compared, so a non-numeric filter makes
                    // Convert.ToInt32 throw FormatException on the first item.
                    if (item.TreeNodeType == Convert.ToInt32(filter))
                    {
                        item.IsCheckBoxEnable = enable;
                    }
                }
                else
                {
                    item.IsCheckBoxEnable = enable;
                }
                // Recursion continues whether or not the parent matched, so matching nodes nested
                // under non-matching ones are still updated.
                if (item.Children != null && item.Children.Count > 0)
                {
                    SetDeviceTreeCheckBoxEnable(item.Children, enable, filter);
                }
            }
        }

        /// <summary>
        /// Sets IsChecked to enable on every node at every depth, walking children depth-first.
        /// </summary>
        public static void SetDeviceTreeCheckBoxCheck(ObservableCollection<CameraItemVM> input, bool enable = false, List<string> filter = null)
        {
            if (input == null || input.Count < 1)
            {
                return;
            }
            foreach (CameraItemVM item in input)
            {
                item.IsChecked = enable;
                if (item.Children != null && item.Children.Count > 0)
                {
                    SetDeviceTreeCheckBoxCheck(item.Children, enable, filter);
                }
            }
        }

        /// <summary>
        /// Attaches newItem under the node whose id equals newItem.parentId, looking first at this
        /// level and then recursing into each child collection, and returns the same collection it
        /// was given. The attached item copies IsCheckBoxEnable from its new parent so its check
        /// box matches the branch it joins.
        /// </summary>
        public static ObservableCollection<CameraItemVM> BindReginWithGroupDataList(this ObservableCollection<CameraItemVM> treeViewModel, CameraItemVM newItem)
        {
            // Search results are attached only under a parent that is currently selected; other
            // items need only a parent with the matching id.
            if (newItem.isSearchInfo)
            {
                if (treeViewModel.Where(t => t.IsSelected && t.id == newItem.parentId.ToString()).Count() > 0)
                {
                    // SingleOrDefault throws InvalidOperationException if two nodes at this level
                    // share the id, even when only one is selected; the non-search branch uses
                    // FirstOrDefault and takes the first.
                    var needParent = treeViewModel.SingleOrDefault(t => t.id == newItem.parentId.ToString());
                    if (needParent.Children != null && needParent.Children.Count > 0)
                    {
                        // Only a selected child with the same id counts as already present here,
                        // so an unselected child with that id does not stop the add.
                        if (needParent.Children.Where(t => t.IsSelected && t.id == newItem.id.ToString()).Count() <= 0)
                        {
                            newItem.IsCheckBoxEnable = needParent.IsCheckBoxEnable;
                            needParent.Children.Add(newItem);
                        }
                    }
                    else
                    {
                        // The parent's Children must already be a collection, even if empty,
                        // because this branch adds to it without a null check.
                        newItem.IsCheckBoxEnable = needParent.IsCheckBoxEnable;
                        needParent.Children.Add(newItem);
                    }
                }
                else
                {
                    // Recursion does not stop after a match in one subtree, so parents with that
                    // id in separate branches each receive the same instance.
                    foreach (CameraItemVM item in treeViewModel)
                    {
                        if (item.Children != null && item.Children.Count > 0)
                        {
                            BindReginWithGroupDataList(item.Children, newItem);
                        }
                    }
                }
            }
            else
            {
                if (treeViewModel.Where(t => t.id == newItem.parentId.ToString()).Count() > 0)
                {
                    var needParent = treeViewModel.FirstOrDefault(t => t.id == newItem.parentId.ToString());
                    if (needParent.Children != null && needParent.Children.Count > 0)
                    {
                        // Walks down chains where the only child has an id equal to its own
                        // parentId, so the item is attached at the bottom of such a chain. For
                        // example a parent whose single child has id "5" and parentId "5" gets
                        // newItem added under that child.
                        while (needParent.Children.Count == 1 && needParent.Children[0].id == needParent.Children[0].parentId)
                        {
                            needParent = needParent.Children[0];
                        }
                        // Any child with the same id, selected or not, blocks the add, so
                        // repeating the call with the same item does not duplicate it.
                        if (needParent.Children.Where(t => t.id == newItem.id.ToString()).Count() <= 0)
                        {
                            newItem.IsCheckBoxEnable = needParent.IsCheckBoxEnable;
                            needParent.Children.Add(newItem);
                        }
                    }
                    else
                    {
                        newItem.IsCheckBoxEnable = needParent.IsCheckBoxEnable;
                        needParent.Children.Add(newItem);
                    }
                }
                else
                {
                    foreach (CameraItemVM item in treeViewModel)
                    {
                        if (item.Children != null && item.Children.Count > 0)
                        {
                            BindReginWithGroupDataList(item.Children, newItem);
                        }
                    }
                }
            }


            return treeViewModel;
        }

        /// <summary>
        /// Checks the whole current level before descending, then searches children in order
        /// depth-first, returning the first match or null. It uses FirstOrDefault, so duplicate ids
        /// at one level yield the first.
        /// </summary>
        public static CameraItemVM GetCurrentCameraItemByRegionId(ObservableCollection<CameraItemVM> ReginWithGroupData, string regionId)
        {
            CameraItemVM currSelectItem = null;
            if (ReginWithGroupData.Where(t => t.id == regionId).Count() > 0)
            {
                currSelectItem = ReginWithGroupData.FirstOrDefault(t => t.id == regionId);
            }
            else
            {
                foreach (CameraItemVM item in ReginWithGroupData)
                {
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        currSelectItem = GetCurrentCameraItemByRegionId(item.Children, regionId);

                    }
                    // The loop ends at the first subtree that yields a match, so later siblings
                    // are not searched.
                    if (currSelectItem != null)
                    {
                        break;
                    }
                }
            }
            return currSelectItem;
        }
        /// <summary>
        /// Same search shape as GetCurrentCameraItemByRegionId but matches regionCode; a null
        /// regionCode matches nodes whose regionCode is null.
        /// </summary>
        public static CameraItemVM GetCameraItemByRegionCode(ObservableCollection<CameraItemVM> ReginWithGroupData, string regionCode)
        {
            CameraItemVM currSelectItem = null;
            if (ReginWithGroupData.Where(t => t.regionCode == regionCode).Count() > 0)
            {
                currSelectItem = ReginWithGroupData.FirstOrDefault(t => t.regionCode == regionCode);
            }
            else
            {
                foreach (CameraItemVM item in ReginWithGroupData)
                {
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        currSelectItem = GetCameraItemByRegionCode(item.Children, regionCode);

                    }
                    if (currSelectItem != null)
                    {
                        break;
                    }
                }
            }
            return currSelectItem;
        }

        /// <summary>
        /// Matches realRegionCode with the same level-then-descend search, but SingleOrDefault
        /// makes two matching nodes at one level throw InvalidOperationException.
        /// </summary>
        public static CameraItemVM GetCameraItemByRealRegionCode(ObservableCollection<CameraItemVM> ReginWithGroupData, string realRegionCode)
        {
            CameraItemVM currSelectItem = null;
            if (ReginWithGroupData.Where(t => t.realRegionCode == realRegionCode).Count() > 0)
            {
                currSelectItem = ReginWithGroupData.SingleOrDefault(t => t.realRegionCode == realRegionCode);
            }
            else
            {
                foreach (CameraItemVM item in ReginWithGroupData)
                {
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        currSelectItem = GetCameraItemByRealRegionCode(item.Children, realRegionCode);

                    }
                    if (currSelectItem != null)
                    {
                        break;
                    }
                }
            }
            return currSelectItem;
        }
        /// <summary>
        /// Returns the first selected node found level by level. Two selected nodes in the same
        /// collection make SingleOrDefault throw InvalidOperationException, so this needs at most
        /// one selection per level.
        /// </summary>
        public static CameraItemVM GetSelectItem(ObservableCollection<CameraItemVM> ReginWithGroupData)
        {
            CameraItemVM currSelectItem = null;
            if (ReginWithGroupData.Where(t => t.IsSelected).Count() > 0)
            {
                currSelectItem = ReginWithGroupData.SingleOrDefault(t => t.IsSelected);
            }
            else
            {
                foreach (CameraItemVM item in ReginWithGroupData)
                {
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        currSelectItem = GetSelectItem(item.Children);
                    }
                    if (currSelectItem != null)
                    {
                        break;
                    }
                }
            }
            return currSelectItem;
        }
        /// <summary>
        /// Extension form of the id search that several helpers here delegate to; it matches on id
        /// with SingleOrDefault, so duplicate ids at one level throw.
        /// </summary>
        public static CameraItemVM GetCurrentCameraItem(this ObservableCollection<CameraItemVM> ReginWithGroupData, string id)
        {
            CameraItemVM currSelectItem = null;
            if (ReginWithGroupData.Where(t => t.id == id).Count() > 0)
            {
                currSelectItem = ReginWithGroupData.SingleOrDefault(t => t.id == id);
            }
            else
            {
                foreach (CameraItemVM item in ReginWithGroupData)
                {
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        currSelectItem = GetCurrentCameraItem(item.Children, id);
                    }
                    if (currSelectItem != null)
                    {
                        break;
                    }
                }
            }
            return currSelectItem;
        }
        /// <summary>
        /// Finds the tree node for an OrganizationDeviceItem by its id converted to string, using
        /// the same level-first, depth-first search.
        /// </summary>
        public static CameraItemVM GetCurrentCameraItem(this ObservableCollection<CameraItemVM> ReginWithGroupData, OrganizationDeviceItem organizationDeviceItem)
        {
            CameraItemVM currSelectItem = null;
            // Search nodes must also match treeNodeLevel, since the same id can appear at more
            // than one depth in search results; other nodes match on id alone.
            if (organizationDeviceItem.isSearchNode)
            {
                if (ReginWithGroupData.Where(t => t.TreeNodeLevel == organizationDeviceItem.treeNodeLevel && t.id == organizationDeviceItem.id.ToString()).Count() > 0)
                {
                    currSelectItem = ReginWithGroupData.SingleOrDefault(t => t.TreeNodeLevel == organizationDeviceItem.treeNodeLevel && t.id == organizationDeviceItem.id.ToString());
                }
                else
                {
                    foreach (CameraItemVM item in ReginWithGroupData)
                    {
                        if (item.Children != null && item.Children.Count > 0)
                        {
                            currSelectItem = GetCurrentCameraItem(item.Children, organizationDeviceItem);
                        }
                        if (currSelectItem != null)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                if (ReginWithGroupData.Where(t => t.id == organizationDeviceItem.id.ToString()).Count() > 0)
                {
                    currSelectItem = ReginWithGroupData.SingleOrDefault(t => t.id == organizationDeviceItem.id.ToString());
                }
                else
                {
                    foreach (CameraItemVM item in ReginWithGroupData)
                    {
                        if (item.Children != null && item.Children.Count > 0)
                        {
                            currSelectItem = GetCurrentCameraItem(item.Children, organizationDeviceItem);
                        }
                        if (currSelectItem != null)
                        {
                            break;
                        }
                    }
                }
            }
            return currSelectItem;
        }

        /// <summary>
        /// Behaves like the OrganizationDeviceItem overload of GetCurrentCameraItem; in the
        /// search-node branch it even descends through that overload, which applies the same
        /// matching rules.
        /// </summary>
        public static CameraItemVM GetCloudRadioCurrentCameraItem(ObservableCollection<CameraItemVM> ReginWithGroupData, OrganizationDeviceItem organizationDeviceItem)
        {
            CameraItemVM currSelectItem = null;
            if (organizationDeviceItem.isSearchNode)
            {
                if (ReginWithGroupData.Where(t => t.TreeNodeLevel == organizationDeviceItem.treeNodeLevel && t.id == organizationDeviceItem.id.ToString()).Count() > 0)
                {
                    currSelectItem = ReginWithGroupData.SingleOrDefault(t => t.TreeNodeLevel == organizationDeviceItem.treeNodeLevel && t.id == organizationDeviceItem.id.ToString());
                }
                else
                {
                    foreach (CameraItemVM item in ReginWithGroupData)
                    {
                        if (item.Children != null && item.Children.Count > 0)
                        {
                            currSelectItem = GetCurrentCameraItem(item.Children, organizationDeviceItem);
                        }
                        if (currSelectItem != null)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                if (ReginWithGroupData.Where(t => t.id == organizationDeviceItem.id.ToString()).Count() > 0)
                {
                    currSelectItem = ReginWithGroupData.SingleOrDefault(t => t.id == organizationDeviceItem.id.ToString());
                }
                else
                {
                    foreach (CameraItemVM item in ReginWithGroupData)
                    {
                        if (item.Children != null && item.Children.Count > 0)
                        {
                            currSelectItem = GetCloudRadioCurrentCameraItem(item.Children, organizationDeviceItem);
                        }
                        if (currSelectItem != null)
                        {
                            break;
                        }
                    }
                }
            }
            return currSelectItem;
        }

        /// <summary>
        /// Delegates to GetCurrentCameraItem, so the region id is matched against node id, not
        /// regionCode.
        /// </summary>
        public static CameraItemVM GetCloudRadioCurrentCameraItemByRegionId(ObservableCollection<CameraItemVM> ReginWithGroupData, string regionId)
        {
            return GetCurrentCameraItem(ReginWithGroupData, regionId);
        }

        /// <summary>
        /// Returns the first expanded node among the descendants, checking all direct children
        /// before descending; the item itself is never returned. Children must be non-null on
        /// cameraItem and on every descendant visited, since it is read without a null check.
        /// </summary>
        public static CameraItemVM GetExpandChildItem(CameraItemVM cameraItem)
        {
            var expandItem = cameraItem.Children.FirstOrDefault(p => p.IsExpand);
            if (expandItem != null)
            {
                return expandItem;
            }
            // Each child is searched fully before its next sibling, so an expanded grandchild
            // under an earlier child wins over one under a later child.
            foreach (CameraItemVM item in cameraItem.Children)
            {
                expandItem = GetExpandChildItem(item);
                if (expandItem != null)
                {
                    return expandItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds newItem under every node whose id matches newItem.parentId, at any depth, and
        /// returns the same collection. Nothing checks for an existing child, so calling twice adds
        /// the item twice.
        /// </summary>
        public static ObservableCollection<CameraItemVM> BindDeviceDataList(ObservableCollection<CameraItemVM> treeViewModel, CameraItemVM newItem)
        {
            if (newItem.isSearchInfo)
            {
                // Search items attach only to a parent exactly one TreeNodeLevel above them; for
                // example an item at level 3 with parentId "10" attaches under a level-2 node with
                // id "10" but not under a level-1 node with that id.
                if (treeViewModel.Where(t => t.TreeNodeLevel == (newItem.TreeNodeLevel - 1) && t.id == newItem.parentId.ToString()).Count() > 0)
                {
                    treeViewModel.SingleOrDefault(t => t.TreeNodeLevel == (newItem.TreeNodeLevel - 1) && t.id == newItem.parentId.ToString()).Children.Add(newItem);
                }
                // Recursion runs even after a match at this level, so every matching node at every
                // depth gets the item.
                foreach (CameraItemVM item in treeViewModel)
                {
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        BindDeviceDataList(item.Children, newItem);
                    }
                }
            }
            else
            {
                if (treeViewModel.Where(t => t.id == newItem.parentId.ToString()).Count() > 0)
                {
                    treeViewModel.SingleOrDefault(t => t.id == newItem.parentId.ToString()).Children.Add(newItem);
                }
                foreach (CameraItemVM item in treeViewModel)
                {
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        BindDeviceDataList(item.Children, newItem);
                    }
                }
            }

            return treeViewModel;
        }

        /// <summary>
        /// Works like the two-argument overload without the search-level rule, and also sets
        /// IsCheckBoxEnable on the parent that receives the item rather than on the item itself.
        /// </summary>
        public static ObservableCollection<CameraItemVM> BindDeviceDataList(ObservableCollection<CameraItemVM> treeViewModel, CameraItemVM newItem, bool isCheckBoxEnable)
        {
            if (treeViewModel.Where(t => t.id == newItem.parentId.ToString()).Count() > 0)
            {
                var needParent = treeViewModel.SingleOrDefault(t => t.id == newItem.parentId.ToString());
                needParent.IsCheckBoxEnable = isCheckBoxEnable;
                needParent.Children.Add(newItem);
            }
            foreach (CameraItemVM item in treeViewModel)
            {
                if (item.Children != null && item.Children.Count > 0)
                {
                    BindDeviceDataList(item.Children, newItem, isCheckBoxEnable);
                }
            }

            return treeViewModel;
        }

        /// <summary>
        /// 获取最大的字符长度
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static long GetMaxStringLong(List<string> input)
        {
            // Null or empty lists give 0, and null or empty entries count 0 through
            // GetStringLength. For example "ab" and "中文" measure 2 and 4, so the result is 4.
            long maxlen = 0;
            if (input == null || input.Count < 1)
            {
                return 0;
            }
            foreach (string item in input)
            {
                var itemLen = DeviceTreeFunction.GetStringLength(item);
                if (itemLen > maxlen)
                {
                    maxlen = itemLen;
                }
            }
            return maxlen;
        }
        /// <summary>
        /// 获取字符长度，单个英文字符和数字为1，单个汉字为2
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static long GetStringLength(string str)
        {
            if (string.IsNullOrEmpty(str)) { return 0; }
            long strlength = 0;
            // ASCIIEncoding replaces each character outside ASCII with '?', byte 63, so counting
            // 63 twice gives the two-per-character width. For example "ab中" becomes 97, 98, 63 and
            // measures 1 + 1 + 2 = 4; a literal question mark also becomes 63 and counts as 2.
            ASCIIEncoding ascii = new ASCIIEncoding();
            byte[] bytes = ascii.GetBytes(str);
            for (int i = 0; i <= bytes.Length - 1; i++)
            {
                if (bytes[i] == 63)
                {
                    strlength++;
                }
                strlength++;
            }
            return strlength;
        }
        /// <summary>
        /// Walks every depth and sets IsPlaying to enable on each node.
        /// </summary>
        public static void SetDeviceTreePlaying(ObservableCollection<CameraItemVM> input, bool enable, List<string> filter = null)
        {
            if (input == null || input.Count < 1)
            {
                return;
            }
            foreach (CameraItemVM item in input)
            {
                // Writes only when the value differs, so nodes already in the requested state are
                // left untouched.
                if (item.IsPlaying != enable)
                {
                    item.IsPlaying = enable;
                }
                if (item.Children != null && item.Children.Count > 0)
                {
                    SetDeviceTreePlaying(item.Children, enable, filter);
                }
            }
        }

        //判断是否包含某此关键字，true包含，false不包含
        public static bool IsContainsSpecailWord(this string groupName)
        {
            // The pattern accepts one or more hyphens, CJK characters in the range 4E00 to 9FA5,
            // digits and ASCII letters, and the method returns its negation. For example "A-1"
            // gives false and "a b" gives true because of the space. An empty string fails the
            // pattern and gives true; a null argument makes IsMatch throw ArgumentNullException.
            Regex reg = new Regex("^[-\u4E00-\u9FA50-9a-zA-Z]+$");
            if (!reg.IsMatch(groupName))
            {
                return true;
            }
            return false;
        }

        //判断是否包含不能输入的特殊字符
        public static bool IsContainsWrongWord(string groupName)
        {
            // True when '&' or '=' appears anywhere in the text; a null groupName throws
            // NullReferenceException.
            if (groupName.Contains("&") || groupName.Contains("="))
            {
                return true;
            }
            return false;
        }
        #region 区分自建设备和其他类型设备的补充函数
        public static bool CanPtzControl(string ptzAbility)
        {
            bool isCanPtz = false;
            // Only parity is tested, so "3" gives true and "2" gives false. A negative odd value
            // such as "-3" leaves remainder -1 and gives false. Non-numeric or out-of-range text
            // throws inside Int32.Parse, is caught, and gives false.
            try
            {
                //ptzAbility为新增字段，由于没有做旧缓存的兼容，故这里针对ptzAbility为空，直接返回false
                if (string.IsNullOrWhiteSpace(ptzAbility))
                {
                    return false;
                }
                //根据 ptzAbility 解开对应位数的值(左数第二位起)
                if (Int32.Parse(ptzAbility) % 2 == 1)
                {
                    return true;
                }
            }
            catch
            {
                isCanPtz = false;
            }
            return isCanPtz;
        }
        /// <summary>
        /// Resolves the device through GetCurrentDeviceItem and applies CanPtzControl to its
        /// ptzAbility; an unknown device or any exception gives false.
        /// </summary>
        public static bool CanPtzControlNew(string deviceCode, string treeType)
        {
            bool isCanPtz = false;
            try
            {
                //增加根据上层传入的treeType进行查找设备，而不是全量查找，减少界面上的对应的不同类型设备的缓存对比效率
                var currDeviceItem = GetCurrentDeviceItem(deviceCode, treeType);
                if (currDeviceItem != null)
                {
                    return CanPtzControl(currDeviceItem.ptzAbility);
                }
            }
            catch
            {
                isCanPtz = false;
            }
            return isCanPtz;
        }
        public static bool CanFocusControlNew(string deviceCode, string treeType)
        {
            bool isCanPtz = false;
            try
            {
                //增加根据上层传入的treeType进行查找设备，而不是全量查找，减少界面上的对应的不同类型设备的缓存对比效率
                var currDeviceItem = GetCurrentDeviceItem(deviceCode, treeType);
                if (currDeviceItem != null)
                {
                    // Reuses the parity rule of CanPtzControl on focalFlag, so any odd flag value
                    // enables focus control.
                    return CanPtzControl(currDeviceItem.focalFlag);
                }
                return false;
            }
            catch
            {
                isCanPtz = false;
            }
            return isCanPtz;
        }
        public static bool CanZoomControlNew(string deviceCode, string treeType)
        {
            bool isCanPtz = false;
            try
            {
                //增加根据上层传入的treeType进行查找设备，而不是全量查找，减少界面上的对应的不同类型设备的缓存对比效率
                var currDeviceItem = GetCurrentDeviceItem(deviceCode, treeType);
                if (currDeviceItem != null)
                {
                    // Same parity rule applied to zoomFlag.
                    return CanPtzControl(currDeviceItem.zoomFlag);
                }
                return false;
            }
            catch
            {
                isCanPtz = false;
            }
            return isCanPtz;
        }
        public static bool CanSpeedControlNew(string deviceCode, string treeType, string deviceSource)
        {
            bool isCanPtz = false;
            try
            {
                //增加根据上层传入的treeType进行查找设备，而不是全量查找，减少界面上的对应的不同类型设备的缓存对比效率
                var currDeviceItem = GetCurrentDeviceItem(deviceCode, treeType);
                if (currDeviceItem != null)
                {
                    // Unlike the other checks, speed is enabled only when speedAbility is exactly
                    // "1"; "3" or "01" give false.
                    return currDeviceItem.speedAbility == "1";
                }
                return false;
            }
            catch
            {
                isCanPtz = false;
            }
            return isCanPtz;
        }
        /// <summary>
        /// Any non-blank value other than exactly "0" enables voice, so "1" and "2" both give true.
        /// </summary>
        public static bool CanVoicecall(string voicePlayFlag)
        {
            //voicePlayFlag为新增字段，由于没有做旧缓存的兼容，故这里针对voicePlayFlag为空，直接返回false
            if (string.IsNullOrWhiteSpace(voicePlayFlag) || voicePlayFlag == "0")
            {
                return false;
            }

            return true;
        }
        public static bool CanVoicecall(string deviceCode, string treeType)
        {
            bool isCanPtz = false;
            try
            {
                //增加根据上层传入的treeType进行查找设备，而不是全量查找，减少界面上的对应的不同类型设备的缓存对比效率
                var currDeviceItem = GetCurrentDeviceItem(deviceCode, treeType);
                if (currDeviceItem != null)
                {
                    // Only devices whose sourceTypeFlag is 1 can use voice; a null flag also
                    // compares unequal to 1 and gives false.
                    if (currDeviceItem.sourceTypeFlag != 1)
                    {
                        return false;
                    }
                    return CanVoicecall(currDeviceItem.voicePlayFlag);
                }
                return false;
            }
            catch
            {
                isCanPtz = false;
            }
            return isCanPtz;
        }
        /// <summary>
        /// 查询设备的绑定来源状态
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="treeType"></param>
        /// <returns>0未绑定，1已通道绑定，2车云绑定</returns>
        public static int DeviceBindInfo(string deviceCode, string treeType)
        {
            // A found device with a null sourceTypeFlag makes .Value throw
            // InvalidOperationException, which is caught, so the result is 0, the same as for an
            // unknown device.
            try
            {
                var deviceItem = GetCurrentDeviceItem(deviceCode, treeType);
                if (deviceItem != null)
                {
                    return deviceItem.sourceTypeFlag.Value;
                }
                return 0;
            }
            catch { }
            return 0;
        }
        /// <summary>
        /// 通过设备码返回对应的设备对象
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        public static DeviceItem GetCurrentDeviceItem(string deviceCode, string treeType)
        {
            // treeType picks which store is tried first: "1" CusDeviceMgr.GetDevice, "2"
            // CusDeviceMgr.GetCusDevice, "3" ShareDeviceMgr, "4" GroupDataMgr; any other value,
            // including null, runs the whole chain.
            DeviceItem currDeviceItem = null;
            switch (treeType)
            {
                case "1"://通道设备树
                    currDeviceItem = CusDeviceMgr.GetDevice(deviceCode);
                    break;
                case "2"://自建设备树
                    currDeviceItem = CusDeviceMgr.GetCusDevice(deviceCode);
                    break;
                case "3"://分享设备树
                    currDeviceItem = ShareDeviceMgr.GetDevice(deviceCode);
                    break;
                case "4"://围观的设备
                    currDeviceItem = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
                    break;

                default:
                    currDeviceItem = CusDeviceMgr.GetDevice(deviceCode);//先查找自己的，其次是自建的
                    if (currDeviceItem == null)
                    {
                        currDeviceItem = CusDeviceMgr.GetCusDevice(deviceCode);
                        if (currDeviceItem == null)
                        {
                            currDeviceItem = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
                            if (currDeviceItem == null)//然后是围观的
                            {
                                currDeviceItem = ShareDeviceMgr.GetDevice(deviceCode);//最后全量查找结束
                            }
                        }
                    }
                    break;
            }
            // A miss in the chosen store falls back to all four stores in fixed order, so a device
            // is found whatever treeType was passed; treeType only decides which store wins when a
            // code exists in more than one.
            if (currDeviceItem == null)
            {
                currDeviceItem = CusDeviceMgr.GetDevice(deviceCode);//先查找自己的，其次是自建的
                if (currDeviceItem == null)
                {
                    currDeviceItem = CusDeviceMgr.GetCusDevice(deviceCode);
                    if (currDeviceItem == null)
                    {
                        currDeviceItem = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
                        if (currDeviceItem == null)//然后是围观的
                        {
                            currDeviceItem = ShareDeviceMgr.GetDevice(deviceCode);//最后全量查找结束
                        }
                    }
                }
            }
            return currDeviceItem;
        }
        #endregion

        #region 围观组对象转换
        /// <summary>
        /// Returns null for null input; otherwise a new MyGroupItem whose device list is always
        /// non-null, empty when the input list is null.
        /// </summary>
        public static MyGroupItem ConvertToMyGroupItem(CloudRadioMyGroupItem inputModel)
        {
            if (inputModel == null)
            {
                return null;
            }
            var myGroup = new MyGroupItem();
            myGroup.myGroupDeviceModelList = new List<NetDataDeviceList>();
            myGroup.groupId = inputModel.groupId;
            myGroup.groupName = inputModel.groupName;
            myGroup.deviceCount = inputModel.deviceCount;
            myGroup.hasChildren = inputModel.hasChildren;
            myGroup.hasExpand = inputModel.hasExpand;

            if (inputModel.myGroupDeviceModelList != null)
            {
                // Only seven fields are copied per device; other DeviceModel fields are not
                // carried into NetDataDeviceList.
                foreach (DeviceModel newItem in inputModel.myGroupDeviceModelList)
                {
                    var newItemTmp = new NetDataDeviceList();
                    newItemTmp.deviceCode = newItem.deviceCode;
                    newItemTmp.deviceName = newItem.deviceName;
                    newItemTmp.deviceModel = newItem.deviceModel;
                    newItemTmp.longitude = newItem.longitude;
                    newItemTmp.latitude = newItem.latitude;
                    newItemTmp.onlineStatus = newItem.onlineStatus;
                    newItemTmp.videoIsDisable = newItem.videoIsDisable;
                    myGroup.myGroupDeviceModelList.Add(newItemTmp);
                }
            }

            return myGroup;
        }
        #endregion
        #region 加载处理逻辑更改
        /// <summary>
        /// 把加载的状态变成显示字符串
        /// 加载中, 加载更多, 重新加载
        /// </summary>
        /// <param name="op"></param>
        /// <returns></returns>
        public static string OpString(AddGroupModel.LoadOpetion op)
        {
            // Maps each load state to the label text that SetLoadingLast and LoadAgain also
            // compare against DisplayName.
            switch (op)
            {
                case AddGroupModel.LoadOpetion.Loading:
                    return "加载中";
                case AddGroupModel.LoadOpetion.LoadMore:
                    return "加载更多";
                case AddGroupModel.LoadOpetion.Reload:
                    return "重新加载";
            }
            // An enum value outside the three cases is logged and shown as the loading text rather
            // than throwing.
            LogHelper.WriteLog("出现未知加载状态");
            return "加载中";
        }

        /// <summary>
        /// Keeps the first loading node (TreeNodeType 100) at the end of Children with the
        /// load-more label, creating one when none exists. A null or empty collection returns
        /// without adding a node.
        /// </summary>
        public static void SetLoadingLast(this ObservableCollection<CameraItemVM> Children, bool isCheckBoxEnable = false)
        {
            if (Children == null || Children.Count < 1)
            {
                return;
            }
            int loadingCount = Children.Where(t => t.TreeNodeType == 100).Count();
            if (loadingCount < 1)
            {
                // The new node takes parentId and treeType from the first existing child, because
                // none are passed here.
                BuildLoadingItem(Children, null, null, isCheckBoxEnable);
                return;
            }
            // Only the first loading node is relabelled and moved; any others stay where they are.
            CameraItemVM item = Children.Where(t => t.TreeNodeType == 100).FirstOrDefault();
            if (item.DisplayName != "加载更多")
            {
                item.DisplayName = "加载更多";
                item.IsLoadingImgGif = false;
            }
            // For example, with five children and the loading node at index 2, Move shifts it to
            // index 4; a node already last is not moved.
            int itemIndex = Children.IndexOf(item);
            if (itemIndex != Children.Count - 1)
            {
                Children.Move(itemIndex, (Children.Count - 1));
            }
        }

        /// <summary>
        /// 移除加载对接
        /// </summary>
        /// <param name="Children"></param>
        public static void RemoveLoadingItem(this ObservableCollection<CameraItemVM> Children)
        {
            // Removes every loading node at this level only; null, empty or placeholder-free
            // collections are left unchanged.
            if (Children == null || Children.Count < 1)
            {
                return;
            }
            int loadingCount = Children.Where(t => t.TreeNodeType == 100).Count();
            if (loadingCount < 1)
            {
                return;
            }
            // The matches are collected first because removing from Children while enumerating it
            // would throw InvalidOperationException.
            List<CameraItemVM> matchItem = new List<CameraItemVM>();
            Children.Where(t => t.TreeNodeType == 100).ToList().ForEach(t =>
            {
                matchItem.Add(t);
            });
            foreach (CameraItemVM item in matchItem)
            {
                Children.Remove(item);
            }
        }
        /// <summary>
        /// 重新加载
        /// </summary>
        /// <param name="Children"></param>
        /// <param name="isCheckBoxEnable"></param>
        public static void LoadAgain(this ObservableCollection<CameraItemVM> Children, bool isCheckBoxEnable = false)
        {
            // Relabels the first loading node for a retry and stops its animation; it never adds a
            // node, so a collection without one is left unchanged.
            if (Children == null || Children.Count < 1)
            {
                return;
            }
            int loadingCount = Children.Where(t => t.TreeNodeType == 100).Count();
            if (loadingCount < 1)
            {
                return;
            }
            CameraItemVM item = Children.Where(t => t.TreeNodeType == 100).FirstOrDefault();
            if (item.DisplayName != "重新加载")
            {
                item.DisplayName = "重新加载";
                item.IsLoadingImgGif = false;
            }
        }
        /// <summary>
        /// parentId and treeType come from the arguments when given, else from the first child,
        /// else empty. For example, with no arguments and a first child whose parentId is "7", the
        /// new node's parentId is "7". The node is created by TreeDataManager and appended at the
        /// end.
        /// </summary>
        public static void BuildLoadingItem(ObservableCollection<CameraItemVM> Children, string inputParendId = null, string inputTreeType = null, bool isCheckBoxEnable = false)
        {
            if (Children == null)
            {
                Children = new ObservableCollection<CameraItemVM>();
            }
            string parendId = inputParendId ?? Children.FirstOrDefault()?.parentId ?? "";
            string treeType = inputTreeType ?? Children.FirstOrDefault()?.treeType ?? "";
            var loadingItem = TreeDataManager.Instance().CreatIsLoadingMoreNode(parendId, treeType);
            // In check-box trees the loading node also gets an enabled check box and the
            // empty-message flag.
            if (isCheckBoxEnable)
            {
                loadingItem.IsShowMoreEmptyAtMessageBox = true;
                loadingItem.IsCheckBoxEnable = true;
            }
            Children.Add(loadingItem);

        }
        /// <summary>
        /// Builds a node not attached to any tree from a user record; a null record yields a
        /// CameraItemVM with default values.
        /// </summary>
        public static CameraItemVM CameraItemInfo(UserInfor userInfor)
        {
            CameraItemVM item = new CameraItemVM();
            if (userInfor != null)
            {
                item.id = userInfor.uid;
                item.onlineStatus = userInfor.onlineStatus;
                item.DisplayName = userInfor.currentDevice;
                item.treeType = userInfor.treeType;
                // A blank deviceSource becomes 0; any other text must parse as an integer, or
                // Convert.ToInt32 throws FormatException.
                item.deviceSource = !string.IsNullOrWhiteSpace(userInfor.deviceSource) ? Convert.ToInt32(userInfor.deviceSource) : 0;
                item.fwVersion = userInfor.fwVersion;
                item.SourceTypeFlag = userInfor.deviceBind;
                item.videoIsDisable = userInfor.videoIsDisable;
            }
            return item;
        }
        #endregion
        #endregion


        // members carried over from DeviceTreeFunction.2.cs, a repeat of this class left out of the build



        /// <summary>
        /// 设置正在播放的图标
        /// </summary>
        /// <param name="isSelect"></param>
        /// <param name="parentId"></param>
        /// <param name="treeType">1.自接入设备2.组网设备3.共享设备</param>
        /// <returns></returns>
        public static ImageSource[] SetPlayingImg(bool isSelect, string parentId, string treeType, bool isPlaying)
        {
            // Returns the normal and hover playing images, or two nulls when not playing; the
            // images are loaded on the first playing call and kept in the shared fields.
            ImageSource[] imgSources = new ImageSource[2];
            if (isPlaying)
            {
                if (_bmpPlayingNormal == null)
                {
                    _bmpPlayingNormal = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Nowplay-normal.png", UriKind.RelativeOrAbsolute));
                }
                if (_bmpPlayingHover == null)
                {
                    _bmpPlayingHover = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Nowplay-hover.png", UriKind.RelativeOrAbsolute));
                }
                imgSources[0] = _bmpPlayingNormal;
                imgSources[1] = _bmpPlayingHover;
            }
            else
            {
                imgSources[0] = null;
                imgSources[1] = null;
            }
            return imgSources;
        }
    }
}
