/*
 * Backs a page that has a collapsible left navigation bar and a content stack panel, and fetches
 * device counts for display. The selection and expansion setters repaint the head and tail icons
 * of the shared navigation items, so each visible state follows from whichever flag was written
 * last. The selected tab index flows into SwitchScreen, which reveals or lazily creates one
 * content control, mirrors the choice into MyBase.SelectedCloudRadioAITab, and then sets the page
 * title from the tab header. Events arrive through EventMgr: lock changes toggle tab switching,
 * icon refresh requests re-derive every icon, and the HTTP count response fills the count
 * properties on the UI thread. The constructor must store the page and register listeners before
 * it switches screens or posts the count request.
 */
namespace CyveNo.Views.CloudRadio.VM
{
    using System;
    using System.Linq;
    using CyveNo.ViewModels;
    using System.Windows;
    using System.Windows.Controls;
    using Stylet;
    using DrareTra.Helpers;
    using DrareTra.Event;
    using System.Windows.Media.Imaging;
    using IModelDataHandle.NetData.CloudEyes;
    using DrareTra.Net;
    using MediaFile = CyveNo.Models.DataModel.CloudRadio.MediaFile;
    using CyveNo.Event;

    /// <summary>
    ///  综合音频
    /// </summary>
    public class CloudRadioVM : ViewModelBase
    {
        #region 指标统计

        /// <summary>
        /// Static, so every instance of this view model shares the last counts received, and a
        /// failed response leaves them unchanged.
        /// </summary>
        public static int radioDeviceCount = 0;
        /// <summary>
        /// Used devices; the remaining count is derived as radioDeviceCount minus this value in
        /// CallBackGetDeviceUserCount.
        /// </summary>
        public static int radioUseDeviceCount = 0;

        #endregion
      

        #region 成员变量

        /// <summary>
        /// StackPanelMain的页面索引
        /// </summary>
        private int _selectedCloudRadioTab;

        /// <summary>
        /// 媒体文件列表的Tab
        /// </summary>
        private Visibility _isMediaFileExpand;

        /// <summary>
        /// 实时播报的Tab
        /// </summary>
        private Visibility _isRealRadioExpand;

        /// <summary>
        /// 媒体文件发点击展开
        /// </summary>
        private bool _isMediaFileExpended;

        /// <summary>
        /// 媒体文件列表选择点
        /// </summary>
        private bool _mediaFileListIsSelected;

        /// <summary>
        /// 媒体文件列表选择点
        /// </summary>
        public bool MediaFileIsSelected;

        /// <summary>
        /// 实时播报选择点
        /// </summary>
        public bool RealRadioIsSelected;

        /// <summary>
        /// 实时播报点击展开
        /// </summary>
        private bool _isRealRadioExpended;

        /// <summary>
        /// 发起实时播报选择
        /// </summary>
        private bool _beginRealTimeBroadcastIsSelected;

        /// <summary>
        /// 定时播报选择
        /// </summary>
        private bool _timeBroadcastIsSelected;

        /// <summary>
        /// 是否展开
        /// </summary>
        private bool _isExpended;

        /// <summary>
        /// The page whose CloudRadioTabControl and StackPanelMain this view model reads and fills;
        /// it must be set before SwitchScreen or SelectedCloudRadioTab run.
        /// </summary>
        private CloudRadioPage m_cloudRadioPage;

        #endregion

        #region 属性

        /// <summary>
        /// Starts equal to the radio group item's header because the radio group tab is the one
        /// selected at start.
        /// </summary>
        private string _titleStr = "播报分组管理";

        /// <summary>
        /// Starts with the hover icon because _radioGroupIsSelected defaults to true and the
        /// constructor shows the radio group screen.
        /// </summary>
        private MediaFile.MediaFileTabItem _radioGroup = new MediaFile.MediaFileTabItem()
        {
            HeadText = "播报分组管理",
            HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-hover.png", UriKind.RelativeOrAbsolute))
        };
        /// <summary>
        /// Defaults to true to match the hover icon on _radioGroup and SwitchScreen(0) in the
        /// constructor; no setter runs for this initial value.
        /// </summary>
        private bool _radioGroupIsSelected = true;

