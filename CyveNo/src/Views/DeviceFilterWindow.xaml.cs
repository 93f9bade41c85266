/*
 * Code-behind for a borderless filter window that wires the title-bar buttons to drag, close,
 * minimize, maximize and restore, and keeps view-model selection state in step with the sub-label
 * list boxes. A sub-label change compares each item's IsSelected flag with
 * ViewModel.SelectItemList. It then adds or removes that item as a child of the selected entries
 * in ViewModel.MenuLabels, rebuilds their Desc text and replaces MenuLabels with a new collection.
 * Three wrap panels collapse to 30 pixels on their first size change when taller, with a check box
 * to expand them. Other handlers open export and preview views, toggle the date picker, forward
 * wheel events and post a background tag-data request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Stylet;
using DrareTra.Net;
using CyveNo.Views.MessagesCenter;
using IModelDataHandle.NetData.CloudEyes;
using CyveNo.Event;
using CyveNo.ViewModels;
using static CyveNo.Views.DeviceFilterWindowViewModel;

namespace CyveNo.Views
{
    /// <summary>
    /// DeviceFilterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceFilterWindow : System.Windows.Window
    {
        public DeviceFilterWindow()
        {
            // InitializeComponent runs first so that the named XAML elements exist before the
            // window is handed to the view model.
            this.InitializeComponent();
            this.ViewModel.setWindow(this);
        }

        private List<MenuItemInfo> _lastSelecteds = new List<MenuItemInfo>();

        /// <summary>
        /// Natural height of the menu wrap panel, recorded before the panel is clamped to 30 and
        /// restored when menuExpandCheckBox is checked.
        /// </summary>
        private double _menuExpandHeight;
        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the window is only dragged while
            // it is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void Maximizae_Click(object sender, RoutedEventArgs e)
        {
            // Maximize and restore swap btnMax and btnMax2, so only the button that fits the
            // current state is visible.
            this.WindowState = WindowState.Maximized;
            btnMax2.Visibility = Visibility.Visible;
            btnMax.Visibility = Visibility.Collapsed;
        }

        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Normal;
            btnMax2.Visibility = Visibility.Collapsed;
            btnMax.Visibility = Visibility.Visible;
        }

        private void Labels_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void subLabels_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every item in the list box is walked, not just the added or removed ones, so each
            // call reconciles the whole list against SelectItemList.
            var subLabelsBox = sender as ListBox;
            if (null != subLabelsBox)
            {
                foreach (var curSelectedItem in subLabelsBox.Items)
                {
                    if (((MenuItemInfo)(curSelectedItem)).IsSelected)
                    {

                        var menuItemInfo = (MenuItemInfo)(curSelectedItem);
                        // Items are matched by Key, not by reference; ComIsTrue becomes true when
                        // an entry with the same Key is already recorded.
                        bool ComIsTrue = false;
                        foreach (MenuItemInfo info in ViewModel.SelectItemList)
                        {
                            if (info.Key == menuItemInfo.Key) { ComIsTrue = true; }
                        }
                        if (ViewModel.SelectItemList == null || !ComIsTrue)
                        {
                            // A newly selected item is recorded once and appended as a child of
                            // every top-level label that is currently selected.
                            ViewModel.SelectItemList.Add(menuItemInfo);
                            ObservableCollection<MenuItemInfo> Lable = new ObservableCollection<MenuItemInfo>();
                            foreach (MenuItemInfo MenuItem in ViewModel.MenuLabels)
                            {
                                if (MenuItem.IsSelected)
                                {
                                    MenuItem.Children.Add(menuItemInfo);
                                    // Desc is rebuilt by prefixing each child with a comma.
                                    // Children with Desc "A" and "B" give ",A,B", and the
                                    // Substring below trims this to "A,B".
                                    MenuItem.Desc = "";
                                    foreach (var child in MenuItem.Children)
                                    {
                                        MenuItem.Desc = MenuItem.Desc + "," + child.Desc;
                                    }
                                   
                                    if(MenuItem.Children.Count==0)
                                    {
                                        MenuItem.Desc = MenuItem.AlternativeDesc;
                                    }
                                    else
                                    {
                                        MenuItem.Desc = MenuItem.Desc.Substring(1, MenuItem.Desc.Length - 1);
                                    }
                                   
                                }
                                // Every top-level entry, selected or not, is copied into a new
                                // collection, so MenuLabels receives a new instance rather than
                                // only in-place edits.
                                Lable.Add(MenuItem);
                            }
                            ViewModel.MenuLabels = Lable;
                        }
                        else //标签重复点击变索引
                        {
                            // An item whose Key is already recorded is not added a second time;
                            // only its IsSelected flag is set again.
                            menuItemInfo.IsSelected = true;
                        }

                    }
                    else
                    {
                        // An unselected item is acted on only if its Key is recorded, so items
                        // that were never selected are skipped on every pass.
                        var menuItemInfo = (MenuItemInfo)(curSelectedItem);
                        bool ComIsTrue = false;
                        foreach (MenuItemInfo info in ViewModel.SelectItemList)
                        {
                            if (menuItemInfo.Key == info.Key) { ComIsTrue = true; }
                        }
                        if (ViewModel.SelectItemList != null & ComIsTrue)
                        {
                            // Keys stay unique in SelectItemList because the add branch checks
                            // them first, so removing the first match removes the only entry.
                            ViewModel.SelectItemList.Remove(ViewModel.SelectItemList.FirstOrDefault(p => p.Key == menuItemInfo.Key));
                            ObservableCollection<MenuItemInfo> Lable = new ObservableCollection<MenuItemInfo>();
                            foreach (MenuItemInfo MenuItem in ViewModel.MenuLabels)
                            {
                                if (MenuItem.IsSelected)
                                {
                                    // Matching children are gathered first so the removal loop
                                    // below does not change Children while that collection is
                                    // being enumerated.
                                    ObservableCollection<MenuItemInfo> MiniLable = new ObservableCollection<MenuItemInfo>();
                                    foreach (var child in MenuItem.Children)
                                    {
                                        if (child.Key == menuItemInfo.Key)
                                        {
                                            MiniLable.Add(child);
                                        }

                                    }
                                    foreach (var miniItem in MiniLable)
                                    {

                                        if (miniItem.Key == menuItemInfo.Key)
                                        {
                                            // Each collected match removes one child with that
                                            // Key, so repeated copies of the same child under one
                                            // label are all removed.
                                            MenuItem.Children.Remove(MenuItem.Children.FirstOrDefault(p => p.Key == miniItem.Key));
                                        }
                                    }
                                    MenuItem.Desc = "";
                                    foreach (var child in MenuItem.Children)
                                    {
                                        MenuItem.Desc = MenuItem.Desc + "," + child.Desc;
                                    }

                                    // After a removal, a label can be left with no children, and
                                    // its Desc then falls back to AlternativeDesc.
                                    if (MenuItem.Children.Count == 0)
                                    {
                                        MenuItem.Desc = MenuItem.AlternativeDesc;
                                    }
                                    else
                                    {
                                        MenuItem.Desc = MenuItem.Desc.Substring(1, MenuItem.Desc.Length - 1);
                                    }

                                }
                                Lable.Add(MenuItem);
                            }
                            ViewModel.MenuLabels = Lable;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects MenuItemInfo objects from a list of selected items. A FrameworkElement
        /// contributes its DataContext when that is a MenuItemInfo, and any other item is taken
        /// when it is a MenuItemInfo itself. Null and other items are skipped, order follows the
        /// input, and an empty list yields an empty result.
        /// </summary>
        private static List<MenuItemInfo> GetMenuItemInfos(System.Collections.IList listBoxSelectedItems)
        {
            List<MenuItemInfo> result = new List<MenuItemInfo>();
            foreach (var selectedItem in listBoxSelectedItems)
            {
                var fmElement = selectedItem as FrameworkElement;
                if (null != fmElement)
                {
                    var menuItemInfo = fmElement.DataContext as MenuItemInfo;
                    if (null != menuItemInfo)
                    {
                        result.Add(menuItemInfo);
                    }
                }
                else
                {
                    var listBoxItem = selectedItem as MenuItemInfo;
                    if (null != listBoxItem)
                    {
                        result.Add(listBoxItem);
                    }
                }
            }
            return result;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Scrolls the data view back to its top.
            DataScrollViewer.ScrollToHome();
        }

        private void ExportHistory_OnClick(object sender, RoutedEventArgs e)
        {
            // A new export window is created and shown modelessly on each click, so several can be
            // open at once.
            var exportWindow = new ExportDeviceWindows();
            exportWindow.Show();
        }

        private double _labelExpandHeight;
        private double _subLabelExpandHeight;
        private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var menuPanel = sender as WrapPanel;
            if (null != menuPanel)
            {
                // The handler unsubscribes itself, so the measurement happens only on the first
                // size change. Later resizes neither re-clamp the panel nor attach more
                // Checked/Unchecked handlers.
                menuPanel.SizeChanged -= FrameworkElement_OnSizeChanged;
                Console.WriteLine();
                // A panel taller than one 30-pixel row is clamped. For example, an ActualHeight of
                // 90 is stored, Height becomes 30, and checking the box sets it back to 90.
                if (menuPanel.ActualHeight > 30)
                {
                    _menuExpandHeight = menuPanel.ActualHeight;
                    menuPanel.Height = 30;
                    //添加展开菜单按钮
                    var elementMenuExpandCheckBox = ControlsSearchHelper.GetChildObject<CheckBox>(menuPanel.Parent, "menuExpandCheckBox");
                    elementMenuExpandCheckBox.Visibility = Visibility.Visible;
                    elementMenuExpandCheckBox.Unchecked += (s, args) => { menuPanel.Height = 30; };
                    elementMenuExpandCheckBox.Checked += (s, args) => { menuPanel.Height = _menuExpandHeight; };
                    // Setting the box to unchecked makes the collapsed state match the clamped
                    // height on first display.
                    elementMenuExpandCheckBox.IsChecked = false;
                }
            }
        }

        private void LablesFrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var labelPanel = sender as WrapPanel;
            if (null != labelPanel)
            {
                // Same single-shot clamp as the menu panel, using _labelExpandHeight and
                // labelExpandCheckBox.
                labelPanel.SizeChanged -= LablesFrameworkElement_OnSizeChanged;
                Console.WriteLine();
                if (labelPanel.ActualHeight > 30)
                {
                    _labelExpandHeight = labelPanel.ActualHeight;
                    labelPanel.Height = 30;
                    //添加分类标签展开菜单按钮
                    var elementLabelExpandCheckBox = ControlsSearchHelper.GetChildObject<CheckBox>(labelPanel.Parent, "labelExpandCheckBox");
                    elementLabelExpandCheckBox.Visibility = Visibility.Visible;
                    elementLabelExpandCheckBox.Unchecked += (s, args) => { labelPanel.Height = 30; };
                    elementLabelExpandCheckBox.Checked += (s, args) => { labelPanel.Height = _labelExpandHeight; };
                    elementLabelExpandCheckBox.IsChecked = false;
                }
            }
        }

        private void subLablesFrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var labelPanel = sender as WrapPanel;
            if (null != labelPanel)
            {
                // Same single-shot clamp for the sub-label panel, using sublabelExpandCheckBox.
                labelPanel.SizeChanged -= subLablesFrameworkElement_OnSizeChanged;
                Console.WriteLine();
                if (labelPanel.ActualHeight > 30)
                {
                    // The stored height is read back when sublabelExpandCheckBox is checked.
                    _subLabelExpandHeight = labelPanel.ActualHeight;
                    labelPanel.Height = 30;
                    //添加分类标签展开菜单按钮
                    var elementLabelExpandCheckBox = ControlsSearchHelper.GetChildObject<CheckBox>(labelPanel.Parent, "sublabelExpandCheckBox");
                    elementLabelExpandCheckBox.Visibility = Visibility.Visible;
                    elementLabelExpandCheckBox.Unchecked += (s, args) => { labelPanel.Height = 30; };
                    elementLabelExpandCheckBox.Checked += (s, args) => { labelPanel.Height = _subLabelExpandHeight; };
                    elementLabelExpandCheckBox.IsChecked = false;
                }
            }
        }



        //实时监控按钮
        private void btnGotoPreView_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The clicked button's DataContext is the grid row's FilterData, which supplies the
            // device code and name for the camera item sent to preview.
            var btn = sender as Button;
            var GotoCamera = new CameraItemVM();
            FilterData filterData = btn.DataContext as FilterData;
            GotoCamera.id = filterData.DeviceCode;
            GotoCamera.DisplayName = filterData.DeviceName;
            GotoCamera.TreeNodeType = (int)eTreeNodeType.TYPE_CAMERA;
            GotoCamera.videoIsDisable = 1;
            // The camera item is marked as a camera node and passed to
            // AlarmMessageMgr.GotoPreView.
            AlarmMessageMgr.GotoPreView(GotoCamera);

        }

        #region 处理datePkTime按钮显示逻辑

        private void timeRadioBtn2_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still loading the XAML, before
            // MsgDateTimePicker is assigned, so a null picker is ignored.
            if (MsgDateTimePicker == null) return;
            MsgDateTimePicker.Visibility = System.Windows.Visibility.Visible;
        }

        private void timeRadioBtn_Checked(object sender, RoutedEventArgs e)
        {
            if (MsgDateTimePicker == null) return;
            MsgDateTimePicker.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion

        #region 处理datagrid水平滚动条点击问题


        private void dgMessages_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The preview wheel event is copied into a MouseWheel event with the same device,
            // timestamp and delta, sourced from the sender, and raised on dgMessages. The original
            // event is not marked handled.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = sender
            };
            dgMessages.RaiseEvent(eventArg);
        }
        #endregion

        //显示更更多标签Popup
        private void Image_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the popup that lists the remaining labels.
            this.tooltipPopup.IsOpen = true;
        }

        private void Labels_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 根据tag code获取数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Labels_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Runs on button release, so SelectedItem already reflects the click; nothing is sent
            // when no MenuItemInfo is selected.
            var Label = sender as ListBox;
            if (Label != null)
            {
                var labelInfo = Label.SelectedItem as MenuItemInfo;
                if (labelInfo == null)
                {
                    return;
                }
                // The request is queued at Background priority, so the release handler returns
                // before it is sent.
                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载标签数据", () =>
                {
                    var nvc = new Dictionary<String, String>();
                    nvc.Add("tagTypeCode", labelInfo.Key);
                    // The tagTypeCode parameter carries the label's Key. The label and
                    // MyTabControl are passed along with the request in an object array.
                    HttpMgr.SendPost(S_GetTagInfoByTagTypeCode._ID + "0", S_GetTagInfoByTagTypeCode._URL, nvc, new object[] { labelInfo, MyTabControl });
                }, DispatcherPriority.Background);
            }
        }
    }
}
