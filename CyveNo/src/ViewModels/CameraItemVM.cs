/*
 * Holds the state of one node in the left device tree (a region, group or camera) and turns user
 * actions on it into property notifications, EventMgr events and HTTP requests. Expanding a node
 * (IsExpand, then TreeViemItemExpanded) looks up the node's cached OrganizationDeviceItem in the
 * manager chosen by treeType and aiAbilityType. It then puts a loading placeholder into Children
 * and sends the sub-region or device-page request whose response fills the tree later; the
 * load-more methods ask for further pages the same way. The selection, play and check setters
 * recompute icons and raise events that other views listen to. Nodes coordinate connecting lines
 * through the DevicesTreeLineHide event, which a node subscribes to the first time TreeNodeType is
 * set and leaves in OnDispose.
 */
namespace CyveNo.ViewModels
{
    using IModelDataHandle.NetData.CloudEyes;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using DrareTra.Event;
    using DrareTra.Helpers;
    using DrareTra.Net;
    using CyveNo.Device;
    using CyveNo.Event;
    using CyveNo.Function;
    using CyveNo.Models;
    using CyveNo.Views.LeftDevicesTreeViews.Vms;
    public class CameraItemVM : ViewModelBase
    {
        #region 属性
        private double _Opacity = 1;

        public double Opacity
        {
            get { return _Opacity; }
            set
            {
                _Opacity = value;
                OnPropertyChanged(() => Opacity);
            }
        }
        /// <summary>
        /// 子项
        /// </summary>
        public ObservableCollection<CameraItemVM> Children { get; private set; } = new ObservableCollection<CameraItemVM>();

        /// <summary>
        /// Defaults to 1. Setting the property, not the field, is what registers the node for
        /// DevicesTreeLineHide, so a node whose type is never assigned through the setter does not
        /// react when its parent resets lines.
        /// </summary>
        int _treeNodeType = 1;
        /// <summary>
        /// 当前节点的类型（一级服务根节点 二级服务根节点 摄像头设备节点 等节点类型）
        /// </summary>
        public int TreeNodeType
        {
            get
            {
                return _treeNodeType;               
            }
            set
            {
                _treeNodeType = value;
                // The _hadAddEvents guard stops repeated type changes from adding the same
                // HandleLineHide listener more than once. OnDispose removes it again.
                if (!_hadAddEvents)
                {
                    _hadAddEvents = true;
                    EventMgr.AddListener(EventId.DevicesTreeLineHide, HandleLineHide);
                }
                OnPropertyChanged(() => TreeNodeType);
            }
        }

        bool _hadAddEvents = false;

        /// <summary>
        /// HasChildren and haveDevice decide what TreeViemItemExpanded requests: HasChildren asks
        /// for sub-regions, and haveDevice equal to 1 asks for a page of devices. One, both or
        /// neither may be sent.
        /// </summary>
        public bool HasChildren;
        public int haveDevice;
        /// <summary>
        /// A TreeNodeLevel of 0 is not written back when IsExpand changes. treeType selects which
        /// device manager and which request the expand and load-more paths use.
        /// </summary>
        public int TreeNodeLevel;
        public string treeType;
        public string parentId;
        public int HaveSound;
        public string regionCode;
        public string realRegionCode;
        public string regionType;
        public int deviceSource;
        public int fwVersion;
        public object sortArr;
        public bool isSearchInfo;
        public int aiAbilityType;
        public int isDisable;