        /// <summary>
        /// Sub-items begin collapsed and are only shown by the expansion setters; IsExpended forces
        /// them back to Collapsed.
        /// </summary>
        private MediaFile.MediaFileTabItem _mediaFileList = new MediaFile.MediaFileTabItem()
        {
            HeadText = "媒体文件列表",
            IsExpand = Visibility.Collapsed
        };
        private MediaFile.MediaFileTabItem _mediaFileReview = new MediaFile.MediaFileTabItem()
        {
            HeadText = "媒体文件审核",
            IsExpand = Visibility.Collapsed
        };
        /// <summary>
        /// A parent item that can expand; its TailImg is the arrow that the expansion and selection
        /// setters keep swapping.
        /// </summary>
        private MediaFile.MediaFileTabItem _mediaFileTabItem = new MediaFile.MediaFileTabItem()
        {
            HeadText = "媒体文件管理",
            HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute)),
            TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute))
        };

        /// <summary>
        /// The second expandable parent, holding the start-broadcast and broadcast-record
        /// sub-items.
        /// </summary>
        private MediaFile.MediaFileTabItem _realTimeBroadcast = new MediaFile.MediaFileTabItem()
        {
            HeadText = "实时播报",
            HeadImg = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute)),
            TailImg = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute)),
            IsExpand = Visibility.Collapsed
        };
        private MediaFile.MediaFileTabItem _BeginRealTimeBroadcast = new MediaFile.MediaFileTabItem()
        {
            HeadText = "发起实时播报",
            IsExpand = Visibility.Collapsed
        };
        private MediaFile.MediaFileTabItem _RealTimeBroadcastRecord = new MediaFile.MediaFileTabItem()
        {
            HeadText = "实时播报记录",
            IsExpand = Visibility.Collapsed
        };
        private MediaFile.MediaFileTabItem _timeBroadcast = new MediaFile.MediaFileTabItem()
        {
            HeadText = "定时播报",
            HeadImg = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute))
        };

        /// <summary>
        /// The left column width. 150 is the expanded width and 42 the collapsed width, as set by
        /// IsExpended.
        /// </summary>
        private int _col1Width = 150;

        /// <summary>
        /// Switches the content area before it stores the index, so SwitchScreen sees the new value
        /// while the getter still returns the old one.
        /// </summary>
        public int SelectedCloudRadioTab
        {
            get { return _selectedCloudRadioTab; }
            set {
                SwitchScreen(value);
                _selectedCloudRadioTab = value;

                // Title lookup can throw, for example if the index is past
                // CloudRadioTabControl.Items or the item is not a TabItem, since the 'as' cast
                // then gives null. It is caught and logged so that the change notification below
                // still fires.
                try
                {
                    switch (value)
                    {
                        // These two indices are group headers with no content of their own, so the
                        // title keeps the previous leaf tab's text.
                        case (int) TabIndex.TabMedia:
                        case (int) TabIndex.TabBroad:
                            //什么也不做
                            break;
                        default:
                            {
                                // Reads the header of the tab at the same position, so TabIndex
                                // order must match the order of the tab control's items.
                                string strHeader =
                                    ((m_cloudRadioPage.CloudRadioTabControl.Items[value]) as TabItem).Header.ToString();
                                // Keeps only the text before the first space. For example, a
                                // header of "ABC 12" becomes the title "ABC"; a header with no
                                // space is used whole.
                                if (strHeader.Contains(" "))
                                    strHeader = strHeader.Substring(0, strHeader.IndexOf(" "));

                                TitleStr = strHeader;
                                break;
                            }
                    }

                }
                catch(Exception ex)
                {
                    LogHelper.WriteLog("设置天翼云播标题发生异常：" + ex.Message);
                }

                // Raised after the title update whether or not the lookup succeeded.
                OnPropertyChanged(() => SelectedCloudRadioTab);
            }
                
        }

        public string TitleStr
        {
            get { return _titleStr; }
            set { _titleStr = value;
                OnPropertyChanged(() => TitleStr);
            }
        }

        /// <summary>
        /// Visibility of the media file sub-list, driven by IsMediaFileExpended.
        /// </summary>
        public Visibility IsMediaFileExpand
        {
            get { return _isMediaFileExpand; }
            set
            {
                _isMediaFileExpand = value;
                OnPropertyChanged(() => IsMediaFileExpand);
            }
        }

        public Visibility IsRealRadioExpand
        {
            get { return _isRealRadioExpand; }
            set
            {
                _isRealRadioExpand = value;
                OnPropertyChanged(() => IsRealRadioExpand);
            }
        }

        /// <summary>
        /// This setter raises no change notification for itself. It only repaints icons and toggles
        /// IsMediaFileExpand, and IsExpended writes it to force collapse.
        /// </summary>
        public bool IsMediaFileExpended
        {
            get { return _isMediaFileExpended; }
            set {
                _isMediaFileExpended = value;


                // Expanding while the sidebar is wide highlights media files, dims the other three
                // heads, shows the up-triangle tail and reveals the sub-list.
                if (value)//展开
                {
                    // When the sidebar is narrow, with IsExpended true, the sub-list stays hidden
                    // and only the tail arrow changes.
                    if (!IsExpended)//折叠
                    {
                        RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                        RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                        TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                        MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-hover.png", UriKind.RelativeOrAbsolute));
                        MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/icon_triangle_up_active.png", UriKind.RelativeOrAbsolute));

                        IsMediaFileExpand = Visibility.Visible;
                    }          
                    else
                    {
                        MediaFileTabItem.TailImg =new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    }
                    
                }
                else
                {
                    // Collapsing still leaves the media files head in its hover state, so the item
                    // stays marked as current while its sub-list hides.
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-hover.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                

                    IsMediaFileExpand = Visibility.Collapsed;
                }

                {

                    // Whatever branch ran, the other expandable item's tail is re-derived from its
                    // own flag so that one repaint cannot leave it stale.
                    if (IsRealRadioExpended)
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                }
            }
            }

        public MediaFile.MediaFileTabItem RadioGroup
        {
            get
            {
                return _radioGroup;
            }
        }

        /// <summary>
        /// Selecting the radio group highlights its head and dims the others. Deselecting only dims
        /// its own head, leaving the other heads to whichever setter selects the next item.
        /// </summary>
        public bool RadioGroupIsSelected
        {
            get
            {
                return _radioGroupIsSelected;
            }
            set
            {
                _radioGroupIsSelected = value;
                if(value)//激活
                {
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new System.Windows.Media.Imaging.BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));

                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-hover.png", UriKind.RelativeOrAbsolute));
                    
                }
                else
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));

                }

                {

                    // Both expandable parents' tails are rebuilt from their expansion flags,
                    // because selecting this item does not change expansion.
                    if (IsRealRadioExpended)
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                    if (IsMediaFileExpended)
                    {
                        MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                }
            }
        }

        public MediaFile.MediaFileTabItem MediaFileListTabItem
        {
            get
            {
                return _mediaFileList;
            }
        }

        public MediaFile.MediaFileTabItem MediaFileReviewTabItem
        {
            get
            {
                return _mediaFileReview;
            }
        }

        /// <summary>
        /// Fires for the media file list sub-item; in both branches every head icon is set to
        /// normal, so no parent stays highlighted while a sub-item is chosen.
        /// </summary>
        public bool MediaFileListIsSelected
        {
            get
            {
                return _mediaFileListIsSelected;
            }
            set
            {
                _mediaFileListIsSelected = value;
                if (value)//激活
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));

                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    
                    
                    // The tail arrow differs by selection: iCON_flod_normal1 while the list is
                    // selected, iCON_tree_flod_normal1 otherwise.
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));

                }
                else
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));

                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));

                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));

                }

                {

                    // Only the real-time item's tail is re-derived here; the media item's tail was
                    // already set in both branches above.
                    if (IsRealRadioExpended)
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                }
            }
        }

        public MediaFile.MediaFileTabItem MediaFileTabItem
        {
            get
            {
                return _mediaFileTabItem;
            }
        }

        public MediaFile.MediaFileTabItem RealTimeBroadcast
        {
            get
            {
                return _realTimeBroadcast;
            }
        }

        public MediaFile.MediaFileTabItem BeginRealTimeBroadcastTabItem
        {
            get
            {
                return _BeginRealTimeBroadcast;
            }
        }

        public MediaFile.MediaFileTabItem RealTimeBroadcastRecordTabItem
        {
            get
            {
                return _RealTimeBroadcastRecord;
            }
        }

        /// <summary>
        /// Mirrors MediaFileListIsSelected for the start-broadcast sub-item: all heads go to normal
        /// and only the real-time parent's tail changes with the selection.
        /// </summary>
        public bool BeginRealTimeBroadcastIsSelected
        {
            get
            {
                return _beginRealTimeBroadcastIsSelected;
            }
            set
            {
                _beginRealTimeBroadcastIsSelected = value;
                if (value)//激活
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    
                }
                else
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));

                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));

                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    
                }

                // The media item's tail is re-derived from IsMediaFileExpended, since this setter
                // changes nothing about that item's expansion.
                if (IsMediaFileExpended)
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));

                }
                else
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
            }
        }

        public MediaFile.MediaFileTabItem TimeBroadcast
        {
            get
            {
                return _timeBroadcast;
            }
        }
        

        /// <summary>
        /// Selecting timed broadcast highlights its head and dims the rest; deselecting only dims
        /// its own head.
        /// </summary>
        public bool TimeBroadcastIsSelected
        {
            get
            {
                return _timeBroadcastIsSelected;
            }
            set
            {
               _timeBroadcastIsSelected = value;
                if (value)//激活
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                }

                {

                    // Tails of both expandable parents are restored from their expansion flags
                    // after the head icons change.
                    if (IsRealRadioExpended)
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                    if (IsMediaFileExpended)
                    {
                        MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        MediaFileListTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                }
            }

        }

        /// <summary>
        /// Works like IsMediaFileExpended for the real-time group, toggling IsRealRadioExpand, and
        /// it also raises no change notification for itself.
        /// </summary>
        public bool IsRealRadioExpended
        {
            get { return _isRealRadioExpended; }
            set 
            { 
                _isRealRadioExpended = value;
                if (value)//展开
                {
                    // The sub-list is revealed only when the sidebar is wide; in the narrow state
                    // only the tail arrow changes to iCON_tree_flod_normal3.
                    if (!IsExpended)//折叠
                    {
                        RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                        MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                        TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));

                        RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-hover.png", UriKind.RelativeOrAbsolute));

                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/icon_triangle_up_active.png", UriKind.RelativeOrAbsolute));

                        IsRealRadioExpand = Visibility.Visible;
                    }
                    else
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    }
                    
                    
                }
                else
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                                       
                    // Collapsing keeps the real-time head in hover, so the group stays marked as
                    // current while its sub-items hide.
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-hover.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    

                    IsRealRadioExpand = Visibility.Collapsed;
                }

                {

                    // The media item's tail is re-derived afterwards so that expanding or
                    // collapsing this group does not overwrite its arrow.
                    if (IsMediaFileExpended)
                    {
                        MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        MediaFileListTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    }
                }
            }
        }

        /// <summary>
        /// A true value narrows the sidebar and folds everything away; both expansion flags are set
        /// to false through their setters, which run their own icon updates first. The selection
        /// repaint below then runs last and decides the final head and tail icons.
        /// </summary>
        public bool IsExpended
        {
            get { return _isExpended; }
            set {
                _isExpended = value;
                if (value)
                {
                    Col1Width = 42;
                    // Sub-item entries are hidden directly because a narrow column has no room to
                    // list them.
                    RealTimeBroadcastRecordTabItem.IsExpand = Visibility.Collapsed;
                    BeginRealTimeBroadcastTabItem.IsExpand = Visibility.Collapsed;
                    MediaFileListTabItem.IsExpand = Visibility.Collapsed;
                    MediaFileReviewTabItem.IsExpand = Visibility.Collapsed;

                    // Setting these through the properties also sets IsMediaFileExpand and
                    // IsRealRadioExpand to Collapsed.
                    IsRealRadioExpended = false;
                    IsMediaFileExpended = false;
                }
                else
                {
                    // Widening only restores the width. The parent groups stay collapsed until a
                    // user expands them again.
                    Col1Width = 150;
                }



                // These public fields raise no notifications and are only read here and in
                // CallBackCloudRadioChangedImg to pick hover or normal icons.
                if(MediaFileIsSelected)
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix()+ "/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-hover.png", UriKind.RelativeOrAbsolute));

                }
                else
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));

                }
                

                if (RealRadioIsSelected)
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                }

                // Reads the properties, so it reflects whatever was last written through their
                // setters.
                if (RadioGroupIsSelected)
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                }
                if(TimeBroadcastIsSelected)
                {
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                }



                OnPropertyChanged(() => IsExpended);
            }
        }

        /// <summary>
        /// Bound width of the left column; IsExpended switches it between 150 and 42.
        /// </summary>
        public int Col1Width
        {
            get {
                return _col1Width;
                               
                
            }
            set {
                _col1Width = value;
                OnPropertyChanged(() => Col1Width);
            }
        }

        private bool _isTabControlEnable = true;
        /// <summary>
        /// 是否可进行切换
        /// </summary>
        public bool IsTabControlEnable
        {
            // Set from HandleNotifyLockPreViewControl so that tab switching follows the lock
            // state.
            get { return _isTabControlEnable; }
            set
            {
                _isTabControlEnable = value;
                OnPropertyChanged(() => IsTabControlEnable);
            }
        }

        #region 指标统计

        /// <summary>
        /// The text form of the static counts, which is empty until the first count response is
        /// handled.
        /// </summary>
        private string _RadioDeviceCount = "";

        /// <summary>
        /// 云广播设备总数
        /// </summary>
        public string RadioDeviceCount
        {
            get { return _RadioDeviceCount; }
            set
            {
                _RadioDeviceCount = value;
                OnPropertyChanged(() => RadioDeviceCount);
            }
        }

        private string _RadioUseDeviceCount = "";

        /// <summary>
        /// 云广播设备分组中的设备数
        /// </summary>
        public string RadioUseDeviceCount
        {
            get { return _RadioUseDeviceCount; }
            set
            {
                _RadioUseDeviceCount = value;
                OnPropertyChanged(() => RadioUseDeviceCount);
            }
        }


        /// <summary>
        /// Derived value, not read from the response: total devices minus devices in use.
        /// </summary>
        private string _RadioLeftDeviceCount = "";

        /// <summary>
        /// 云广播设备可分组中的设备数
        /// </summary>
        public string RadioLeftDeviceCount
        {
            get { return _RadioLeftDeviceCount; }
            set
            {
                _RadioLeftDeviceCount = value;
                OnPropertyChanged(() => RadioLeftDeviceCount);
            }
        }

        #endregion

        #endregion


        #region 构造函数

        /// <summary>
        /// Order matters. The page is stored first because SwitchScreen adds controls to it, and
        /// the listeners are added before GetDeviceCount so that the response event has a handler.
        /// </summary>
        public CloudRadioVM(CloudRadioPage cloudRadioPage)
        {
            m_cloudRadioPage = cloudRadioPage;

            // Initialises the shared group data before any content control is created by
            // SwitchScreen(0).
            Device.CloudRadioGroupDataMgr.Init();

            // Removes this instance's handlers before adding them; EventMgr is given the same
            // method groups in both calls.
            RemoveListen();
            AddListener();

            // Index 0 is TabIndex.RadioGroupCtrl, so the radio group control is created and shown
            // at start, which matches the default selection flags.
            SwitchScreen(0);

            GetDeviceCount();
        }

        /// <summary>
        /// 获取设备数量
        /// </summary>
        private void GetDeviceCount()
        {
            // Posts with an empty body. The reply comes back as an EventMgr event under
            // S_GetDeviceUserCount._ID, which AddListener maps to CallBackGetDeviceUserCount.
            HttpMgr.SendPost(S_GetDeviceUserCount._ID, S_GetDeviceUserCount._URL, "");
        }

        /// <summary>
        /// 获取回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackGetDeviceUserCount(object pArg)
        {
            // The callback can arrive off the UI thread; it re-enters itself through a synchronous
            // Dispatcher.Invoke so that the bound properties are set on the UI thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CallBackGetDeviceUserCount(pArg);
                });
                return;
            }
            // A null payload is ignored entirely, and the count properties keep their previous
            // text.
            if (pArg == null)
                return;

            S_GetDeviceUserCount response = (pArg as S_GetDeviceUserCount);

            // Only a zero code with data updates the static counts. Otherwise the previous counts,
            // starting at 0, are republished unchanged.
            if (response.code == 0 && null != response.data)
            {
                radioDeviceCount = response.data.radioDeviceCount;
                radioUseDeviceCount = response.data.radioUseDeviceCount;
            }

            this.RadioDeviceCount = radioDeviceCount.ToString();
            // For example, 10 total devices and 4 in use give "10", "6" and "4" for total,
            // remaining and used.
            this.RadioLeftDeviceCount = (radioDeviceCount - radioUseDeviceCount).ToString();
            this.RadioUseDeviceCount = radioUseDeviceCount.ToString();
        }

        /// <summary>
        /// Header indices return at once and change nothing. For any other index, FindControl shows
        /// the matching content control and collapses the rest; if none exists yet, one is created
        /// and added, and then the index is mapped to MyBase.SelectedCloudRadioAITab.
        /// </summary>
        public void SwitchScreen(int index)
        {
            if (index == (int)(TabIndex.TabMedia))
            {
                return;
            }
            else if (index == (int)(TabIndex.TabBroad))
            {
                return;
            }
            else
            if (!FindControl(index))
            {
                // MyBase is filled lazily from the main window's view model the first time a
                // control has to be created.
                if (null == MyBase)
                {
                    MyBase = (((RalleRel)System.Windows.Application.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM).CommonBase;
                }
                // A newly added control is visible by default while FindControl has just collapsed
                // every other child, so it becomes the only visible one. Each type is created once
                // and then reused by later calls.
                switch ((TabIndex)(index))
                {
                    case TabIndex.RadioGroupCtrl:
                        m_cloudRadioPage.StackPanelMain.Children.Add(new RadioGroupCtrl());
                        break;
                    case TabIndex.MediaFileListCtrl:
                        m_cloudRadioPage.StackPanelMain.Children.Add(new MediaFileListCtrl());
                        break;
                    case TabIndex.MediaFileAuditCtrl:
                        m_cloudRadioPage.StackPanelMain.Children.Add(new MediaFileAuditCtrl());
                        break;
                    case TabIndex.RealTimeBroadcast:
                        m_cloudRadioPage.StackPanelMain.Children.Add(new AddRealTimeBroadcast());
                        break;
                    case TabIndex.RealTimeBroadcastHistory:
                        m_cloudRadioPage.StackPanelMain.Children.Add(new RealTimeBroadcastHistory());
                        break;
                    case TabIndex.Timedbroadcast:
                        m_cloudRadioPage.StackPanelMain.Children.Add(new Timedbroadcast());
                        break;
                    // For an unknown index FindControl matched nothing and collapsed every child.
                    // This logs and returns before MyBase is touched.
                    default:
                        LogHelper.WriteLog(string.Format("天翼云播设置TabItem 出现未知Index:{0}",index));
                        return;
                }
            }

            // Skips the two header positions in TabIndex. For example, TabIndex.RealTimeBroadcast,
            // which is 5, maps to 3, and TabIndex.MediaFileListCtrl, which is 2, maps to 1.
            switch ((TabIndex)(index))
            {
                case TabIndex.RadioGroupCtrl:
                    MyBase.SelectedCloudRadioAITab = 0;
                    break;
                case TabIndex.MediaFileListCtrl:
                    MyBase.SelectedCloudRadioAITab = 1;
                    break;
                case TabIndex.MediaFileAuditCtrl:
                    MyBase.SelectedCloudRadioAITab = 2;
                    break;
                case TabIndex.RealTimeBroadcast:
                    MyBase.SelectedCloudRadioAITab = 3;
                    break;
                case TabIndex.RealTimeBroadcastHistory:
                    MyBase.SelectedCloudRadioAITab = 4;
                    break;
                case TabIndex.Timedbroadcast:
                    // This case uses the CloudRadioAITab member by name instead of a literal
                    // number.
                    MyBase.SelectedCloudRadioAITab = (int)CloudRadioAITab.定时播发;
                    break;
                case TabIndex.TabMedia:
                case TabIndex.TabBroad:
                    break;
            }
        }

        /// <summary>
        /// Matches on the runtime type name of each child, so every created control's class name
        /// must equal one of these strings.
        /// </summary>
        private bool FindControl(int index)
        {
            string strTargetControlName = "";
            bool isFind = false;
            // If the index matches no case the name stays empty, so no child matches, every child
            // is collapsed and false is returned.
            if (index == (int)TabIndex.RadioGroupCtrl)
            {
                strTargetControlName = "RadioGroupCtrl";
            }
            else if (index == (int)TabIndex.MediaFileListCtrl)
            {
                strTargetControlName = "MediaFileListCtrl";
            }

            else if (index == (int)TabIndex.MediaFileAuditCtrl)
            {
                strTargetControlName = "MediaFileAuditCtrl";
            }
            else if (index == (int)TabIndex.RealTimeBroadcast)
            {
                strTargetControlName = "AddRealTimeBroadcast";
            }
            else if (index == (int)TabIndex.RealTimeBroadcastHistory)
            {
                strTargetControlName = "RealTimeBroadcastHistory";
            }
            else if (index == (int)TabIndex.Timedbroadcast)
            {
                strTargetControlName = "Timedbroadcast";
            }

            // Visits every child and sets each one's visibility, so at most one content type stays
            // visible. Every child must be a UserControl because the loop casts each one.
            foreach (UserControl control in m_cloudRadioPage.StackPanelMain.Children)
            {
                if (control.GetType().Name == strTargetControlName)
                {
                    isFind = true;
                    control.Visibility = Visibility.Visible;
                }
                else
                {
                    control.Visibility = Visibility.Collapsed;
                }
            }
            // False tells SwitchScreen to create and add the control.
            return isFind;
        }

        #region 监听事件
        /// <summary>
        /// Registers the three handlers; RemoveListen must be given the same method groups to undo
        /// this.
        /// </summary>
        public void AddListener()
        {
            EventMgr.AddListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            EventMgr.AddListener(EventId.NotifyChangeCloudRadioImg, CallBackCloudRadioChangedImg);
            EventMgr.AddListener(S_GetDeviceUserCount._ID, CallBackGetDeviceUserCount);
        }

        public void RemoveListen()
        {
            EventMgr.RemoveListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            EventMgr.RemoveListener(EventId.NotifyChangeCloudRadioImg, CallBackCloudRadioChangedImg);
            EventMgr.RemoveListener(S_GetDeviceUserCount._ID, CallBackGetDeviceUserCount);
        }

        //轮巡模式中，改变窗口的解锁状态
        private void HandleNotifyLockPreViewControl(object obj)
        {
            // Convert.ToBoolean turns a null argument into false, which disables tab switching.
            bool isUnlock = Convert.ToBoolean(obj);
            //修改UI
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("处理轮巡模式相关的UI模式", () =>
            {
                IsTabControlEnable = isUnlock;
            });
        }

        /// <summary>
        /// Repaints every head and tail icon from the current selection and expansion flags, and is
        /// used when the icons need refreshing from outside.
        /// </summary>
        private void CallBackCloudRadioChangedImg(object pArg)
        {

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("云广播左侧状态栏更新", () =>
            {
                             
                // Builds the file name by inserting "hover" or "normal"; for example, a selected
                // radio group gives ".../Tab_iCON_Broadcast_packet_management-hover.png".
                RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_Broadcast_packet_management-" + (RadioGroupIsSelected ? "hover" : "normal") + ".png", UriKind.RelativeOrAbsolute));
                TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_timed_broadcast-" + (TimeBroadcastIsSelected ? "hover" : "normal") + ".png", UriKind.RelativeOrAbsolute));                   
                
                
                // The media and real-time heads depend on the public fields MediaFileIsSelected
                // and RealRadioIsSelected, not on the sub-item selection properties.
                MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_media_files-" + (MediaFileIsSelected ? "hover" : "normal") + ".png", UriKind.RelativeOrAbsolute));                    
                                    
                RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/bar/Tab_iCON_real_time_broadcast-" + (RealRadioIsSelected ? "hover" : "normal") + ".png", UriKind.RelativeOrAbsolute));                    

                


                // Tails use iCON_flod_normal1 when a group is expanded and iCON_tree_flod_normal1
                // when it is not.
                if(IsRealRadioExpended)
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }

                if(IsMediaFileExpended)
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    MediaFileListTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
            });
        }

        #endregion

        #endregion

        //模块类型枚举
        private enum TabIndex
        {
            /// <summary>
            /// The values run from 0 to 7 in this order and must line up with CloudRadioTabControl
            /// item positions. TabMedia at 1 and TabBroad at 4 are group headers without content.
            /// </summary>
            RadioGroupCtrl,
            TabMedia,
            MediaFileListCtrl,
            MediaFileAuditCtrl,
            TabBroad,
            RealTimeBroadcast,
            RealTimeBroadcastHistory,
            Timedbroadcast
        }
    }
}
