/*
 * Drives the cloud broadcast page: the left navigation bar and the content panel. Picking a tab
 * index through SelectedCloudRadioTab calls SwitchScreen. SwitchScreen uses FindControl to show a
 * page already in the page's StackPanelMain, or creates one and adds it, and then records a
 * matching value in MyBase.SelectedCloudRadioAITab. The tab's header text becomes TitleStr. The
 * bool selection and expansion properties rebuild the head and tail icons of the shared
 * MediaFileTabItem objects on every set, and IsExpended also sets the bar width. The constructor
 * registers two event handlers, and RemoveListen detaches them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using DrareTra.Helpers;
using ICSharpCode.SharpZipLib.Core;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using DrareTra;
using CyveNo.Event;
using CyveNo.Device;

namespace CyveNo.Views.CloudRadio.VM
{
    /// <summary>
    /// Inherits OnPropertyChanged and the MyBase member from ViewModelBase. MyBase is read and
    /// assigned through the base class in SwitchScreen.
    /// </summary>
    public class CloudRadioVM : ViewModels.ViewModelBase
    {
        /// <summary>
        /// Starts equal to RadioGroup's head text because the constructor opens tab 0. The
        /// SelectedCloudRadioTab setter replaces it later with the selected tab's header.
        /// </summary>
        private string _titleStr = "播报分组管理";

        public static int radioDeviceCount = 0;
        public static int radioUseDeviceCount = 0;

        /// <summary>
        /// 云广播中的对应Tab Item的下标 Index
        /// </summary>
        private enum TabIndex
        {
            /// <summary>
            /// 播报分组管理
            /// </summary>
            RadioGroupCtrl = 0,

            /// <summary>
            /// 媒体文件管理
            /// </summary>
            TabMedia = 1,

            /// <summary>
            /// 媒体文件列表
            /// </summary>
            MediaFileListCtrl = 2,

            /// <summary>
            /// 媒体文件审核
            /// </summary>
            MediaFileAuditCtrl = 3,

            /// <summary>
            /// 实时播报
            /// </summary>
            TabBroad = 4,

            /// <summary>
            /// 发起实时播报
            /// </summary>
            RealTimeBroadcast = 5,

            /// <summary>
            /// 实时播报记录
            /// </summary>
            RealTimeBroadcastHistory = 6,

            /// <summary>
            /// 定时播报
            /// </summary>
            Timedbroadcast = 7
        }

        /// <summary>
        /// Holds a TabIndex value as an int. Values 1 (TabMedia) and 4 (TabBroad) are group headers
        /// that have no page of their own.
        /// </summary>
        private int _selectedCloudRadioTab;

        /// <summary>
        /// 获取设置 SelectedCloudRadioTab
        /// </summary>
        public int SelectedCloudRadioTab
        {
            get { return _selectedCloudRadioTab; }
            set
            {
                // Runs before the field is stored, so during page creation the getter still
                // returns the previous index.
                SwitchScreen(value);
                _selectedCloudRadioTab = value;

                try
                {
                    // Only page indices change the title. The two group headers leave TitleStr as
                    // it was.
                    switch (value)
                    {
                        case (int)TabIndex.TabMedia:
                        case (int)TabIndex.TabBroad:
                            //不做标题 设置处理 云播本身无 媒体文件管理、实时播报Tab项
                            break;
                        default:
                            // Relies on the TabControl's item order matching TabIndex. An index
                            // out of range, an item that is not a TabItem, or a null Header
                            // throws, and the catch below logs it and keeps the old title.
                            string header = (m_cloudRadioPage.CloudRadioTabControl.Items[value] as TabItem).Header.ToString();
                            // Keeps only the text before the first space. For example, a header
                            // "定时播报 12" becomes "定时播报", so anything appended after a space never
                            // reaches the title.
                            if (header.Contains(" "))
                            {
                                header = header.Substring(0, header.IndexOf(" "));
                            }
                            TitleStr = header;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog("设置云播标题发生异常：" + ex.Message);
                }

                // Raised even when the title step failed, so bindings always see the new index.
                OnPropertyChanged(() => SelectedCloudRadioTab);
            }
        }

        /// <summary>
        /// 获取设置 TitleStr
        /// </summary>
        public string TitleStr
        {
            get { return _titleStr; }
            set
            {
                _titleStr = value;
                OnPropertyChanged(() => TitleStr);
            }
        }


        /// <summary>
        /// 媒体文件管理 Tab子项展开与关闭的枚举
        /// </summary>
        private Visibility _isMediaFileExpand;

        /// <summary>
        /// 实时播报Tab子项 展开与关闭的枚举
        /// </summary>
        private Visibility _isRealRadioExpand;

        /// <summary>
        /// 媒体文件管理的子项 是否为展开状态
        /// </summary>
        private bool _isMediaFileExpended = false;
        /// <summary>
        /// Backing field for MediaFileListIsSelected. Like the other selection flags, it changes
        /// icons only and raises no property notification.
        /// </summary>
        private bool _mediaFileListIsSelected;

        /// <summary>
        /// MediaFileIsSelected and RealRadioIsSelected are plain fields with no notification.
        /// IsExpended and CallBackCloudRadioChangedImg read them to choose between the hover and
        /// normal icons of the two group items.
        /// </summary>
        public bool MediaFileIsSelected;
        public bool RealRadioIsSelected;
        /// <summary>
        /// 实时播报的子项 是否为展开状态
        /// </summary>
        private bool _isRealRadioExpended = false;

        /// <summary>
        /// 获取媒体文件管理 Tab子项展开与关闭的枚举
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

        /// <summary>
        /// 获取实时播报Tab子项 展开与关闭的枚举
        /// </summary>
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
        /// Opens or closes the media file group. The setter raises no notification; the UI follows
        /// through IsMediaFileExpand and the icon properties instead. It ends by re-deriving the
        /// real-time group's tail arrow, so that arrow matches IsRealRadioExpended whichever branch
        /// ran.
        /// </summary>
        public bool IsMediaFileExpended
        {
            get { return _isMediaFileExpended; }
            set
            {
                //启用此功能 监控数值有变化 需将播报分组Tab和 实时播报Tab设置折叠状态
                _isMediaFileExpended = value;
                if (value)
                {
                    // Opening only happens while the bar is wide (IsExpended false). In the narrow
                    // bar only the tail arrow changes and the sub-items stay hidden.
                    if (!IsExpended)
                    {
                        RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                        RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                        TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                        MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-hover.png", UriKind.RelativeOrAbsolute));
                        MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/icon_triangle_up_active.png", UriKind.RelativeOrAbsolute));
                        // Makes the two sub-items visible through the bound IsMediaFileExpand.
                        // Closing sets it back to Collapsed below.
                        IsMediaFileExpand = Visibility.Visible;
                    }
                    else
                    {
                        MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    }
                }
                else
                {
                    // Closing resets every group head and the media arrow. This is the branch
                    // IsExpended triggers when it narrows the bar.
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-hover.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    IsMediaFileExpand = Visibility.Collapsed;
                }

                // Recomputes the other group's arrow. Without this step, an arrow set by an
                // earlier setter could stay stale after the heads are reset.
                if (IsRealRadioExpended)
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }

            }
        }

        /// <summary>
        /// Starts with the hover icon because RadioGroupIsSelected starts true and tab 0 is the
        /// first page shown.
        /// </summary>
        private MediaFileTabItem _radioGroup = new MediaFileTabItem { HeadText = "播报分组管理", HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-hover.png", UriKind.RelativeOrAbsolute)) };

        /// <summary>
        /// 获取播报分组管理Tab控件
        /// </summary>
        public MediaFileTabItem RadioGroup
        {
            get { return _radioGroup; }
        }

        /// <summary>
        /// Defaults to true to match the constructor's SwitchScreen(0). IsExpended and
        /// CallBackCloudRadioChangedImg read it to pick this item's icon.
        /// </summary>
        private bool _radioGroupIsSelected = true;

        /// <summary>
        /// When true, every other head becomes normal and this one hover. When false, only this
        /// head is reset, so the newly selected item's own setter must supply its highlight. Both
        /// group arrows are then rebuilt from their expanded flags.
        /// </summary>
        public bool RadioGroupIsSelected
        {
            get { return _radioGroupIsSelected; }
            set
            {
                _radioGroupIsSelected = value;
                if (value)
                {
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                }

                if (IsRealRadioExpended)
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }

                if (IsMediaFileExpended)
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
            }
        }

        /// <summary>
        /// The media sub-items start collapsed. IsExpended collapses them again whenever the bar
        /// narrows.
        /// </summary>
        private MediaFileTabItem _mediaFileList = new MediaFileTabItem { HeadText = "媒体文件列表", IsExpand = Visibility.Collapsed };

        private MediaFileTabItem _mediaFileReview = new MediaFileTabItem { HeadText = "媒体文件审核", IsExpand = Visibility.Collapsed };


        /// <summary>
        /// 获取媒体文件列表 Tab控件
        /// </summary>
        public MediaFileTabItem MediaFileListTabItem
        {
            get { return _mediaFileList; }
        }

        /// <summary>
        /// 获取媒体文件审核 Tab控件
        /// </summary>
        public MediaFileTabItem MediaFileReviewTabItem
        {
            get { return _mediaFileReview; }
        }

        /// <summary>
        /// Both branches reset all four heads to normal. They differ only in the media group's tail
        /// arrow, which depends on whether this sub-item is selected. The real-time arrow is then
        /// rebuilt from IsRealRadioExpended.
        /// </summary>
        public bool MediaFileListIsSelected
        {
            get { return _mediaFileListIsSelected; }
            set
            {
                _mediaFileListIsSelected = value;

                if (value)
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }

                if (IsRealRadioExpended)
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
            }
        }


        /// <summary>
        /// The media group starts unselected, with the normal head and the closed-tree arrow. The
        /// IsSelected and Expended setters replace both images later.
        /// </summary>
        private MediaFileTabItem _mediaFileTabItem = new MediaFileTabItem { HeadText = "媒体文件管理", HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute)), TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute)) };

        /// <summary>
        /// 获取媒体文件管理Tab控件
        /// </summary>
        public MediaFileTabItem MediaFileTabItem
        {
            get { return _mediaFileTabItem; }
        }


        /// <summary>
        /// The real-time group starts like the media group. Its two sub-items below start collapsed
        /// and, like the media sub-items, are hidden again by IsExpended.
        /// </summary>
        private MediaFileTabItem _realTimeBroadcast = new MediaFileTabItem { HeadText = "实时播报", HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute)), TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute)), IsExpand = Visibility.Collapsed };
        private MediaFileTabItem _BeginRealTimeBroadcast = new MediaFileTabItem { HeadText = "发起实时播报", IsExpand = Visibility.Collapsed };
        private MediaFileTabItem _RealTimeBroadcastRecord = new MediaFileTabItem { HeadText = "实时播报记录", IsExpand = Visibility.Collapsed };

        /// <summary>
        /// 获取实时播报 Tab控件
        /// </summary>
        public MediaFileTabItem RealTimeBroadcast
        {
            get { return _realTimeBroadcast; }
        }

        /// <summary>
        /// 获取发起实时播报 Tab控件
        /// </summary>
        public MediaFileTabItem BeginRealTimeBroadcastTabItem
        {
            get { return _BeginRealTimeBroadcast; }
        }

        /// <summary>
        /// 获取实时播报记录 Tab控件
        /// </summary>
        public MediaFileTabItem RealTimeBroadcastRecordTabItem
        {
            get { return _RealTimeBroadcastRecord; }
        }

        /// <summary>
        /// Backing field for BeginRealTimeBroadcastIsSelected. It is stored and read only by that
        /// property.
        /// </summary>
        private bool _beginRealTimeBroadcastIsSelected;

        /// <summary>
        /// Mirrors MediaFileListIsSelected for the real-time group. All heads go to normal in both
        /// branches, and the value decides only the real-time group's tail arrow. The media arrow
        /// is then rebuilt from IsMediaFileExpended.
        /// </summary>
        public bool BeginRealTimeBroadcastIsSelected
        {
            get { return _beginRealTimeBroadcastIsSelected; }
            set
            {
                _beginRealTimeBroadcastIsSelected = value;
                if (value)
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }

                if (IsMediaFileExpended)
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
            }
        }

        private bool _timeBroadcastIsSelected;

        /// <summary>
        /// Only a head icon is set. This item has no sub-items and no tail arrow.
        /// </summary>
        private MediaFileTabItem _timeBroadcast = new MediaFileTabItem { HeadText = "定时播报", HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute)) };

        /// <summary>
        /// 定时播报Tab控件
        /// </summary>
        public MediaFileTabItem TimeBroadcast
        {
            get { return _timeBroadcast; }
        }

        /// <summary>
        /// When true, this head turns hover and the other three turn normal. When false, only this
        /// head is reset. Afterwards the group arrows are rebuilt from the two expanded flags.
        /// </summary>
        public bool TimeBroadcastIsSelected
        {
            get { return _timeBroadcastIsSelected; }
            set
            {
                _timeBroadcastIsSelected = value;
                if (value)
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                }

                if (IsRealRadioExpended)
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }

                if (IsMediaFileExpended)
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    MediaFileListTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
            }
        }

        /// <summary>
        /// Real-time counterpart of IsMediaFileExpended. It follows the same rule that sub-items
        /// open only while the bar is wide, and it raises no notification of its own.
        /// </summary>
        public bool IsRealRadioExpended
        {
            get { return _isRealRadioExpended; }
            set
            {
                _isRealRadioExpended = value;
                if (value)
                {
                    //启用此功能 监控数值有变化 需将播报分组Tab和媒体文件管理Tab设置折叠状态
                    if (!IsExpended)
                    {

                        RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                        MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                        TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                        RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-hover.png", UriKind.RelativeOrAbsolute));
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/icon_triangle_up_active.png", UriKind.RelativeOrAbsolute));

                        // Shows the real-time sub-items through the bound IsRealRadioExpand. The
                        // else branch below hides them again.
                        IsRealRadioExpand = Visibility.Visible;
                    }
                    else
                    {
                        RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    }
                }
                else
                {
                    // The branch IsExpended triggers when it narrows the bar. It resets the other
                    // heads and hides the sub-items.
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-hover.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    IsRealRadioExpand = Visibility.Collapsed;
                }

                // Rebuilds the media group's arrow after the real-time group changes, as the media
                // setter does the other way around.
                if (IsMediaFileExpended)
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    MediaFileListTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }

            }
        }


        /// <summary>
        /// True means the narrow bar. The getter is read by both Expended setters to decide whether
        /// sub-items may open.
        /// </summary>
        private bool _isExpended;
        /// <summary>
        /// Changes the bar width and closes both groups, then rebuilds all four head icons from the
        /// selection flags. The order matters: the Expended setters reset heads to normal first,
        /// and the blocks below overwrite those resets with the hover icon for whichever item is
        /// selected.
        /// </summary>
        public bool IsExpended
        {
            get { return _isExpended; }
            set
            {
                _isExpended = value;
                if (value)
                {
                    // For example, true gives a 42-wide column and false gives 150, through the
                    // bound Col1Width.
                    Col1Width = 42;
                    RealTimeBroadcastRecordTabItem.IsExpand = Visibility.Collapsed;
                    BeginRealTimeBroadcastTabItem.IsExpand = Visibility.Collapsed;
                    MediaFileListTabItem.IsExpand = Visibility.Collapsed;
                    MediaFileReviewTabItem.IsExpand = Visibility.Collapsed;


                    // Forces both groups closed. Their false branches run even if the groups were
                    // already closed, because the setters do not compare old and new values.
                    IsRealRadioExpended = false;
                    IsMediaFileExpended = false;
                }
                else
                {
                    // Widening restores the width only. The groups stay closed until an Expended
                    // setter opens them again.
                    Col1Width = 150;
                }

                // From here on, each head depends only on its selection flag and not on the
                // previous images. For example, with MediaFileIsSelected true the media group gets
                // the hover head and the fold-3 arrow.
                if (MediaFileIsSelected)
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-normal.png", UriKind.RelativeOrAbsolute));
                }

                if (RealRadioIsSelected)
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal3.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                    RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                }

                if (RadioGroupIsSelected)
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-normal.png", UriKind.RelativeOrAbsolute));
                }

                if (TimeBroadcastIsSelected)
                {
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-hover.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-normal.png", UriKind.RelativeOrAbsolute));
                }

                // Of the values this setter changes, IsExpended and the Col1Width set above raise
                // notifications here. The selection and expansion flags do not.
                OnPropertyChanged(() => IsExpended);
            }
        }

        /// <summary>
        /// Starts at 150, the wide-bar width that IsExpended false restores.
        /// </summary>
        private int _col1Width = 150;

        /// <summary>
        /// 获取设置Col1宽度
        /// </summary>
        public int Col1Width
        {
            get { return _col1Width; }
            set
            {
                _col1Width = value;
                OnPropertyChanged(() => Col1Width);
            }
        }

        /// <summary>
        /// Starts enabled. HandleNotifyLockPreViewControl sets it from the lock event's argument.
        /// </summary>
        private bool _isTabControlEnable = true;

        /// <summary>
        /// 播报分组等是否可用
        /// </summary>
        public bool IsTabControlEnable
        {
            get { return _isTabControlEnable; }
            set
            {
                _isTabControlEnable = value;
                OnPropertyChanged(() => IsTabControlEnable);
            }
        }

        /// <summary>
        /// The page that owns CloudRadioTabControl and StackPanelMain. All page controls are added
        /// to, looked up in and shown or hidden within that panel.
        /// </summary>
        private CloudRadioPage m_cloudRadioPage;

        /// <summary>
        /// The page is stored first because SwitchScreen needs m_cloudRadioPage. Then the group
        /// data manager is initialised, the two listeners are registered and the group page is
        /// opened.
        /// </summary>
        public CloudRadioVM(CloudRadioPage cloudRadioPage)
        {
            m_cloudRadioPage = cloudRadioPage;
            CloudRadioGroupDataMgr.Init();
            AddListener();

            // Calls SwitchScreen directly instead of setting SelectedCloudRadioTab. The field
            // keeps its default 0 and TitleStr keeps its initializer, so no title lookup on the
            // TabControl happens here.
            SwitchScreen(0);
        }

        /// <summary>
        /// 设置播报分组等 Tab下的默认展示页面
        /// </summary>
        /// <param name="index">Tab控件的下标</param>
        public void SwitchScreen(int index)
        {
            //不设置媒体文件管理和 实时播报的页面
            if(index == (int)TabIndex.TabMedia || index == (int)TabIndex.TabBroad)
            {
                // Group header indices have no page. Returning here leaves the visible page and
                // MyBase's tab value unchanged.
                return;
            }

            // FindControl has already collapsed every non-matching page. When nothing matched, a
            // new control is created and appended, and it is visible by default. Each page type is
            // therefore created at most once per page, and later visits reuse it with its state
            // kept.
            if(!FindControl(index))
            {
                //只未初始化 首次使用CommonBase 变量时  程序才会初始化
                if(MyBase == null)
                {
                    // MyBase is read from the main window's view model the first time a page must
                    // be created. This assumes the main window is a RalleRel whose
                    // DataContext is a MainWindowVM; otherwise the cast throws or yields null.
                    MyBase = (((RalleRel)Application.Current.MainWindow).DataContext as CyveNo.VM.MainWindowVM).CommonBase;
                }
                //默认为播报分组管理主页面
                switch ((TabIndex)index)
                {
                    case TabIndex.RadioGroupCtrl://播报分组管理
                        // A tracking entry with a page-specific key is written only when the page
                        // is first created, not on later switches back to it.
                        TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_groupManage");
                        this.m_cloudRadioPage.StackPanelMain.Children.Add(new RadioGroupCtrl());
                        break;
                    case TabIndex.MediaFileListCtrl: //媒体文件列表
                        TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_mediaFileList");
                        this.m_cloudRadioPage.StackPanelMain.Children.Add(new MediaFileListCtrl());
                        break;
                    case TabIndex.MediaFileAuditCtrl: //媒体文件审核
                        TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_mediaFileCheck");
                        this.m_cloudRadioPage.StackPanelMain.Children.Add(new MediaFileAuditCtrl());
                        break;
                    case TabIndex.RealTimeBroadcast://实时播报
                        TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_createLiveTAB");
                        this.m_cloudRadioPage.StackPanelMain.Children.Add(new AddRealTimeBroadcast());
                        break;
                    case TabIndex.RealTimeBroadcastHistory: //实时播报记录
                        TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_liveList");
                        this.m_cloudRadioPage.StackPanelMain.Children.Add(new RealTimeBroadcastHistory());
                        break;
                    case TabIndex.Timedbroadcast: //定时播报
                        TalleViaLogHelper.AddTalleViaLog(null, "157000", "", "pc_AIcenter_cloudAudio_scheduleList");
                        this.m_cloudRadioPage.StackPanelMain.Children.Add(new Timedbroadcast());
                        break;
                    default:
                        // An unknown index is logged and the method returns before MyBase is
                        // touched. For example, index 9 gives an empty ctrlStr in FindControl, so
                        // every page has already been collapsed and the panel shows nothing.
                        LogHelper.WriteLog(string.Format("云播设置TabItem 出现未知Index:{0}", index), LogType.Warning);
                        return;
                }
            }

            // Runs for both new and reused pages. The first page creation in the constructor
            // either finds MyBase already set or assigns it above, so later reuse paths have
            // MyBase available. Each page index maps to one UserControlGroup value.
            switch ((TabIndex)index)
            {
                case TabIndex.RadioGroupCtrl:
                    base.MyBase.SelectedCloudRadioAITab = (int)RadioGroupVM.UserControlGroup.CloudRadioGroup;
                    break;
                case TabIndex.MediaFileListCtrl:
                    base.MyBase.SelectedCloudRadioAITab = (int)RadioGroupVM.UserControlGroup.CloudMedioFileList;
                    break;
                case TabIndex.MediaFileAuditCtrl:
                    base.MyBase.SelectedCloudRadioAITab = (int)RadioGroupVM.UserControlGroup.CloudMedioFileAudit;
                    break;
                case TabIndex.RealTimeBroadcast:
                    base.MyBase.SelectedCloudRadioAITab = (int)RadioGroupVM.UserControlGroup.CloudAddRealBroadcast;
                    break;
                case TabIndex.RealTimeBroadcastHistory:
                    base.MyBase.SelectedCloudRadioAITab = (int)RadioGroupVM.UserControlGroup.CloudRealHistory;
                    break;
                case TabIndex.Timedbroadcast:
                    base.MyBase.SelectedCloudRadioAITab = (int)RadioGroupVM.UserControlGroup.CloudTimeBroadcast;
                    break;
                case TabIndex.TabMedia:
                case TabIndex.TabBroad:
                    return;
            }
        }

        /// <summary>
        /// 查找页面中指定 类型的 控件 并设置为显示
        /// </summary>
        /// <param name="index">查询的类型的标识码</param>
        /// <returns>返回是否查找到指定类型的控件</returns>
        private bool FindControl(int index)
        {
            // Left empty for indices 1, 4 or any unknown value. An empty string matches no type
            // name, so every child is collapsed and false is returned.
            string ctrlStr = "";
            bool b_TypeFind = false;
            #region 获取控件类型字符串
            // Each string must equal the class name of the control SwitchScreen creates for that
            // index. If a class is renamed without changing its string, the lookup fails and a
            // duplicate page is added on every visit.
            if (index == (int)TabIndex.RadioGroupCtrl)
            {
                ctrlStr = "RadioGroupCtrl";
            }
            else if (index == (int)TabIndex.MediaFileListCtrl)
            {
                ctrlStr = "MediaFileListCtrl";
            }
            else if (index == (int)TabIndex.MediaFileAuditCtrl)
            {
                ctrlStr = "MediaFileAuditCtrl";
            }
            else if (index == (int)TabIndex.RealTimeBroadcast)
            {
                ctrlStr = "AddRealTimeBroadcast";
            }
            else if (index == (int)TabIndex.RealTimeBroadcastHistory)
            {
                ctrlStr = "RealTimeBroadcastHistory";
            }
            else if (index == (int)TabIndex.Timedbroadcast)
            {
                ctrlStr = "Timedbroadcast";
            }
            #endregion
            // Each child is cast to UserControl. A child of any other type would throw
            // InvalidCastException. Hiding happens in the same pass as the search, so at most the
            // matching type stays visible.
            foreach (UserControl control in m_cloudRadioPage.StackPanelMain.Children)
            {
                // Type.Name has no namespace, so only the simple class name is compared.
                if (control.GetType().Name == ctrlStr)
                {
                    b_TypeFind = true;
                    control.Visibility = Visibility.Visible;
                }
                else
                {
                    control.Visibility = Visibility.Collapsed;
                }
            }

            return b_TypeFind;

        }

        /// <summary>
        /// 添加监听
        /// </summary>
        public void AddListener()
        {
            // Handlers are registered as method groups. RemoveListen passes the same two methods
            // to detach them.
            EventMgr.AddListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            EventMgr.AddListener(EventId.NotifyChangeCloudRadioImg, CallBackCloudRadioChangedImg);
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        public void RemoveListen()
        {
            // Mirrors AddListener with the same event ids and handler methods.
            EventMgr.RemoveListener(EventId.NotifyLockPreViewControl, HandleNotifyLockPreViewControl);
            EventMgr.RemoveListener(EventId.NotifyChangeCloudRadioImg, CallBackCloudRadioChangedImg);
        }

        /// <summary>
        /// 回调 处理监控锁屏的 锁屏或解锁 处理
        /// </summary>
        /// <param name="pArgs"></param>
        private void HandleNotifyLockPreViewControl(object pArgs)
        {
            // A null argument converts to false, so the tabs become disabled. A value that cannot
            // be converted throws here, before the UI step.
            bool unLock = Convert.ToBoolean(pArgs);
            //处理UI
            AsyncExecuteUIHelper.AsyncExecuteTaskUIInvoke("处理轮巡模式相关的UI模式", () =>
            {
                // The bound enabled state follows the event's argument: true enables the
                // navigation and false disables it.
                IsTabControlEnable = unLock;
            });

        }

        #region 云播修改图标事件
        /// <summary>
        /// Rebuilds all four head icons from the selection flags and both group arrows from the
        /// expanded flags. Paths are built with SkinHelper.getDirecotryPrefix() at call time, so
        /// the images use whatever prefix it returns at that moment.
        /// </summary>
        private void CallBackCloudRadioChangedImg(object pArg)
        {
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("云广播左侧状态栏更新", () =>
            {
                // The file name is composed from the flag. For example, RadioGroupIsSelected true
                // gives "/bar/Tab_iCON_Broadcast_packet_management-hover.png", and false gives
                // "...-normal.png".
                RadioGroup.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_Broadcast_packet_management-" + (RadioGroupIsSelected ? "hover" : "normal") + ".png", UriKind.RelativeOrAbsolute));
                TimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_timed_broadcast-" + (TimeBroadcastIsSelected ? "hover" : "normal") + ".png", UriKind.RelativeOrAbsolute));
                MediaFileTabItem.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_media_files-" + (MediaFileIsSelected ? "hover" : "normal") + ".png", UriKind.RelativeOrAbsolute));
                RealTimeBroadcast.HeadImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/bar/Tab_iCON_real_time_broadcast-" + (RealRadioIsSelected ? "hover" : "normal") + ".png", UriKind.RelativeOrAbsolute));

                // The arrow images are chosen as in the setters: fold-1 when a group is expanded,
                // tree-fold-1 otherwise.
                if (IsRealRadioExpended)
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    RealTimeBroadcast.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }

                if (IsMediaFileExpended)
                {
                    MediaFileTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    MediaFileListTabItem.TailImg = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + @"/Arrow/iCON_tree_flod_normal1.png", UriKind.RelativeOrAbsolute));
                }
            });
        }
        #endregion 
    }
}
