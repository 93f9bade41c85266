/*
 * Provides static helpers for a WPF device tree built from CameraItemVM nodes, each of which holds
 * an ObservableCollection of Children. Icon selection maps a node's type, online flag, cloud flag
 * and source codes to one of a fixed set of BitmapImage instances. Those images are loaded once
 * from the skin directory when the type initializes. Lookup helpers check the current collection
 * first and then descend depth-first into each child's Children, while the bind helpers insert a
 * new node under its matching parent in place and return the same root collection. Capability
 * checks resolve a device code through GetCurrentDeviceItem and test flag strings, and the
 * loading-node helpers manage the node with TreeNodeType 100 at the end of a child list.
 */
namespace CyveNo.Function {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using CyveNo.ViewModels;
    using System.Windows.Media.Imaging;
    using DrareTra.Helpers;
    using System.Text.RegularExpressions;
    using IModelDataHandle.ResponseModel;
    using CyveNo.Models.DataModel.TreeView;

    /// <summary>
    /// Holds only static members. The icon properties below are created when the type first
    /// initializes, before any static member is used.
    /// </summary>
    public class DeviceTreeFunction
    {
        #region 成员变量

        /// <summary>
        /// Each icon path is SkinHelper.getDirecotryPrefix() plus a relative path under /Tree, so
        /// the prefix must be usable at type initialization. An exception thrown there surfaces as
        /// a TypeInitializationException on first use of any static member of this class.
        /// </summary>
        public static BitmapImage m_iconLocationNormal { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_location_online_normal.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// The self-device, NVR, plain, Gb and Ss groups each have four variants: online or offline
        /// crossed with cloud or no cloud. These are the four columns that SetSelectedImg fills for
        /// each row.
        /// </summary>
        public static BitmapImage m_iconSelfDeviceOnNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Self_Divers_online_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSelfDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Self_Divers_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSelfDeviceOffNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Self_Divers_offline_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSelfDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Self_Divers_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconNvrOnNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_nvr_online_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconNvrOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_nvr_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconNvrOffNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_nvr_offline_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconNvrOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_nvr_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconDeviceOnNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_online_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconDeviceOffNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_offline_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconGbDeviceOnNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_gb_online_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconGbDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_gb_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconGbDeviceOffNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_gb_offline_normal-hascloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconGbDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_gb_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        public static BitmapImage m_iconSsDeviceOnNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_ss_online_normal-cloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSsDeviceOnNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_ss_online_normal-nocloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSsDeviceOffNormalCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_ss_offline_normal-cloud.png", UriKind.RelativeOrAbsolute));
        public static BitmapImage m_iconSsDeviceOffNormalNoCloud { get; private set; } = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Tree/iCON_Divers_ss_offline_normal-nocloud.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Playing-state icons are created lazily by SetPlayingImg on its first playing request and
        /// reused on every later call.
        /// </summary>
        private static BitmapImage _bmpPlayingNormal;     //正在播放
        private static BitmapImage _bmpPlayingHover;     //正在播放

        #endregion

        #region 成员方法

        /// <summary>
        /// Chooses the tree icon for a node. Types 1, 2 and 99 always get the location icon. Any
        /// other type picks a row from the source codes and a column from the two status bits.
        /// </summary>
        public static ImageSource SetSelectedImg(bool IsSelected, int type, bool onlineStatus, bool CloudStatus, string deviceSource = "", int? SourceTypeFlag = null)
        {
            /**
             * 1-区(正在使用)
             * 2-组
             * 3-设备
             * 99-区 autobind
             */

            //新规则：  1011
            //使用位运算：左移 + 按位或
            //对应：图标含义，对应数组下标  
            //00 ： 离线，无云台 -- 0
            //01 ： 在线，无云台 -- 1
            //10 ： 离线，有云台 -- 2
            //11 ： 在线，有云台 -- 3
            BitmapImage[][] iconSourceTable = new BitmapImage[5][] 
            {
                new BitmapImage[4], // 默认 $SourceTypeFlag$
                new BitmapImage[4], // 自接入设备 $SourceTypeFlag$ = 1
                new BitmapImage[4], // NVR设备 // $deviceSource$=4
                new BitmapImage[4], // Gb设备 // $deviceSource$ in (6,7,8)
                new BitmapImage[4] // Ss设备 // $deviceSource$ = 11
            };

            // The table is rebuilt on every call, but it only references the shared static images,
            // so no bitmap is loaded here.
            iconSourceTable[0][0] = m_iconDeviceOffNormalNoCloud;
            iconSourceTable[0][1] = m_iconDeviceOnNormalNoCloud;
            iconSourceTable[0][2] = m_iconDeviceOffNormalCloud;
            iconSourceTable[0][3] = m_iconDeviceOnNormalCloud;

            iconSourceTable[1][0] = m_iconSelfDeviceOffNormalNoCloud;
            iconSourceTable[1][1] = m_iconSelfDeviceOnNormalNoCloud;
            iconSourceTable[1][2] = m_iconSelfDeviceOffNormalCloud;
            iconSourceTable[1][3] = m_iconSelfDeviceOnNormalCloud;

            iconSourceTable[2][0] = m_iconNvrOffNormalNoCloud;
            iconSourceTable[2][1] = m_iconNvrOnNormalNoCloud;
            iconSourceTable[2][2] = m_iconNvrOffNormalCloud;
            iconSourceTable[2][3] = m_iconNvrOnNormalCloud;

            iconSourceTable[3][0] = m_iconGbDeviceOffNormalNoCloud;
            iconSourceTable[3][1] = m_iconGbDeviceOnNormalNoCloud;
            iconSourceTable[3][2] = m_iconGbDeviceOffNormalCloud;
            iconSourceTable[3][3] = m_iconGbDeviceOnNormalCloud;

            iconSourceTable[4][0] = m_iconSsDeviceOffNormalNoCloud;
            iconSourceTable[4][1] = m_iconSsDeviceOnNormalNoCloud;
            iconSourceTable[4][2] = m_iconSsDeviceOffNormalCloud;
            iconSourceTable[4][3] = m_iconSsDeviceOnNormalCloud;

            ImageSource src;
            switch (type)
            {
                case 1: case 2: case 99:
                    src = m_iconLocationNormal;
                    break;
                default:
                    // Column index is the online bit plus the cloud bit shifted left. Example:
                    // online true with cloud false gives 1 + (0 << 1) = 1, and online false with
                    // cloud true gives 0 + (1 << 1) = 2.
                    var sourceIndex = Convert.ToInt32(onlineStatus) + (Convert.ToInt32(CloudStatus) << 1);
                    int currentIndex;
                    // Source codes are checked in this order: "4" selects the NVR row, "6", "7" or
                    // "8" the Gb row, and "11" the Ss row. Only when none of these match does
                    // SourceTypeFlag 1 select the self-device row, and everything else, including
                    // a null flag or empty source, falls to row 0. Comparison is exact string
                    // equality, so "04" matches nothing. Example: source "7", online, with cloud
                    // gives row 3, column 3.
                    if (deviceSource == "4") currentIndex = 2;
                    else if (deviceSource == "6" || deviceSource == "7" || deviceSource == "8") currentIndex = 3;
                    else if (deviceSource == "11") currentIndex = 4;
                    else if (deviceSource != "4" && SourceTypeFlag == 1) currentIndex = 1;
                    else currentIndex = 0;
                    // Both indices stay in range for every input: the row is always 0 to 4 and the
                    // column 0 to 3.
                    src = iconSourceTable[currentIndex][sourceIndex];
                    break;
            }
            return src;
        }

        /// <summary>
        /// 设置正在播放的图标
        /// </summary>
        /// <param name="isSelect"></param>
        /// <param name="parentId"></param>
        /// <param name="treeType">1.自接入设备2.组网设备3.共享设备</param>
        /// <returns></returns>
        public static ImageSource[] SetPlayingImg(bool isSelect, string parentId, string treeType, bool isPlaying)
        {
            // Index 0 holds the normal image and index 1 the hover image. Both are null when the
            // node is not playing, so callers always receive a two-element array.
            ImageSource[] imgSources = new ImageSource[2];
            if (isPlaying)
            {
                // Because creation is lazy, the skin prefix for these two images is read on the
                // first playing request rather than at type initialization.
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

        /// <summary>
        /// Sets IsChildMultCheck on the items of this one level only; it does not descend into
        /// Children. A null or empty collection is a no-op.
        /// </summary>
        public static void SetGroupIsMult(ObservableCollection<CameraItemVM> input, bool enable, string filter = null)
        {
            if (input == null || input.Count < 1)
            {
                return;
            }
            foreach (var item in input)
            {
                item.IsChildMultCheck = enable;
            }
        }

        /// <summary>
        /// 显示/隐藏组和设备树上的checkbox
        /// </summary>
        /// <param name="input"></param>
        /// <param name="enable"></param>
        public static void SetDeviceTreeCheckBoxEnable(ObservableCollection<CameraItemVM> input, bool enable, string filter = null)
        {
            // A null or empty collection ends this branch of the recursion. When filter is
            // non-empty, it is parsed with Convert.ToInt32 once per node, and only nodes whose
            // TreeNodeType equals that number change. A non-numeric filter throws FormatException.
            if (input == null || input.Count < 1)
            {
                return;
            }

            foreach (var item in input)
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    if (item.TreeNodeType == Convert.ToInt32(filter))
                    {
                        item.IsCheckBoxEnable = enable;
                    }
                }
                else
                {
                    item.IsCheckBoxEnable = enable;
                }
                // Recursion runs whether or not this node matched the filter, so nodes of the
                // filtered type are updated at every depth.
                if (item.Children != null && item.Children.Count > 0)
                {
                    SetDeviceTreeCheckBoxEnable(item.Children, enable, filter);
                }
            }
        }

        /// <summary>
        /// Sets IsChecked to the given value on every node at every depth, visiting depth-first.
        /// The filter list is passed down the recursion.
        /// </summary>
        public static void SetDeviceTreeCheckBoxCheck(ObservableCollection<CameraItemVM> input, bool enable, List<string> filter = null)
        {
            if (input == null || input.Count < 1)
            {
                return;
            }

            foreach (var item in input)
            {
                item.IsChecked = enable;

                if (item.Children != null && item.Children.Count > 0)
                {
                    SetDeviceTreeCheckBoxCheck(item.Children, enable, filter);
                }
            }
        }
        /// <summary>
        /// 将设备绑定到Tree上
        /// </summary>
        /// <param name="treeViewModel"></param>
        /// <param name="newItem"></param>
        /// <returns></returns>
        public static ObservableCollection<CameraItemVM> BindReginWithGroupDataList(ObservableCollection<CameraItemVM> treeViewModel, CameraItemVM newItem)
        {
            // Inserts newItem under the node whose id equals newItem.parentId as text, editing the
            // tree in place. Levels without a matching parent pass the work to every child's
            // Children. Items flagged isSearchInfo also require the parent to be selected.
            if (newItem.isSearchInfo)
            {
                // The existence test requires a selected node with the parent id. The fetch on the
                // next line uses SingleOrDefault, which throws InvalidOperationException if two
                // nodes at this level share that id.
                if (treeViewModel.Where(t => t.IsSelected && t.id == newItem.parentId.ToString()).Count() > 0)  // 判断父节点是否存在
                {
                     var dddd = treeViewModel.SingleOrDefault(t => t.id == newItem.parentId.ToString());
                    if (dddd.Children != null && dddd.Children.Count > 0)
                    {
                        // For search items, only a selected child with the same id counts as
                        // already present under this parent.
                        if (dddd.Children.Where(t => t.IsSelected && t.id == newItem.id.ToString()).Count() <= 0)
                        {
                            // The new node copies the parent's checkbox visibility, so a checkbox
                            // shown on the parent is shown on the new child as well.
                            newItem.IsCheckBoxEnable = dddd.IsCheckBoxEnable;

                            dddd.Children.Add(newItem);
                        }

                    }
                    else
                    {
                        newItem.IsCheckBoxEnable = dddd.IsCheckBoxEnable;

                        dddd.Children.Add(newItem);
                    }
                }
                else {

                    // No matching parent at this level, so every subtree is searched. Recursive
                    // return values are ignored because insertion happens in place. Each subtree
                    // that holds a matching parent receives newItem.
                    foreach (var item in treeViewModel)
                    {
                        if (item.Children != null && item.Children.Count > 0)
                        {
                            BindReginWithGroupDataList(item.Children, newItem);
                        }
                    }
                }
            }
            else {
                // Non-search items match the parent on id alone, whatever its selection state.
                if (treeViewModel.Where(t => t.id == newItem.parentId.ToString()).Count() > 0)  // 判断父节点是否存在
                {
                     var dddd = treeViewModel.SingleOrDefault(t => t.id == newItem.parentId.ToString());
                    if (dddd.Children != null && dddd.Children.Count > 0)
                    {
                        // Here the duplicate check also uses id alone, so binding the same id
                        // twice under one parent adds it only once.
                        if (dddd.Children.Where(t => t.id == newItem.id.ToString()).Count() <= 0)// 判断节点是否存在
                        {
                            newItem.IsCheckBoxEnable = dddd.IsCheckBoxEnable;

                            dddd.Children.Add(newItem);
                        }


                    }
                    else
                    {
                        newItem.IsCheckBoxEnable = dddd.IsCheckBoxEnable;

                        dddd.Children.Add(newItem);

                    }
                }
                else
                {

                    foreach (var item in treeViewModel)
                    {
                        if (item.Children != null && item.Children.Count > 0)
                        {
                            BindReginWithGroupDataList(item.Children, newItem);
                        }
                    }
                }

            }


            // The returned collection is the argument itself.
            return treeViewModel;
        }

        /// <summary>
        /// 通过RegionId查找指定的CameraItemVM
        /// </summary>
        /// <param name="ReginWithGroupData">ReginWithGroupData</param>
        /// <param name="regionId">regionId</param>
        /// <returns></returns>
        public static CameraItemVM GetCurrentCameraItemByRegionId(ObservableCollection<CameraItemVM> ReginWithGroupData, string regionId)
        {
            // Nodes are matched on their id field against regionId. This level is checked first,
            // and FirstOrDefault takes the first match when siblings share an id. Otherwise each
            // child's subtree is searched in order.
            CameraItemVM selectCamera = null;
            if (ReginWithGroupData.Where(t => t.id == regionId).Count() > 0)
            {
                selectCamera = ReginWithGroupData.Where(t => t.id == regionId).FirstOrDefault();
            }
            else
            {
                foreach (var camera in ReginWithGroupData)
                {
                    if (camera.Children != null && camera.Children.Count > 0)
                    {
                        selectCamera = GetCurrentCameraItemByRegionId(camera.Children, regionId);
                    }
                    // selectCamera is reassigned for each child, so the break must follow each
                    // call; otherwise a later null result would overwrite an earlier hit.
                    if (selectCamera != null)
                    {
                        break;
                    }
                }
            }
            return selectCamera;
        }

        /// <summary>
        /// 通过RegionCode查找指定的CameraItemVM
        /// </summary>
        /// <param name="ReginWithGroupData">ReginWithGroupData</param>
        /// <param name="regionCode">regionCode</param>
        /// <returns></returns>
        public static CameraItemVM GetCameraItemByRegionCode(ObservableCollection<CameraItemVM> ReginWithGroupData, string regionCode)
        {
            // Uses the same level-first search on regionCode, but with SingleOrDefault, so two
            // siblings carrying the same code throw InvalidOperationException. A null regionCode
            // matches nodes whose regionCode is null.
            CameraItemVM selectCamera =null ;
            if (ReginWithGroupData.Where(t => t.regionCode == regionCode).Count() > 0)
            {
                selectCamera = ReginWithGroupData.Where(t => t.regionCode == regionCode).SingleOrDefault();
            }
            else
            {
                foreach (var camera in ReginWithGroupData)
                {
                    if (camera.Children != null && camera.Children.Count > 0)
                    {
                        selectCamera = GetCameraItemByRegionCode(camera.Children, regionCode);
                    }
                    if (selectCamera != null)
                    {
                        break;
                    }
                }
            }
            return selectCamera;
        }

        /// <summary>
        /// 根据地区编码查询地区信息
        /// </summary>
        /// <param name="ReginWithGroupData">设备数据</param>
        /// <param name="realRegionCode">地区编码</param>
        /// <returns></returns>
        public static CameraItemVM GetCameraItemByRealRegionCode(ObservableCollection<CameraItemVM> ReginWithGroupData, string realRegionCode)
        {
            // Matches realRegionCode in the same order. A match inside an earlier sibling's
            // subtree wins over one inside a later sibling's subtree.
            CameraItemVM selectCamera = null;
            if (ReginWithGroupData.Where(t => t.realRegionCode == realRegionCode).Count() > 0)
            {
                selectCamera = ReginWithGroupData.Where(t => t.realRegionCode == realRegionCode).SingleOrDefault();
            }
            else
            {
                foreach (var camera in ReginWithGroupData)
                {
                    if (camera.Children != null && camera.Children.Count > 0)
                    {
                        selectCamera = GetCameraItemByRealRegionCode(camera.Children, realRegionCode);
                    }
                    if (selectCamera != null)
                    {
                        break;
                    }
                }
            }
            return selectCamera;
        }
        /// <summary>
        /// 通过查询选中的数据
        /// </summary>
        /// <param name="ReginWithGroupData">ReginWithGroupData</param>
        /// <returns></returns>
        public static CameraItemVM GetSelectItem(ObservableCollection<CameraItemVM> ReginWithGroupData)
        {
            // SingleOrDefault throws if two siblings both have IsSelected set. A selected node in
            // this collection is returned before any descendant is examined.
            CameraItemVM selectCamera = null;
            if (ReginWithGroupData.Where(t => t.IsSelected).Count() > 0)
            {
                selectCamera = ReginWithGroupData.Where(t => t.IsSelected).SingleOrDefault();
            }
            else
            {
                foreach (var camera in ReginWithGroupData)
                {
                    if (camera.Children != null && camera.Children.Count > 0)
                    {
                        selectCamera = GetSelectItem(camera.Children);
                    }
                    if (selectCamera != null)
                    {
                        break;
                    }
                }
            }
            return selectCamera;
        }

        /// <summary>
        /// 通过节点Id查找指定的CameraItemVM
        /// </summary>
        /// <param name="ReginWithGroupData">ReginWithGroupData</param>
        /// <param name="id">id</param>
        /// <returns></returns>
        public static CameraItemVM GetCurrentCameraItem(ObservableCollection<CameraItemVM> ReginWithGroupData, string id)
        {
            // Finds a node by id, checking this collection first and then each child's subtree in
            // order. Returns null when the id is absent everywhere, and throws if two siblings
            // share it.
            CameraItemVM selectCamera = null;
            if (ReginWithGroupData.Where(t => t.id == id).Count() > 0)
            {
                selectCamera = ReginWithGroupData.Where(t => t.id == id).SingleOrDefault();
            }
            else
            {
                foreach (var camera in ReginWithGroupData)
                {
                    if (camera.Children != null && camera.Children.Count > 0)
                    {
                        selectCamera = GetCurrentCameraItem(camera.Children, id);
                    }
                    if (selectCamera != null)
                    {
                        break;
                    }
                }
            }

            return selectCamera;
        }

        /// <summary>
        /// 通过节点Id查找指定的CameraItemVM
        /// </summary>
        /// <param name="ReginWithGroupData">ReginWithGroupData</param>
        /// <param name="organizationDeviceItem">organizationDeviceItem</param>
        /// <returns></returns>
        public static CameraItemVM GetCurrentCameraItem(ObservableCollection<CameraItemVM> ReginWithGroupData, CyveNo.Device.OrganizationDeviceItem organizationDeviceItem)
        {
            CameraItemVM selectCamera = null;
            // Search-result nodes must match both TreeNodeLevel and id, so a node with the same id
            // at a different level is skipped. Other nodes match on the id text alone.
            if (organizationDeviceItem.isSearchNode)
            {
                if (ReginWithGroupData.Where(t => t.TreeNodeLevel == organizationDeviceItem.treeNodeLevel && t.id == organizationDeviceItem.id.ToString()).Count() > 0)
                {
                    selectCamera = ReginWithGroupData.Where(t => t.TreeNodeLevel == organizationDeviceItem.treeNodeLevel && t.id == organizationDeviceItem.id.ToString()).SingleOrDefault();
                }
                else
                {
                    // Both branches recurse into this same overload, so the isSearchNode rule
                    // applies at every depth.
                    foreach (var camera in ReginWithGroupData)
                    {
                        if (camera.Children != null && camera.Children.Count > 0)
                        {
                            selectCamera = GetCurrentCameraItem(camera.Children, organizationDeviceItem);
                        }
                        if (selectCamera != null)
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
                    selectCamera = ReginWithGroupData.Where(t => t.id == organizationDeviceItem.id.ToString()).SingleOrDefault();
                }
                else
                {
                    foreach (var camera in ReginWithGroupData)
                    {
                        if (camera.Children != null && camera.Children.Count > 0)
                        {
                            selectCamera = GetCurrentCameraItem(camera.Children, organizationDeviceItem);
                        }
                        if (selectCamera != null)
                        {
                            break;
                        }
                    }
                } 
                
                
                }

            return selectCamera;
        }

        /// <summary>
        /// 通过节点Id查找云台界面指定的CameraItemVM
        /// </summary>
        /// <param name="ReginWithGroupData">ReginWithGroupData</param>
        /// <param name="organizationDeviceItem">organizationDeviceItem</param>
        /// <returns></returns>
        public static CameraItemVM GetCloudRadioCurrentCameraItem(ObservableCollection<CameraItemVM> ReginWithGroupData, CyveNo.Device.OrganizationDeviceItem organizationDeviceItem)
        {
            // Applies the same matching rules as GetCurrentCameraItem with an
            // OrganizationDeviceItem. The search branch descends through that overload and the
            // other branch through this method.
            CameraItemVM selectCamera = null;
            if (organizationDeviceItem.isSearchNode)
            {
                if (ReginWithGroupData.Where(t => t.TreeNodeLevel == organizationDeviceItem.treeNodeLevel && t.id == organizationDeviceItem.id.ToString()).Count() > 0)
                {
                    selectCamera = ReginWithGroupData.Where(t => t.TreeNodeLevel == organizationDeviceItem.treeNodeLevel && t.id == organizationDeviceItem.id.ToString()).SingleOrDefault();
                }
                else
                {
                    foreach (var camera in ReginWithGroupData)
                    {
                        if (camera.Children != null && camera.Children.Count > 0)
                        {
                            selectCamera = GetCurrentCameraItem(camera.Children, organizationDeviceItem);
                        }
                        if (selectCamera != null)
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
                    selectCamera = ReginWithGroupData.Where(t => t.id == organizationDeviceItem.id.ToString()).SingleOrDefault();
                }
                else
                {
                    foreach (var camera in ReginWithGroupData)
                    {
                        if (camera.Children != null && camera.Children.Count > 0)
                        {
                            selectCamera = GetCloudRadioCurrentCameraItem(camera.Children, organizationDeviceItem);
                        }
                        if (selectCamera != null)
                        {
                            break;
                        }
                    }
                }


            }

            return selectCamera;
        }

        /// <summary>
        /// 通过RegionId查找指定的CameraItemVM
        /// </summary>
        /// <param name="ReginWithGroupData">ReginWithGroupData</param>
        /// <param name="regionId">regionId</param>
        /// <returns></returns>
        public static CameraItemVM GetCloudRadioCurrentCameraItemByRegionId(ObservableCollection<CameraItemVM> ReginWithGroupData, string regionId)
        {
            // Matches on node id by delegating to the id lookup, with that method's null and
            // duplicate behaviour.
            return GetCurrentCameraItem(ReginWithGroupData, regionId);     
        }

        /// <summary>
        /// 查找是否存在Expand项
        /// </summary>
        /// <param name="cameraItem"></param>
        /// <returns></returns>
        public static CameraItemVM GetExpandChildItem(CameraItemVM cameraItem)
        {
            // All direct children are checked for IsExpand before any descent. As a result, an
            // expanded child at this level wins over an expanded grandchild under an earlier
            // sibling. Returns null when nothing below cameraItem is expanded, and never returns
            // cameraItem itself.
            var checkItem = cameraItem.Children.FirstOrDefault(p => p.IsExpand == true);
            if (checkItem != null)
            {
                return checkItem;
            }
            foreach (var item in cameraItem.Children)
            {
                checkItem = GetExpandChildItem(item);
                if (checkItem != null)
                {
                    return checkItem;
                }
            }
            return null;
        }

        /// <summary>
        /// 绑定设备数据
        /// </summary>
        /// <param name="treeViewModel"></param>
        /// <param name="newItem"></param>
        /// <returns></returns>
        public static ObservableCollection<CameraItemVM> BindDeviceDataList(ObservableCollection<CameraItemVM> treeViewModel, CameraItemVM newItem)
        {
            // This keeps descending after inserting and makes no duplicate check. Every node at
            // any depth whose id matches the parent id gets newItem added.
            if (newItem.isSearchInfo)
            {
                // Search-result items also require the parent to sit exactly one level above
                // newItem. For example, an item at TreeNodeLevel 3 attaches only to a level-2
                // node.
                if (treeViewModel.Where(t => t.TreeNodeLevel == newItem.TreeNodeLevel - 1 && t.id == newItem.parentId.ToString()).Count() > 0)   // 判断父节点是否存在
                {
                    treeViewModel.SingleOrDefault(t => t.TreeNodeLevel == newItem.TreeNodeLevel - 1 && t.id == newItem.parentId.ToString()).Children.Add(newItem);
                }

                foreach (var item in treeViewModel)
                {
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        BindDeviceDataList(item.Children, newItem);
                    }
                }
            }
            else {

                if (treeViewModel.Where(t => t.id == newItem.parentId.ToString()).Count() > 0)  // 判断父节点是否存在
                {
                    treeViewModel.SingleOrDefault(t => t.id == newItem.parentId.ToString()).Children.Add(newItem);
                }
                foreach (var item in treeViewModel)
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
        /// 绑定设备数据
        /// </summary>
        /// <param name="treeViewModel"></param>
        /// <param name="newItem"></param>
        /// <param name="isCheckBoxEnable"></param>
        /// <returns></returns>
        public static ObservableCollection<CameraItemVM> BindDeviceDataList(ObservableCollection<CameraItemVM> treeViewModel, CameraItemVM newItem, bool isCheckBoxEnable)
        {
            // Uses the same insert-and-keep-descending pattern as the other overload. It sets
            // IsCheckBoxEnable on the parent that receives the item, not on the new item.
            if (treeViewModel.Where(t => t.id == newItem.parentId.ToString()).Count() > 0)  // 判断父节点是否存在
            {
                var newParent = treeViewModel.SingleOrDefault(t => t.id == newItem.parentId.ToString());

                newParent.IsCheckBoxEnable = isCheckBoxEnable;

                // With no duplicate check, binding the same item twice adds it twice.
                newParent.Children.Add(newItem);
            }
            foreach (var item in treeViewModel)
            {
                if (item.Children != null && item.Children.Count > 0)
                {
                    BindDeviceDataList(item.Children, newItem, isCheckBoxEnable);
                }
            }
            return treeViewModel;
        }

        /// <summary>
        /// 获取最多的字符串长度
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static long GetMaxStringLong(List<string> input)
        {
            // Returns the largest GetStringLength value in the list, or 0 for a null or empty
            // list. Null or empty entries count as 0.
            long maxLong = 0;
            if (input == null || input.Count < 1)
            {
                return 0;
            }
            foreach (var item in input)
            {
                long itemStrLen = GetStringLength(item);
                if (itemStrLen > maxLong)
                {
                    maxLong = itemStrLen;
                }
            }
            return maxLong;
        }
        /// <summary>
        /// 获取字符串长度 汉字算2个字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static long GetStringLength(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            long nLen = 0;
            // ASCIIEncoding replaces each non-ASCII character with '?' (byte 63), so each such
            // byte adds one extra count. Example: "ab中" encodes to a, b, ? and yields 1 + 1 + 2 =
            // 4. A literal question mark in the input also counts as two.
            byte[] bytes = new ASCIIEncoding().GetBytes(str);
            for (int i = 0; i <= bytes.Length - 1; i++)
            {
                if ((int)bytes[i] == 63)
                {
                    nLen++;
                }
                nLen++;
            }
            return nLen;
        }

        public static void SetDeviceTreePlaying(ObservableCollection<CameraItemVM> input, bool enable, List<string> filter = null)
        {
            // Sets IsPlaying on every node at every depth. The filter list is only passed down the
            // recursion.
            if (input == null || input.Count < 1)
            {
                return;
            }

            foreach (var item in input)
            {
                // Assigns only when the value differs, so nodes already in the target state see no
                // setter call.
                if(item.IsPlaying != enable)
                    item.IsPlaying = enable;

                if (item.Children != null && item.Children.Count > 0)
                {
                    SetDeviceTreePlaying(item.Children, enable, filter);
                }
            }
        }

        /// <summary>
        /// 判断组名称是否含有汉字、数字、字母以外的字符
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static bool IsContainsSpecailWord(string groupName)
        {
            // The class allows digits, ASCII letters and the CJK range 4E00 to 9FA5, and + needs
            // at least one character, so an empty name returns true. Example: "组A1" returns false,
            // while "a b" returns true because of the space. A null name makes Regex.IsMatch throw
            // ArgumentNullException.
            Regex regex = new Regex(@"^[\u4e00-\u9fa50-9A-Za-z]+$");
            if (!regex.IsMatch(groupName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断组名称是否含有&或=
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static bool IsContainsWrongWord(string groupName)
        {
            // These are plain ordinal substring checks. A null name throws NullReferenceException.
            if (groupName.Contains("&") || groupName.Contains("="))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否是支持云台操作
        /// </summary>
        /// <param name="ptzAbility"></param>
        /// <returns></returns>
        public static bool CanPtzControl(string ptzAbility)
        {
            // Any odd integer text means supported: "1" and "3" give true, "2" gives false.
            // Negative odd values give false because the C# remainder keeps the sign (-1 % 2 is
            // -1). Non-numeric or out-of-range text makes int.Parse throw, and the catch turns
            // that into false.
            bool result = false;
            try
            {
                if (string.IsNullOrWhiteSpace(ptzAbility))
                {
                    return false;
                }
                //移动功能为1、3时有云台
                if ((int.Parse(ptzAbility) % 2) == 1)
                {
                    return true;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 判断是否是支持云台操作
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="treeType"></param>
        /// <returns></returns>
        public static bool CanPtzControlNew(string deviceCode, string treeType)
        {
            bool result = false;
            try
            {
                // Looks the device up by code and tree type, then applies the odd-value rule to
                // ptzAbility. An unknown device or any exception in the lookup yields false.
                var itemModel = GetCurrentDeviceItem(deviceCode, treeType);

                if (itemModel != null)
                {
                    return CanPtzControl(itemModel.ptzAbility);
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 验证当前设备是否支持对焦控制
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="treeType"></param>
        /// <returns></returns>
        public static bool CanFocusControlNew(string deviceCode, string treeType)
        {
            bool result = false;
            try
            {
                // Focus support applies the same odd-value test as pan-tilt, but to focalFlag.
                var itemModel = GetCurrentDeviceItem(deviceCode, treeType);
                if (itemModel != null)
                {
                    return CanPtzControl(itemModel.focalFlag);
                }
                return false;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 验证当前设备是否支持变焦控制
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="treeType"></param>
        /// <returns></returns>
        public static bool CanZoomControlNew(string deviceCode, string treeType)
        {
            bool result = false;
            try
            {
                // Zoom support applies the same odd-value test, but to zoomFlag.
                var itemModel = GetCurrentDeviceItem(deviceCode, treeType);

                if (itemModel != null)
                {
                    return CanPtzControl(itemModel.zoomFlag);
                }
                return false;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 判断是否支持喊话
        /// </summary>
        /// <param name="voicePlayFlag"></param>
        /// <returns></returns>
        public static bool CanVoicecall(string voicePlayFlag)
        {
            // Only null, whitespace or exactly "0" mean no support. Any other text, such as "00"
            // or "2", returns true.
            if (string.IsNullOrWhiteSpace(voicePlayFlag)|| voicePlayFlag=="0")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断是否支持喊话
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="treeType"></param>
        /// <returns></returns>
        public static bool CanVoicecall(string deviceCode, string treeType)
        {
            bool result = false;
            try
            {
                var itemModel = GetCurrentDeviceItem(deviceCode, treeType);

                if (itemModel != null)
                {
                    // Voice call also requires sourceTypeFlag to equal 1. A null flag compares
                    // unequal and returns false.
                    if (itemModel.sourceTypeFlag != 1)
                    {
                        return false;
                    }
                    return CanVoicecall(itemModel.voicePlayFlag);
                }
                return false;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 获取设备的接入来源标识
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="treeType"></param>
        /// <returns></returns>
        public static int DeviceBindInfo(string deviceCode, string treeType)
        {
            try
            {
                var itemModel = GetCurrentDeviceItem(deviceCode, treeType);

                if (itemModel != null)
                {
                    // sourceTypeFlag is nullable. When it has no value, .Value throws
                    // InvalidOperationException and the catch returns 0, the same result as an
                    // unknown device.
                    return itemModel.sourceTypeFlag.Value;
                }
            }
            catch
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// 获取当前组织架构中的设备项
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="treeType">0-表示所有来源</param>
        /// <returns></returns>
        public static CyveNo.Device.DeviceItem GetCurrentDeviceItem(string deviceCode, string treeType)
        {
            CyveNo.Device.DeviceItem itemModel = null;
            // Tree types "1" to "4" each query one source. Any other value, including "0" or null,
            // tries the four sources in the order below and returns the first non-null result, or
            // null if none holds the code.
            switch (treeType)
            {
                case "1"://自接入设备
                    itemModel = CyveNo.Device.CusDeviceMgr.GetDevice(deviceCode);
                    break;
                case "2"://接入设备
                    itemModel = CyveNo.Device.CusDeviceMgr.GetCusDevice(deviceCode);
                    break;
                case "3"://共享设备
                    itemModel = CyveNo.Device.ShareDeviceMgr.GetDevice(deviceCode);
                    break;
                case "4"://自定义组设备
                    itemModel = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
                    break;
                default:
                    // The fallback order decides which source wins when the same code exists in
                    // more than one of them.
                    itemModel = CyveNo.Device.CusDeviceMgr.GetDevice(deviceCode);
                    if (itemModel == null)
                    {
                        itemModel = CyveNo.Device.CusDeviceMgr.GetCusDevice(deviceCode);
                    }
                    if (itemModel == null)
                    {
                        itemModel = CyveNo.Device.ShareDeviceMgr.GetDevice(deviceCode);
                    }
                    if (itemModel == null)
                    {
                        itemModel = GroupDataMgr.GetMyGroupDeviceItem(deviceCode);
                    }
                    break;
            }
            return itemModel;
        }

        /// <summary>
        /// 转换model，同名不同结构
        /// </summary>
        /// <param name="inputModel"></param>
        /// <returns></returns>
        public static MyGroupItem ConvertToMyGroupItem(CyveNo.Device.CloudRadioMyGroupItem inputModel)
        {
            // Copies the group-level fields and rebuilds each device as a new DeviceItem carrying
            // only code, name, model, coordinates and online status; other device fields keep
            // their defaults. A null input gives null, and a null device list gives an empty one.
            if (inputModel == null)
            {
                return null;
            }
            MyGroupItem outModel = new MyGroupItem();
            outModel.myGroupDeviceModelList = new List<NetDataDeviceList>();
            outModel.groupId = inputModel.groupId;
            outModel.groupName = inputModel.groupName;
            outModel.deviceCount = inputModel.deviceCount;
            outModel.hasChildren = inputModel.hasChildren;
            outModel.hasExpand = inputModel.hasExpand;
            if (inputModel.myGroupDeviceModelList != null)
            {
                foreach (var item in inputModel.myGroupDeviceModelList)
                {
                    CyveNo.Device.DeviceItem deviceItem = new CyveNo.Device.DeviceItem();
                    deviceItem.deviceCode = item.deviceCode;
                    deviceItem.deviceName = item.deviceName;
                    deviceItem.deviceModel = item.deviceModel;
                    deviceItem.longitude = item.longitude;
                    deviceItem.latitude = item.latitude;
                    deviceItem.onlineStatus = item.onlineStatus;
                    // DeviceItem is added to a List of NetDataDeviceList, so it must be
                    // convertible to that element type.
                    outModel.myGroupDeviceModelList.Add(deviceItem);
                }
            }
            return outModel;
        }
        /// <summary>
        /// 把状态装换为字符串
        /// </summary>
        /// <param name="op"></param>
        /// <returns></returns>
        public static string OpString(LoadOpetion op)
        {
            // Maps the three known load states to their display text. Any other enum value is
            // logged as an error and shown as the loading text.
            switch (op)
            {
                case LoadOpetion.Loading:
                    return "加载中";
                case LoadOpetion.LoadMore:
                    return "加载更多";
                case LoadOpetion.Reload:
                    return "重新加载";
            }

            LogHelper.WriteLog("出现未知加载状态", LogType.Error, "", "");
            return "加载中";
        }
        /// <summary>
        /// 校正组织架构中子item, 将加载更多按钮放到最后一个索引
        /// </summary>
        /// <param name="Children"></param>
        /// <param name="isCheckBoxEnable"></param>
        public static void SetLoadingLast(ObservableCollection<CameraItemVM> Children, bool isCheckBoxEnable = false)
        {
            // A null or empty list is left untouched, so this never adds a loading node to an
            // empty child list.
            if (Children == null || Children.Count < 1)
            {
                return;
            }
            // TreeNodeType 100 marks a loading node throughout these helpers. When none exists,
            // BuildLoadingItem appends one, which is then already last, with parent id and tree
            // type taken from the first sibling.
            if (Children.Where(t => t.TreeNodeType == 100).Count() < 1)
            {
                //不存在
                BuildLoadingItem(Children, null, null, isCheckBoxEnable);
                return;
            }
            // Only the first loading node is handled. It is reset to the load-more text with its
            // animated image turned off.
            CameraItemVM loadingNode = Children.Where(t => t.TreeNodeType == 100).FirstOrDefault();
            if (loadingNode.DisplayName != "加载更多")
            {
                loadingNode.DisplayName = "加载更多";
                loadingNode.IsLoadingImgGif = false;
            }
            int nodeIndex = Children.IndexOf(loadingNode);
            // If the node is already last, Move is skipped, so the collection raises no change for
            // a no-op.
            if (nodeIndex == Children.Count - 1)
            {
                return;
            }
            // Example: with five children and the loading node at index 1, this calls Move(1, 4),
            // and the three nodes after it shift up one place.
            Children.Move(nodeIndex, Children.Count - 1);
        }
        /// <summary>
        /// 移除加载状态节点
        /// </summary>
        /// <param name="Children"></param>
        public static void RemoveLoadingItem(ObservableCollection<CameraItemVM> Children)
        {
            // Removes every loading node, not just the first.
            if (Children == null || Children.Count < 1 || Children.Where(t => t.TreeNodeType == 100).Count() < 1)
            {
                return;
            }
            var matchItem = new List<CameraItemVM>();
            // Matches are copied out before removal, so the collection is not modified while the
            // Where query is enumerating it.
            Children.Where(t => t.TreeNodeType == 100).ToList().ForEach(t => matchItem.Add(t));
            foreach (var item in matchItem)
            {
                Children.Remove(item);
            }
        }
        /// <summary>
        /// 将节点状态显示为重新加载
        /// </summary>
        /// <param name="Children"></param>
        /// <param name="isCheckBoxEnable"></param>
        public static void LoadAgain(ObservableCollection<CameraItemVM> Children, bool isCheckBoxEnable = false)
        {
            // Only relabels the first existing loading node with the reload text and stops its
            // animation. It never creates a loading node.
            if (Children == null || Children.Count < 1)
            {
                return;
            }
            if (Children.Where(t => t.TreeNodeType == 100).Count() < 1)
            {
                //不存在
                return;
            }
            CameraItemVM loadingNode = Children.Where(t => t.TreeNodeType == 100).FirstOrDefault();
            if (loadingNode.DisplayName != "重新加载")
            {
                loadingNode.DisplayName = "重新加载";
                loadingNode.IsLoadingImgGif = false;
            }
        }

        /// <summary>
        /// 构建一个加载状态节点
        /// </summary>
        /// <param name="Children"></param>
        /// <param name="isCheckBoxEnable"></param>
        public static void BuildLoadingItem(ObservableCollection<CameraItemVM> Children, string inputParendId = null, string inputTreeType = null, bool isCheckBoxEnable = false)
        {
            // A null Children is replaced by a new local collection, so the created node goes into
            // a list the caller never sees.
            if (Children == null)
            {
                Children = new ObservableCollection<CameraItemVM>();
            }
            // parentId and treeType come from the explicit argument, else from the first existing
            // child, else an empty string. For example, SetLoadingLast passes nulls, so the first
            // sibling's values are used.
            string parendId = inputParendId ?? Children.FirstOrDefault()?.parentId ?? "";
            string treeType = inputTreeType ?? Children.FirstOrDefault()?.treeType ?? "";
            CameraItemVM loading = TreeDataManager.Instance().CreatIsLoadingMoreNode(parendId, treeType);
            // With checkboxes on, the node also gets IsShowMoreEmptyAtMessageBox and
            // IsCheckBoxEnable set to true. Otherwise both keep whatever CreatIsLoadingMoreNode
            // gave them.
            if (isCheckBoxEnable)
            {
                loading.IsShowMoreEmptyAtMessageBox = true;
                loading.IsCheckBoxEnable = isCheckBoxEnable;
            }
            // Add appends, so a newly built loading node is always the last child.
            Children.Add(loading);
        }
        #endregion
    }
}