        /// <summary>
        /// 是否需要显示连接线
        /// </summary>
        public bool IsShowLine
        {
            get
            {
                //最上层的节点不显示线
                if (parentId == "0" || string.IsNullOrEmpty(parentId))
                {
                    return false;
                }
                else
                {
                    //不是摄像头不显示
                    if (TreeNodeType != 100 && TreeNodeType != NodeType.Device)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

            }
            // Stores into _isShowLine and raises PropertyChanged so bindings read the getter
            // again. IsExpand and HandleLineHide call it to refresh rows.
            private set
            {
                _isShowLine = value;
                OnPropertyChanged(() => IsShowLine);

            }
        }
        bool _isShowLine;

        bool _IsExpanded;
        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpand
        {
            get
            {
                return _IsExpanded;
            }
            set
            {
                _IsExpanded = value;
                // For any level above 0, the expand state is saved to CusDeviceMgr. The call
                // passes IsExpand, which already holds the new value.
                if (TreeNodeLevel > 0)
                {
                    CusDeviceMgr.SetCurrentItemHasExpandStauts(treeType, id, TreeNodeLevel, IsExpand,aiAbilityType);
                }
                
                // Going through the setter makes bindings re-read IsShowLine for this row, whether
                // it expands or collapses.
                IsShowLine = TreeNodeType == NodeType.Device;
                // Line adjustments happen only when a non-device node expands. Collapsing, or any
                // change on a device node, skips this block.
                if (value && TreeNodeType != NodeType.Device)
                {
                    //展开时如果像控制mediabail一样的监听机制，会导致子节点收到通知的先后一致，父节点的线条不显示。这一块没办法利用多态.
                    EventMgr.TriggerEvent(EventId.DevicesTreeLineHide, parentId);
                    // The event carries this node's parentId, so the parent resets lines on this
                    // node's siblings (see HandleLineHide). If DeviceTreeFunction reports that the
                    // expanded child is a device node, every current child of this node is then
                    // marked to show its line.
                    var expandChild = DeviceTreeFunction.GetExpandChildItem(this);
                    if (expandChild != null && expandChild.TreeNodeType == NodeType.Device)
                    {
                        foreach (var item in Children)
                        {
                            item.IsShowLine = true;
                        }
                    }

                }
                OnPropertyChanged(() => IsExpand);
            }
        }
        /// <summary>
        /// 是否显示树形菜单checkBox
        /// </summary>
        bool _isCheckBoxEnable;
        public bool IsCheckBoxEnable
        {
            get
            {
                return _isCheckBoxEnable;
            }
            set
            {
                _isCheckBoxEnable = value;
                OnPropertyChanged(() => IsCheckBoxEnable);
            }
        }
        /// <summary>
        /// 是否显示树形菜单单选RadioButton
        /// </summary>
        bool _isRadioBoxEnable;
        public bool IsRadioBoxEnable
        {
            get
            {
                return _isRadioBoxEnable;
            }
            set
            {
                _isRadioBoxEnable = value;
                OnPropertyChanged(() => IsRadioBoxEnable);
            }
        }
        /// <summary>
        /// Its int value becomes the event id that IsChecked raises, so it picks which listener
        /// hears about check changes.
        /// </summary>
        public TreeViewArea treeViewArea;

        bool _isChildMultCheck;
        /// <summary>
        /// 子节点是否多选
        /// </summary>
        public bool IsChildMultCheck
        {
            get
            {
                return _isChildMultCheck;
            }
            set
            {
                _isChildMultCheck = value;
                OnPropertyChanged(() => IsChildMultCheck);
            }
        }
        /// <summary>
        /// 控制树形菜单单选RadioButton
        /// </summary>
        bool _isRadioBtnChecked;
        public bool IsRadioBtnChecked
        {
            get
            {
                return _isRadioBtnChecked;
            }
            set
            {
                // Checking the radio button selects the node first, so the selected icons are
                // updated before the check is stored.
                if (!IsSelected)
                {
                    IsSelected = true;
                }
                _isRadioBtnChecked = value;
                OnPropertyChanged(() => IsRadioBtnChecked);
                // NotifyDeviceChoosen carries the node id. It fires only while radio mode is
                // enabled and the new value is true; unchecking sends nothing.
                if (IsRadioBoxEnable)
                {
                    if (_isRadioBtnChecked)
                    {
                        EventMgr.TriggerEvent(EventId.NotifyDeviceChoosen, id);
                    }
                }
            }
        }

        bool _isChecked;

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // As with the radio button, a check change selects the node first.
                if (!IsSelected)
                {
                    IsSelected = true;
                }
                _isChecked = value;
                OnPropertyChanged(() => IsChecked);
                // Every assignment, true or false, sends a CheckBoxParas snapshot of the node. A
                // null parentId is sent as "0", the same value IsShowLine treats as top level.
                var parameters = new CheckBoxParas();
                parameters.id = this.id;
                parameters.treeNodeLevel = this.TreeNodeLevel;
                parameters.isCheck = this.IsChecked;
                parameters.parendId = this.parentId ?? "0";
                parameters.treeViewType = TreeNodeType;
                parameters.name = this.DisplayName;
                parameters.onLineStatus = this.onlineStatus;
                parameters.cloudStatus = this.cloudStatus;
                // The event id is treeViewArea cast to int, so the listener that receives the
                // check depends on the tree area this node was built for.
                EventMgr.TriggerEvent((int)treeViewArea, parameters);

            }
        }

