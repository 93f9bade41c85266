/*
 * Provides a search box for a tree, with a pop-up choice of search type and an optional list of AI
 * services, and reports activity to the host through events. The search button and the clear mark
 * raise the bubbling SearchChanged routed event, carrying the trimmed text and the current type.
 * The three type commands of the popup set searchType, which raises NotifySearchTypeChanged only
 * when the type really changes. Picking an entry in the AI list stores its aiType and aiName and
 * raises AiItemSelecedChanged. The text of txtSearchType is the shared state that every event
 * payload reads.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using HandyControl.Data;
using CyveNo.Models;
using CyveNo.ViewModels;

namespace CyveNo.Views.CascadeTreeView.Widgets
{
    /// <summary>
    /// TreeViewSearchCtl.xaml 的交互逻辑
    /// </summary>
    public partial class TreeViewSearchCtl : UserControl
    {
        #region Dependency properties

        //所属的树形类型(指定控件所属的或者所要管理的树形)
        public static readonly DependencyProperty TreeTypeProperty =
            DependencyProperty.Register(
                nameof(TreeType),
                typeof(string),
                typeof(TreeViewSearchCtl),
                new PropertyMetadata(null, OnTreeTypeChanged));

        public string TreeType
        {
            get => (string)GetValue(TreeTypeProperty);
            set => SetValue(TreeTypeProperty, value);
        }

        /// <summary>
        /// Reads ctl.TreeType, which already holds the new value by the time this runs. So a null,
        /// empty or whitespace-only value never reaches the instance handler.
        /// </summary>
        private static void OnTreeTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TreeViewSearchCtl ctl && !string.IsNullOrWhiteSpace(ctl.TreeType))
                ctl.OnTreeTypeChanged((string)e.NewValue);
        }

        //搜索框Content属性
        public static readonly DependencyProperty SearchContentProperty =
            DependencyProperty.Register(
                nameof(SearchContent),
                typeof(string),
                typeof(TreeViewSearchCtl),
                new PropertyMetadata(null, OnSearchContentChanged));

        public string SearchContent
        {
            get => (string)GetValue(SearchContentProperty);
            set => SetValue(SearchContentProperty, value);
        }

        /// <summary>
        /// Has no guard beyond the type check, so every new value, including null, is pushed into
        /// the text box.
        /// </summary>
        private static void OnSearchContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TreeViewSearchCtl ctl)
                ctl.OnSearchContentChanged((string)e.NewValue);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Pushes the value one way only: writing txtSearch.Text fires txtSearch_TextChanged, which
        /// updates the clear mark, but typing in the box never writes back to SearchContent and no
        /// search event is raised.
        /// </summary>
        private void OnSearchContentChanged(string newValue)
        {
            txtSearch.Text = newValue;
        }
        #endregion

        #region Public properties or events

        //搜索事件
        public static readonly RoutedEvent SearchChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(SearchChanged), RoutingStrategy.Bubble,
                typeof(EventHandler<FunctionEventArgs<SearchTreeModel>>), typeof(TreeViewSearchCtl));

        /// <summary>
        /// Wraps the routed event, so handlers can be attached here or on any ancestor element.
        /// They find the search model in the Info of the HandyControl FunctionEventArgs.
        /// </summary>
        public event EventHandler<FunctionEventArgs<SearchTreeModel>> SearchChanged
        {
            add => AddHandler(SearchChangedEvent, value);
            remove => RemoveHandler(SearchChangedEvent, value);
        }

        /// <summary>
        /// Raised when the search type shown changes, by the type popup or by a caller.
        /// </summary>
        public event EventHandler<FunctionEventArgs<SearchTreeModel>> NotifySearchTypeChanged;

        /// <summary>
        /// Raised when an AI service (package) is picked from the AI list.
        /// </summary>
        public event EventHandler<FunctionEventArgs<SearchTreeModel>> AiItemSelecedChanged;

        /// <summary>
        /// The search type shown: "目录", "设备", "设备码" or "AI服务".
        /// </summary>
        public string searchType
        {
            get => txtSearchType.Text;
            set
            {
                // The early return keeps NotifySearchTypeChanged from firing when the type is
                // unchanged; choosing "设备" twice in a row raises it once.
                if (txtSearchType.Text == value)
                {
                    return;
                }
                txtSearchType.Text = value;
                NotifySearchTypeChanged?.Invoke(this, new FunctionEventArgs<SearchTreeModel>(CreateSearchModel()));
            }
        }

        /// <summary>
        /// aiType of the AI service searched for.
        /// </summary>
        public string AiSearchType { get; set; }

        /// <summary>
        /// aiName of the AI service searched for.
        /// </summary>
        public string AiName { get; set; }

        /// <summary>
        /// Forwards straight to the AI list box, so the host can show or hide the list without
        /// reaching into the template.
        /// </summary>
        public Visibility AiPackagesVisibility
        {
            get => lbAiPackages.Visibility;
            set => lbAiPackages.Visibility = value;
        }

        /// <summary>
        /// The AI services offered in the AI list.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => lbAiPackages.ItemsSource;
            set => lbAiPackages.ItemsSource = value;
        }

        /// <summary>
        /// Trims the search text, so "  cam1 " is sent as "cam1". It takes PackageType from
        /// AiSearchType as last stored.
        /// </summary>
        private SearchTreeModel CreateSearchModel()
        {
            return new SearchTreeModel
            {
                searchContent = txtSearch.Text.Trim(),
                searchType = txtSearchType.Text,
                PackageType = AiSearchType
            };
        }

        private void lbAiPackages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is null when the selection is cleared, and the cast gives null for
            // an item of any other type; in both cases nothing is stored or raised.
            var ability = lbAiPackages.SelectedItem as IModelDataHandle.NetData.CloudEyes.AIPackageSearch.DeviceAiAbility;
            if (ability == null)
            {
                return;
            }
            AiSearchType = ability.aiType;
            AiName = ability.aiName;
            // Writes the text box directly rather than through searchType, so
            // NotifySearchTypeChanged is not raised for this switch; AiItemSelecedChanged, raised
            // just below, reports it instead.
            txtSearchType.Text = "AI服务";
            AiItemSelecedChanged?.Invoke(this, new FunctionEventArgs<SearchTreeModel>(CreateSearchModel()));
        }
        #endregion

        #region Constructors
        public TreeViewSearchCtl()
        {
            // InitSearchList must run after InitializeComponent, because it sets the DataContext
            // of grSearchType, which exists only once the XAML is loaded.
            InitializeComponent();
            InitSearchList();
        }
        #endregion

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            var model = new SearchTreeModel
            {
                searchContent = txtSearch.Text.Trim(),
                searchType = txtSearchType.Text
            };
            // The event bubbles, so any ancestor that registered for SearchChangedEvent receives
            // it as well.
            RaiseEvent(new FunctionEventArgs<SearchTreeModel>(SearchChangedEvent, this)
            {
                Info = model
            });
        }

        private void brCloseSearch_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the text fires txtSearch_TextChanged, which collapses the clear mark. The
            // event raised afterwards carries an empty searchContent with the type unchanged.
            txtSearch.Text = "";
            var model = new SearchTreeModel
            {
                searchContent =txtSearch.Text.Trim(),
                searchType=txtSearchType.Text
            };
            RaiseEvent(new FunctionEventArgs<SearchTreeModel>(SearchChangedEvent, this)
            {
                Info = model
            });
        }
        public void OnTreeTypeChanged(string treeType)
        {
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire while InitializeComponent is still building the tree, before
            // brCloseSearch is assigned; this guard avoids dereferencing it then.
            if (brCloseSearch==null)
            {
                return;
            }

            // Whitespace-only text counts as empty, so "   " hides the clear mark.
            if (string.IsNullOrWhiteSpace(txtSearch.Text.Trim()))
            {
                brCloseSearch.Visibility = Visibility.Collapsed;
            }
            else
            {
                brCloseSearch.Visibility = Visibility.Visible;
            }
        }

        #region 搜索相关

        /// <summary>
        /// The three commands are created in InitSearchList and reach the popup's buttons through
        /// the DataContext set there.
        /// </summary>
        public CommandBase RegionSearchSelectedCmd { get; set; }
        public CommandBase DeviceSearchSelectedCmd { get; set; }

        public CommandBase UidSearchSelectedCmd { get; set; }

        private void InitSearchList()
        {
            RegionSearchSelectedCmd = new CommandBase(HandleRegionSearchSelected, null);
            DeviceSearchSelectedCmd = new CommandBase(HandleDeviceSearchSelected, null);
            UidSearchSelectedCmd = new CommandBase(HandleUidSearchSelected, null);
            // Making the control the DataContext of grSearchType lets the XAML of the type popup
            // bind to the commands above.
            this.grSearchType.DataContext = this;
        }

        //区域类型过滤
        private void HandleRegionSearchSelected(Object obj)
        {
            // Sets the type first, raising NotifySearchTypeChanged if it changed. It then climbs
            // from the clicked button through two Grids to the Popup and its parent Grid, whose
            // first child must be the ToggleButton. If the pointer is over that toggle, the toggle
            // and popup are left as they are; otherwise the toggle is unchecked and the popup
            // closed.
            this.searchType = "目录";
            if (obj != null)
            {
                CALVOTEC.Views.Controls.IconTextButton btn = obj as CALVOTEC.Views.Controls.IconTextButton;
                if (btn != null)
                {
                    if (btn.Parent is Grid grid)
                    {
                        grid = grid.Parent as Grid;
                        if (grid != null)
                        {
                            if (((grid.Parent as Popup).Parent as Grid).Children[0] is ToggleButton parent)
                            {
                                if (parent.IsMouseOver)
                                {
                                    return;
                                }
                                parent.IsChecked = false;
                                this.searchType_Popup.IsOpen = false;
                            }
                        }
                    }
                }
            }
        }

        private void HandleDeviceSearchSelected(Object obj)
        {
            // Same steps as the "目录" handler, but with the "设备" type.
            this.searchType = "设备";
            if (obj != null)
            {
                CALVOTEC.Views.Controls.IconTextButton btn = obj as CALVOTEC.Views.Controls.IconTextButton;
                if (btn != null)
                {
                    if (btn.Parent is Grid grid)
                    {
                        grid = grid.Parent as Grid;
                        if (grid != null)
                        {
                            if (((grid.Parent as Popup).Parent as Grid).Children[0] is ToggleButton parent)
                            {
                                if (parent.IsMouseOver)
                                {
                                    return;
                                }
                                parent.IsChecked = false;
                                this.searchType_Popup.IsOpen = false;
                            }
                        }
                    }
                }
            }
        }

        private void HandleUidSearchSelected(Object obj)
        {
            // Same steps as the "目录" handler, but with the "设备码" type.
            this.searchType = "设备码";
            if (obj != null)
            {
                CALVOTEC.Views.Controls.IconTextButton btn = obj as CALVOTEC.Views.Controls.IconTextButton;
                if (btn != null)
                {
                    if (btn.Parent is Grid grid)
                    {
                        grid = grid.Parent as Grid;
                        if (grid != null)
                        {
                            if (((grid.Parent as Popup).Parent as Grid).Children[0] is ToggleButton parent)
                            {
                                if (parent.IsMouseOver)
                                {
                                    return;
                                }
                                parent.IsChecked = false;
                                this.searchType_Popup.IsOpen = false;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        private void searchType_Popup_Closed(object sender, EventArgs e)
        {

            // Uses the same layout rule: the first child of the popup's parent Grid is its
            // ToggleButton. It unchecks the toggle after any close, unless the pointer is over it,
            // so the toggle is not left checked while the popup is shut.
            if (((sender as Popup).Parent as Grid).Children[0] is ToggleButton parent)
            {
                if (parent.IsMouseOver)
                {
                    return;
                }
                parent.IsChecked = false;
            }
        }

        /// <summary>
        /// Clicking the type text opens the same popup as the type button below, so either one is
        /// enough to change the type.
        /// </summary>
        private void txtSearchType_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.searchType_Popup.IsOpen = true;
        }

        private void PopupBtnSearchType_Click(object sender, RoutedEventArgs e)
        {
            this.searchType_Popup.IsOpen = true;
        }
    }
}