        public string _id;
        /// <summary>
        /// 展示的ID
        /// </summary>
        public string id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnPropertyChanged(() => id);
            }
        }

        string displayName;
        /// <summary>
        /// 名字
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                // DisplayName, Latitude and Longitude raise PropertyChanged only when the value
                // actually changes. Most other setters here raise it on every assignment.
                if (value != displayName)
                {
                    displayName = value;
                    OnPropertyChanged(() => DisplayName);
                }
            }
        }

        string _latitude;
        /// <summary>
        /// 纬度
        /// </summary>
        public virtual string Latitude
        {
            get
            {
                return _latitude;
            }
            set
            {
                if (value != _latitude)
                {
                    _latitude = value;
                    OnPropertyChanged(() => Latitude);
                }
            }
        }
        string _longitude;
        /// <summary>
        /// 经度
        /// </summary>
        public virtual string Longitude
        {
            get
            {
                return _longitude;
            }
            set
            {
                if (value != _longitude)
                {
                    _longitude = value;
                    OnPropertyChanged(() => Longitude);
                }
            }
        }

        bool _isHighlight;
        /// <summary>
        /// 是否高亮显示
        /// </summary>
        public bool IsHighlight
        {
            get
            {
                return _isHighlight;
            }
            set
            {
                _isHighlight = value;
                OnPropertyChanged(() => IsHighlight);
            }
        }

        string _HighlightContent = "";
        /// <summary>
        /// 高亮显示的内容
        /// </summary>
        public string HighLightContent
        {
            get
            {
                return _HighlightContent;
            }
            set
            {
                _HighlightContent = value;
                OnPropertyChanged(() => HighLightContent);
            }
        }

        /// <summary>
        /// 是否在线
        /// </summary>
        bool _onlineStatus;
        public bool onlineStatus
        {
            get
            {
                return _onlineStatus;
            }
            set
            {
                _onlineStatus = value;
                OnPropertyChanged(() => onlineStatus);
            }
        }
        /// <summary>
        /// 是否有云存储
        /// </summary>
        bool _cloudStatus;
        public bool cloudStatus
        {
            get
            {
                return _cloudStatus;
            }
            set
            {
                _cloudStatus = value;
                OnPropertyChanged(() => cloudStatus);
            }
        }
        /// <summary>
        /// The default icons are built from the skin directory prefix. IsSelected replaces
        /// IconSource with the image that DeviceTreeFunction picks.
        /// </summary>
        ImageSource _iconSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_location_online_normal.png", UriKind.RelativeOrAbsolute));
        /// <summary>
        /// 图标
        /// </summary>
        public ImageSource IconSource
        {
            get
            {
                return _iconSource;
            }
            set
            {
                _iconSource = value;
                OnPropertyChanged(() => IconSource);
            }
        }

        ImageSource _playingIconNormalSource;
        /// <summary>
        /// 正在播放的节点样式 普通的样式
        /// </summary>
        public ImageSource PlayingNormalIconSource
        {
            get
            {
                return _playingIconNormalSource;
            }
            set
            {
                _playingIconNormalSource = value;
                OnPropertyChanged(() => PlayingNormalIconSource);
            }
        }

        ImageSource _playingHoverIconSource = new BitmapImage();
        /// <summary>
        /// 正在播放的节点样式 悬浮的样式
        /// </summary>
        public ImageSource PlayingHoverIconSource
        {
            get
            {
                return _playingHoverIconSource;
            }
            set
            {
                _playingHoverIconSource = value;
                OnPropertyChanged(() => PlayingHoverIconSource);
            }
        }


        ImageSource _selectedImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_location_online_active.png", UriKind.RelativeOrAbsolute));
        public ImageSource SelectedImg
        {
            get
            {
                return _selectedImg;
            }
            set
            {
                _selectedImg = value;
                OnPropertyChanged(() => SelectedImg);
            }
        }

        bool _isEnableCameraImg = true;
        /// <summary>
        /// 节点图标是否可以点击
        /// </summary>
        public bool IsEnableCameraImg
        {
            get
            {
                return _isEnableCameraImg;
            }
            set
            {
                _isEnableCameraImg = value;
                OnPropertyChanged(() => IsEnableCameraImg);
            }
        }

        bool isSelected;
        /// <summary>
        /// 树形节点是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // Load-more rows keep their icons. For other nodes, selection recomputes the tree
                // icon from node type, online status, cloud status and deviceSource; Domain,
                // Personal and "4" trees also pass SourceTypeFlag.
                if (!IsShowLoadMore)
                {
                    if (treeType == TreeType.Domain || treeType == TreeType.Personal || treeType == "4")
                    {
                        IconSource = DeviceTreeFunction.SetSelectedImg(IsSelected, TreeNodeType, onlineStatus, cloudStatus, deviceSource.ToString() ?? "", SourceTypeFlag);
                    }
                    else
                    {
                        IconSource = DeviceTreeFunction.SetSelectedImg(IsSelected, TreeNodeType, onlineStatus, cloudStatus, deviceSource.ToString() ?? "");
                    }
                    // SetPlayingImg returns the normal image at index 0 and the hover image at
                    // index 1. Dispatcher.Invoke runs the assignment on the UI thread and waits
                    // for it, so a setter called from another thread still updates the bound
                    // images.
                    var stauebarImg = DeviceTreeFunction.SetPlayingImg(isSelected, parentId, treeType, IsPlaying);
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        PlayingNormalIconSource = stauebarImg[0];
                        PlayingHoverIconSource = stauebarImg[1];

                    }));
                }
                OnPropertyChanged(() => IsSelected);
            }
        }

        bool _isPlaying;
        /// <summary>
        /// 树形节点是否正在播放
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                _isPlaying = value;
                // A change in play state recomputes the same pair of playing images as IsSelected,
                // using the current selection.
                var stauebarImg = DeviceTreeFunction.SetPlayingImg(isSelected, parentId, treeType, IsPlaying);
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    PlayingNormalIconSource = stauebarImg[0];
                    PlayingHoverIconSource = stauebarImg[1];
                }));
                OnPropertyChanged(() => IsPlaying);
            }
        }

        /// <summary>
        /// 记录(更新)区域时，该区域下子区域的个数
        /// </summary>
        public int cloudActiveStatus = -1;

        int? _sourceTypeFlag;
        /// <summary>
        /// 设备能力集
        /// </summary>
        public int? SourceTypeFlag
        {
            get
            {
                return _sourceTypeFlag;
            }
            set
            {
                _sourceTypeFlag = value;
                OnPropertyChanged(()=>_sourceTypeFlag);
            }
        }

        /// <summary>
        /// 当前区域下，总的设备个数
        /// </summary>
        public int DeviceCount;

        public int OnLineCount;

        public string _deviceCountFormat;
        public string DeviceCountFormat
        {
            get
            {
                return _deviceCountFormat;
            }
            set
            {
                _deviceCountFormat = value;
                OnPropertyChanged(() => DeviceCountFormat);
            }
        }

        /// <summary>
        /// 组织或设备所属权限
        /// </summary>
        string _ownedPrivilege;
        public string ownedPrivilege
        {
            get
            {
                return _ownedPrivilege;
            }
            set
            {
                _ownedPrivilege = value;
                OnPropertyChanged(() => ownedPrivilege);
            }
        }
        /// <summary>
        /// cyberX 组织或者设备激活状态
        /// </summary>
        string _activateStatus;
        public string activateStatus
        {
            get
            {
                return _activateStatus;
            }
            set
            {
                _activateStatus = value;
                OnPropertyChanged(() => activateStatus);
            }
        }

        /// <summary>
        /// A load-more row skips icon updates in IsSelected. In the expand path it neither inserts
        /// nor removes the loading placeholder.
        /// </summary>
        bool _isShowLoadMore;
        /// <summary>
        /// 是否显示"加载更多"
        /// </summary>
        public bool IsShowLoadMore
        {
            get
            {
                return _isShowLoadMore;
            }
            set
            {
                _isShowLoadMore = value;
                OnPropertyChanged(() => IsShowLoadMore);
            }
        }

        bool _isShowMoreEmptyAtMessageBox;
        /// <summary>
        /// 是否显示mediaBox 组织下没有设备的时候 或者 区域下没有下级区域或设备的时候
        /// </summary>
        public bool IsShowMoreEmptyAtMessageBox
        {
            get
            {
                return _isShowMoreEmptyAtMessageBox;
            }
            set
            {
                _isShowMoreEmptyAtMessageBox = value;
                OnPropertyChanged(() => IsShowMoreEmptyAtMessageBox);
            }        
        }

        bool _isLoadingImgGif;
        /// <summary>
        /// 加载号
        /// </summary>
        public bool IsLoadingImgGif
        {
            get
            {
                return _isLoadingImgGif;
            }
            set
            {
                _isLoadingImgGif = value;
                OnPropertyChanged(() => IsLoadingImgGif);
            }
        }
        #endregion
        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        public CameraItemVM()
        {
            // The handler disposes nodes as they are removed from Children.
            Children.CollectionChanged += Children_CollectionChanged;
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~CameraItemVM()
        {
            Children.CollectionChanged -= Children_CollectionChanged;
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the Remove action disposes nodes.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.NewItems != null)
                {
                    foreach (CameraItemVM Item in e.NewItems)
                    {
                        Item.Dispose();
                    }
                }

                // OldItems holds the removed nodes, and each one is disposed as it leaves the
                // tree.
                if (e.OldItems != null)
                {
                    foreach (CameraItemVM Item in e.OldItems)
                    {
                        Item.Dispose();
                    }
                }
            }

        }
        #endregion
        #region 方法
        /// <summary>
        /// 节点展开时触发，加载对应子节点数据
        /// </summary>
        public void TreeViemItemExpanded(bool isUpdateData = true)
        {
            // Callers set IsExpand before calling, so a collapsed node returns at once.
            if (!IsExpand) return;//不在展开状态

            //改为兼容treeview和meidabox的左边树形结构
            IsExpand = true;
            // Device nodes, type-99 temporary nodes and type 100 have nothing to load.
            if (TreeNodeType == NodeType.Device || TreeNodeType == 99 || TreeNodeType == 100)
            {
                return;
            }
            string Id = id;
            Dictionary<string, string> Param = new Dictionary<string, string>();
            //如果是群组tree              
            if (treeType == TreeType.Group) //分享设备
            {
                GroupDataMgr.RefreshGroupDeviceInfo(Id);
                AddIsLoadingChildren();
                return;
            }
            OrganizationDeviceItem Current;
            // The switch finds the cached OrganizationDeviceItem for this id and level, and its
            // LastPageIndex and child lists drive the requests below. Domain uses the cloud-radio
            // device set when aiAbilityType is IchboxAbility, and Personal picks an AI device set
            // by ability type. CloudRadio refreshes group data only when DeviceCount is positive
            // and leaves Current null either way; unknown tree types are logged and also leave
            // Current null.
            switch (treeType)
            {
                case TreeType.Domain:
                    //不禁用AI tree里的节点
                    if (aiAbilityType == (int)AbilityTypeEnum.IchboxAbility)
                    {
                        Current = DeviceMgr.GetOrganizationDeviceItem(id, TreeNodeLevel, DeviceMgr.GetAllOrganizationDeviceByCloudRadio());
                    }
                    else
                    {
                        Current = CusDeviceMgr.GetOrganizationDeviceItem(id, TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                    }

                    break;
                case TreeType.Personal:
                    if (aiAbilityType == (int)DATA.NetModel.Types.AIAbilityType.FaceRecognize || aiAbilityType == (int)DATA.NetModel.Types.AIAbilityType.SenesLogic)
                    {
                        Current = AIDeviceMgr.GetOrganizationDeviceItem(id, TreeNodeLevel, AIDeviceMgr.GetAllOrganizationDevice(aiAbilityType));
                    }
                    else if (aiAbilityType == (int)DATA.NetModel.Types.AIAbilityType.CarCapture)
                    {
                        Current = AIDeviceMgr.GetOrganizationDeviceItem(id, TreeNodeLevel, AIDeviceMgr.GetAllOrganizationDeviceByCarCaptureAI());
                    }
                    else if (aiAbilityType == (int)DATA.NetModel.Types.AIAbilityType.CarRecognize)
                    {
                        Current = AIDeviceMgr.GetOrganizationDeviceItem(id, TreeNodeLevel, AIDeviceMgr.GetAllOrganizationDeviceByCarAI());
                    }
                    else
                    {
                        Current = CusDeviceMgr.GetOrganizationDeviceItem(id, TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                    }
                    break;
                case TreeType.CloudRadio:
                    if (DeviceCount <= 0) //没有数据
                    {
                        Current = null;
                    }
                    else 
                    {
                        CloudRadioGroupDataMgr.RefreshGroupDeviceInfo(Id.ToString());
                        Current = null;
                    }
                    break;
                default:
                    Current = null;
                    LogHelper.WriteLog("目录树类型treeType异常：" + treeType);
                    break;
            }

            // The cached item's isSearchNode follows this node's flag: it is set when the node
            // comes from a search, and cleared when a normal node finds it still set.
            if (isSearchInfo && Current != null)
            {
                Current.isSearchNode = isSearchInfo;
            }
            if (Current != null && !isSearchInfo && Current.isSearchNode)
            {
                Current.isSearchNode = false;
            }

            // Search nodes then drop the cached item and build a new one from this node's own
            // fields. The requests below therefore carry the search result's state.
            if (isSearchInfo)
            {
                Current = new OrganizationDeviceItem()
                {
                    id = id,
                    name = DisplayName,
                    treeType = treeType,
                    regionCode = regionCode,
                    realRegionCode = realRegionCode,
                    treeNodeType = TreeNodeType,
                    treeNodeLevel = TreeNodeLevel,
                    hasChildren = HasChildren,
                    haveDevice = haveDevice,
                    hasExpand = IsExpand,
                    isSearchNode = isSearchInfo,
                    aiAbilityType = aiAbilityType,
                };
            }

            // Requests go out when isUpdateData is true, or when the cached item has no
            // sub-regions in organizationDeviceModelListDict and no devices in deviceModelList.
            // Example: with isUpdateData false, an item whose dict is empty and whose list is null
            // still triggers requests; with Current null and isUpdateData false, nothing happens.
            if (isUpdateData || (Current != null && (Current.organizationDeviceModelListDict == null || Current.organizationDeviceModelListDict.Count < 1)
                && (Current.deviceModelList == null || Current.deviceModelList.Count < 1)))
            {
                if (isUpdateData)
                {
                    // A refresh restarts paging, so the device request below asks for page 1.
                    if (Current != null)
                    {
                        //最新的节点
                        Current.LastPageIndex = 1;
                    }
                }

                if (!IsShowLoadMore)
                {
                    AddIsLoadingChildren();
                }

                // AI personal trees fetch the whole list in one request: page 1 with pageSize
                // 9999, passing aiAbilityType and Current as state. A Personal tree whose ability
                // is known but outside these four cases sends nothing, because the else-if below
                // is then skipped.
                if (treeType == TreeType.Personal && aiAbilityType != (int)DATA.NetModel.Types.AIAbilityType.Unknown)//AI计算
                {
                    switch (aiAbilityType)
                    {
                        case (int)DATA.NetModel.Types.AIAbilityType.FaceRecognize:
                        case (int)DATA.NetModel.Types.AIAbilityType.SenesLogic:
                        case (int)DATA.NetModel.Types.AIAbilityType.CarCapture:
                        case (int)DATA.NetModel.Types.AIAbilityType.CarRecognize:
                            AIDeviceMgr.dtDeviceListBegin = System.DateTime.Now;//记录请求前的时间
                            Param.Add("regionId", Id.ToString());
                            Param.Add("pageNo", "1");
                            Param.Add("pageSize", 9999.ToString());
                            Param.Add("aiAbilityType", aiAbilityType.ToString());
                            //套接，如果不控制，父节点收拢再展开，会触发请求（如果要获取动态渲染的数据都会存在套接问题，可能需求变化记得考虑这个问题）
                            HttpMgr.SendGet(S_GetAIDeviceListByPage._ID, S_GetAIDeviceListByPage._URL, Param, new object[] { aiAbilityType, Current });
                            break;
                        default:
                            break;
                    }

                }
                else if ((treeType == TreeType.Domain || treeType == TreeType.Personal))//域的根节点和所有节点
                {
                    // When HasChildren is set, sub-regions are requested. AioT nodes use the
                    // cloud-radio tree GET with cloudType "1"; other nodes go through
                    // CusDeviceMgr.GetReginWithList after the request start time is recorded.
                    if (HasChildren)//单一域
                    {
                        //AI情况下
                        if (aiAbilityType == (int)DATA.NetModel.Types.AIAbilityType.AioT)
                        {
                            Param = new Dictionary<string, string>();
                            Param.Add("aiAbilityType", aiAbilityType.ToString());
                            Param.Add("cusRegionId", Id.ToString());
                            Param.Add("cloudType", "1");//放射设备tree
                            HttpMgr.SendGet(S_GetCloudRadioDeviceTree._ID, S_GetCloudRadioDeviceTree._URL, Param, new object[] { Id, Current });
                        }
                        else
                        {
                            CusDeviceMgr.dtCascadeListBegin = System.DateTime.Now;//记录请求前的时间  
                            CusDeviceMgr.GetReginWithList(treeType, Id.ToString(), Current);
                        }
                    }
                    //区域下的设备
                    if (haveDevice == 1 && Current != null)
                    {

                        // Region devices are fetched in pages of 50 from Current.LastPageIndex,
                        // and only when haveDevice is 1 and a cached item exists. AioT nodes page
                        // through a GET keyed by cusRegionId with the literal ability "5"; other
                        // nodes POST with the cached item's regionCode and the tree type.
                        if (aiAbilityType == (int)DATA.NetModel.Types.AIAbilityType.AioT)
                        {
                            Param = new Dictionary<string, string>();
                            Param.Add("aiAbilityType", "5");
                            Param.Add("cusRegionId", Id.ToString());
                            Param.Add("cloudType", "1");
                            Param.Add("pageSize", 50.ToString());
                            Param.Add("pageNo", Current.LastPageIndex.ToString());
                            HttpMgr.SendGet(S_GetDeviceListByPage._ID, S_GetDeviceListByPage._URL, Param, new object[] { Current });
                        }
                        else
                        {
                            CusDeviceMgr.dtDeviceListBegin = System.DateTime.Now;//记录请求前的时间  
                            Param = new Dictionary<string, string>();
                            Param.Add("regionId", Current.regionCode);
                            Param.Add("type", treeType);
                            Param.Add("pageSize", 50.ToString());
                            Param.Add("pageNo", Current.LastPageIndex.ToString());
                            HttpMgr.SendPost(S_GetDeviceList._ID, S_GetDeviceList._URL, Param, new object[] { treeType, Current });
                        }

                    }
                }
                //数据没有异步请求得到，说明无需请求数据，清除显示中的节点
                if (!HasChildren && haveDevice != 1)
                {
                    // When neither sub-regions nor devices are expected, the first type-99 child
                    // is removed after 500 ms.
                    if (!IsShowLoadMore)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("避免看不见正在加载数据中的标识，增加延迟清空节点", () =>
                        {
                            var temp = Children.Where(t => t.TreeNodeType == 99).FirstOrDefault();              //如果存在临时节点，清空
                            if (temp != null)
                                Children.Remove(temp);
                        }, 500);
                    }

                }
                else
                {
                    // When requests were sent, the first type-99 child is removed after 1000 ms,
                    // and only if Children is not empty. Load-more rows skip both removals, just
                    // as they got no placeholder.
                    if (!IsShowLoadMore)
                    {
                        AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("及时清空临时节点", () =>
                        {
                            if (Children.Count > 0)
                            {
                                var temp = Children.Where(t => t.TreeNodeType == 99).FirstOrDefault();              //如果存在临时节点，清空
                                if (temp != null)
                                    Children.Remove(temp);
                            }
                        }, 1000);
                    }

                }

            }
        }
        /// <summary>
        /// 加载更多
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="TreeNodeLevel"></param>
        public void TreeViemItemLoadMore(string Id, int TreeNodeLevel)
        {
            // Id and TreeNodeLevel come from the caller and hide the node's own fields inside this
            // method. Each call asks for a page of 50 at the cached item's LastPageIndex and
            // announces it with NotifyLoadingDevices, passing the item.
            Dictionary<string, string> Param = new Dictionary<string, string>();
            OrganizationDeviceItem Current;
            switch (treeType)
            {
                // Domain records the cascade timestamp. Every other tree type goes to the default
                // branch, records dtDeviceListBegin and is sent with type Personal.
                case TreeType.Domain:
                    Current = CusDeviceMgr.GetOrganizationDeviceItem(Id, TreeNodeLevel, CusDeviceMgr.GetAllOrganizationCusDevice());
                    CusDeviceMgr.dtCascadeListBegin = System.DateTime.Now;//记录请求前的时间  
                    Param = new Dictionary<string, string>();
                    Param.Add("regionId", Current.regionCode);
                    Param.Add("type", TreeType.Domain);
                    Param.Add("pageSize", 50.ToString());
                    Param.Add("pageNo", Current.LastPageIndex.ToString());
                    HttpMgr.SendPost(S_GetDeviceList._ID, S_GetDeviceList._URL, Param, new object[] { TreeType.Domain, Current, false });//默认为false
                    EventMgr.TriggerEvent(EventId.NotifyLoadingDevices, Current);
                    break;
                default:
                    Current = CusDeviceMgr.GetOrganizationDeviceItem(Id, TreeNodeLevel, CusDeviceMgr.GetAllOrganizationDevice());
                    // A missing cached item ends the load with no request and no event.
                    if (Current == null) break;
                    CusDeviceMgr.dtDeviceListBegin = System.DateTime.Now;//记录请求前的时间  
                    // regionId is null-guarded, though a missing item has already ended the
                    // load above.
                    Param.Add("regionId", Current != null ? Current.regionCode : null);
                    Param.Add("type", TreeType.Personal);
                    Param.Add("pageSize", 50.ToString());
                    Param.Add("pageNo", Current.LastPageIndex.ToString());
                    HttpMgr.SendPost(S_GetDeviceList._ID, S_GetDeviceList._URL, Param, new object[] { TreeType.Personal, Current, false });//默认为false
                    EventMgr.TriggerEvent(EventId.NotifyLoadingDevices, Current);
                    break;
            }
        }

        /// <summary>
        /// 加载更多
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="regionCode"></param>
        public void TreeViemSearchItemLoadMore(string Id,string regionCode, int pageIndex)
        {
            // Search results have no cached item, so a new one is built with isSearchNode set and
            // an empty deviceModelList.
            var Current = new OrganizationDeviceItem()
            {
                id =Id,
                name = DisplayName,
                treeType = treeType,
                regionCode = this.regionCode,
                realRegionCode = realRegionCode,
                treeNodeType = TreeNodeType,
                treeNodeLevel = TreeNodeLevel,
                hasChildren = HasChildren,
                haveDevice = haveDevice,
                hasExpand = IsExpand,
                isSearchNode=true,
                aiAbilityType = aiAbilityType,
                deviceModelList = new List<DeviceItem>(),
            };

            Dictionary<string, string> Param = new Dictionary<string, string>();
            Param = new Dictionary<string, string>();
            // The regionId sent is the regionCode argument, which can differ from this.regionCode
            // stored in the item. The page number comes from the caller, not from LastPageIndex.
            Param.Add("regionId", regionCode);
            Param.Add("type", treeType);
            Param.Add("pageSize", 50.ToString());
            Param.Add("pageNo", pageIndex.ToString());
            // Domain searches record dtCascadeListBegin, and all other tree types record
            // dtDeviceListBegin.
            if (treeType == TreeType.Domain)
            {
                CusDeviceMgr.dtCascadeListBegin = System.DateTime.Now;//记录请求前的时间 
            }
            else
            {
                CusDeviceMgr.dtDeviceListBegin = System.DateTime.Now;//记录请求前的时间 
            }
            HttpMgr.SendPost(S_GetDeviceList._ID, S_GetDeviceList._URL, Param, new object[] { treeType, Current, false });//默认为false
            EventMgr.TriggerEvent(EventId.NotifyLoadingDevices, Current);
        }
        /// <summary>
        /// 放射设备加载更多
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="TreeNodeLevel"></param>
        public void TreeViemItemLoadMoreCloudRadio(string Id, int TreeNodeLevel)
        {
            Dictionary<string, string> Param = new Dictionary<string, string>();

            // The cloud-radio cache supplies LastPageIndex. The request uses Id as cusRegionId
            // with the literal ability "5", cloudType "1" and pages of 50, then raises
            // NotifyCloudRadioTreeMoreLoading with the item.
            OrganizationDeviceItem Current = DeviceMgr.GetOrganizationDeviceItem(Id, TreeNodeLevel, DeviceMgr.GetAllOrganizationDeviceByCloudRadio());

            Param = new Dictionary<string, string>();
            Param.Add("aiAbilityType", "5");
            Param.Add("cusRegionId", Id.ToString());
            Param.Add("cloudType", "1");
            Param.Add("pageSize", 50.ToString());
            Param.Add("pageNo", Current.LastPageIndex.ToString());
            HttpMgr.SendGet(S_GetDeviceListByPage._ID, S_GetDeviceListByPage._URL, Param, new object[] { Current, false });//默认为false
            EventMgr.TriggerEvent(EventId.NotifyCloudRadioTreeMoreLoading, Current);
        }

        /// <summary>
        /// 人脸AI子节点展开
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="TreeNodeLevel"></param>
        public void TreeViemItemExpandedByFaceAI(string Id, int TreeNodeLevel, bool IsExpand, bool isUpdateData = true, List<string> deviceAbilityList=null)
        {
            // The IsExpand parameter hides the property, so the caller's value decides whether
            // anything loads. Device and type-99 nodes load nothing.
            if (!IsExpand) return;
            if (TreeNodeType == NodeType.Device || TreeNodeType == 99)
            {
                return;
            }

            Dictionary<string, string> Param = new Dictionary<string, string>();
            Param.Add("groupId", Id.ToString());
            //设备能力集
            if (deviceAbilityList != null && deviceAbilityList.Count > 0) 
            {
                // The ability list is joined with commas, so ["a","b"] becomes "a,b". A null or
                // empty list sends no deviceCapability at all.
                Param.Add("deviceCapability", string.Join(",",deviceAbilityList));
            }

            OrganizationDeviceItem Current = DeviceMgr.GetOrganizationDeviceItem(Id, TreeNodeLevel, DeviceMgr.GetAllOrganizationDeviceByFaceAI());

            // As in TreeViemItemExpanded, a request is sent on refresh, or when the cached item
            // has neither sub-groups nor devices. && binds tighter than ||, so both emptiness
            // checks must hold when isUpdateData is false.
            if (isUpdateData || (Current.organizationDeviceModelListDict == null || Current.organizationDeviceModelListDict.Count < 1) && (Current.deviceModelList == null || Current.deviceModelList.Count < 1))
            {
                TreeVMAbstractOld.m_requestDataTime = DateTime.Now;//进度展示使用

                // SuperGroup nodes ask for the face-AI device list, and every other node type asks
                // for the face-AI device tree. Both then raise
                // NotifyWaitLoadingReginWithGroupDataByFaceAI with the item.
                if (TreeNodeType != NodeType.SuperGroup)
                {
                    DeviceMgr.dtBegin = System.DateTime.Now;
                    HttpMgr.SendPost(S_GetFaceAIDeviceTree._ID, S_GetFaceAIDeviceTree._URL, Param, new object[] { Current });
                }
                else
                {
                    DeviceMgr.dtBegin = System.DateTime.Now;
                    HttpMgr.SendPost(S_GetFaceAIDeviceList._ID, S_GetFaceAIDeviceList._URL, Param, new object[] { Current });
                }
                EventMgr.TriggerEvent(EventId.NotifyWaitLoadingReginWithGroupDataByFaceAI, Current);
            }
        }

        /// <summary>
        /// 向结点添加正在加载的数据
        /// </summary>
        public void AddIsLoadingChildren()
        {
            // Clear raises a Reset, which Children_CollectionChanged does not dispose, so the old
            // children are disposed here before being dropped.
            foreach (var child in Children)
            {
                child.Dispose();
            }
            Children.Clear();
            // The only child becomes the loading node created for this id and tree type. The
            // expand paths later remove the first child whose TreeNodeType is 99.
            var loadingNode = TreeDataManager.Instance().CreatIsLoadingNode(id, treeType);
            Children.Add(loadingNode);
        }

        #region  方法
        /// <summary>
        /// 克隆节点
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone is shallow: the copy shares the Children collection, the image
            // objects and every reference field with this node.
            return this.MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// 销毁
        /// </summary>
        protected override void OnDispose()
        {
            // Removes the listener that the first TreeNodeType assignment added.
            base.OnDispose();
            EventMgr.RemoveListener(EventId.DevicesTreeLineHide, HandleLineHide);
        }
        /// <summary>
        /// 隐藏重复连接线
        /// </summary>
        /// <param name="obj"></param>
        void HandleLineHide(object obj)
        {
            // Device and type-99 nodes have no child lines to manage.
            if (TreeNodeType == NodeType.Device || TreeNodeType == 99)
            {
                return;
            }
            // Only the node whose _id equals the event's id reacts, and that node is the parent of
            // the one that just expanded. Example: region P has children group G and device D;
            // expanding G raises the event with P's id, and P turns G's line off and D's on.
            var pid = obj as string;
            if (pid != _id)
            {
                return;
            }
            else
            {
                foreach (var item in Children)
                {
                    item.IsShowLine = item.TreeNodeType == NodeType.Device ? true : false;
                }
            }
        }
        #endregion

        #region 设备扩展信息
        /// <summary>
        /// 视频是否可用：1、4 可看；0 未绑定，2 已退订，3 已过期
        /// </summary>
        public int videoIsDisable;

        /// <summary>
        /// 国标类型
        /// </summary>
        public string gbType;

        /// <summary>
        /// 物联网设备品类
        /// </summary>
        public string CategoryId;

        /// <summary>
        /// 是否锁定在当前分屏(轮巡时不替换)
        /// </summary>
        public bool isLock;

        /// <summary>
        /// 所在分屏序号，-1 为未在播放
        /// </summary>
        public int blockIndex = -1;

        /// <summary>
        /// 是否由双击打开
        /// </summary>
        public bool isDoubleClick;

        /// <summary>
        /// 绑定的 AI 类型，逗号分隔
        /// </summary>
        public string aiBindType;

        /// <summary>
        /// 绑定的视频汇聚套餐类型
        /// </summary>
        public string bindVideoGatherType;

        /// <summary>
        /// 视频汇聚套餐
        /// </summary>
        public CyveNo.Views.DevicePackage.Vms.PackageListData packageData;

        /// <summary>
        /// 已绑定 AI 套餐
        /// </summary>
        public List<IModelDataHandle.ResponseModel.AI.PackageInfo> PackageInfos;

        /// <summary>
        /// 分享类型，"1" 为别人分享给我的设备
        /// </summary>
        public string shareType;

        /// <summary>
        /// 节点类型(TreeNodeType 的取值)
        /// </summary>
        public static class NodeType
        {
            /// <summary>
            /// Forwards to the namespace-level NodeType so code inside CameraItemVM can write
            /// NodeType.Group, SuperGroup and Device. Other type values, such as 99 and 100, appear
            /// as bare numbers.
            /// </summary>
            public const int Group = ViewModels.NodeType.Group;
            public const int SuperGroup = ViewModels.NodeType.SuperGroup;
            public const int Device = ViewModels.NodeType.Device;
        }

        /// <summary>
        /// The paging buttons start collapsed until a caller sets them visible.
        /// </summary>
        private Visibility _prePageVis = Visibility.Collapsed;
        /// <summary>
        /// 上一页按钮是否显示
        /// </summary>
        public Visibility PrePageVis
        {
            get { return _prePageVis; }
            set
            {
                _prePageVis = value;
                OnPropertyChanged(() => PrePageVis);
            }
        }

        private Visibility _nextPageVis = Visibility.Collapsed;
        /// <summary>
        /// 下一页按钮是否显示
        /// </summary>
        public Visibility NextPageVis
        {
            get { return _nextPageVis; }
            set
            {
                _nextPageVis = value;
                OnPropertyChanged(() => NextPageVis);
            }
        }

        private bool _isAiBind;
        /// <summary>
        /// 是否绑定了 AI 套餐
        /// </summary>
        public bool IsAiBind
        {
            get { return _isAiBind; }
            set
            {
                _isAiBind = value;
                OnPropertyChanged(() => IsAiBind);
            }
        }

        private Visibility _isRelatedIot = Visibility.Collapsed;
        /// <summary>
        /// 关联物联设备标识
        /// </summary>
        public Visibility IsRelatedIot
        {
            get { return _isRelatedIot; }
            set
            {
                _isRelatedIot = value;
                OnPropertyChanged(() => IsRelatedIot);
            }
        }

        private Visibility _isGbNvr = Visibility.Collapsed;
        /// <summary>
        /// 国标 NVR 标识
        /// </summary>
        public Visibility IsGbNvr
        {
            get { return _isGbNvr; }
            set
            {
                _isGbNvr = value;
                OnPropertyChanged(() => IsGbNvr);
            }
        }

        private Visibility _isSOS = Visibility.Collapsed;
        /// <summary>
        /// SOS 报警能力标识
        /// </summary>
        public Visibility IsSOS
        {
            get { return _isSOS; }
            set
            {
                _isSOS = value;
                OnPropertyChanged(() => IsSOS);
            }
        }

        private Visibility _hasYinZhu = Visibility.Collapsed;
        /// <summary>
        /// 外接音柱标识
        /// </summary>
        public Visibility HasYinZhu
        {
            get { return _hasYinZhu; }
            set
            {
                _hasYinZhu = value;
                OnPropertyChanged(() => HasYinZhu);
            }
        }

        private Visibility _isGb35114Type = Visibility.Collapsed;
        /// <summary>
        /// GB35114 设备标识
        /// </summary>
        public Visibility IsGb35114Type
        {
            get { return _isGb35114Type; }
            set
            {
                _isGb35114Type = value;
                OnPropertyChanged(() => IsGb35114Type);
            }
        }
        #endregion

        #region 轮巡
        /// <summary>
        /// 可播放的设备子节点：设备节点，videoIsDisable 为 1 或 4，且不是物联网设备(deviceSource 13)
        /// </summary>
        public List<CameraItemVM> GetCanPlayChildren()
        {
            // Looks only at direct children and returns a new list, so later changes to Children
            // do not alter it. Example: device A with videoIsDisable 1, device B with 2, and
            // device C with 4 but deviceSource 13 give just A.
            return Children.Where(t => t.TreeNodeType == NodeType.Device && (t.videoIsDisable == 1 || t.videoIsDisable == 4) && t.deviceSource != 13).ToList();
        }

        /// <summary>
        /// 可播放且已锁定的设备子节点
        /// </summary>
        public List<CameraItemVM> GetlockCanPlayChildren()
        {
            // Splits the playable children by isLock; this list and the unlocked one together hold
            // each playable child exactly once.
            return GetCanPlayChildren().Where(t => t.isLock).ToList();
        }

        /// <summary>
        /// 可播放且未锁定的设备子节点
        /// </summary>
        public List<CameraItemVM> GetUnlockCanPlayChildren()
        {
            return GetCanPlayChildren().Where(t => !t.isLock).ToList();
        }

        /// <summary>
        /// 轮巡分组树的节点展开，与设备树展开相同
        /// </summary>
        public void PatrolTreeViemItemExpanded(bool isUpdateData = true)
        {
            // Patrol trees reuse the device-tree expand path unchanged, including its requests and
            // placeholder handling.
            TreeViemItemExpanded(isUpdateData);
        }
        #endregion
    }
}
