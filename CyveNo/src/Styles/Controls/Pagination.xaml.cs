/*
 * Pagination is a StackPanel-based control that exposes paging state (current page, total pages,
 * page size, its label and a checked flag) and three command slots as dependency properties, so
 * the markup and a view model can bind to them. Several CLR setters also act on child elements
 * named in the XAML, such as TotalPageStackPanel, CountEveryPageBtn and the five size buttons, by
 * showing, hiding, enabling or relabelling them. Each size button's click handler clears the
 * checked flag, writes a new label through the PageSizeText setter, and then sets PageSize. The
 * command properties are only stored here; nothing in this code invokes them.
 */
using HandyControl.Controls;
using CALVOTEC.Views.Controls;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CyveNo.ViewModels;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// Interaction logic for Pagination.xaml
    /// </summary>
    public partial class Pagination : StackPanel
    {
        public Pagination()
        {
            // Creates the named child elements from the markup, so it must run before any setter
            // below that touches TotalPageStackPanel, CountEveryPageBtn or the size buttons. Until
            // it runs, those fields are null.
            InitializeComponent();
        }

        /// <summary>
        /// The current page number starts at 0. The control only stores it and never checks it
        /// against TotalPage.
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty = DependencyProperty.Register("PageIndex", typeof(int), typeof(StackPanel), new PropertyMetadata(0));
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            set { SetValue(PageIndexProperty, value); }
        }

        /// <summary>
        /// The total page count starts at 0 and is only stored here.
        /// </summary>
        public static readonly DependencyProperty TotalPageProperty = DependencyProperty.Register("TotalPage", typeof(int), typeof(StackPanel), new PropertyMetadata(0));
        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPage
        {
            get { return (int)GetValue(TotalPageProperty); }
            set { SetValue(TotalPageProperty, value); }
        }

        /// <summary>
        /// The total-page area starts hidden (false), but the panel's initial visibility comes from
        /// the markup, not from this default.
        /// </summary>
        public static readonly DependencyProperty TotalPageEnbleProperty = DependencyProperty.Register("TotalPageEnble", typeof(bool), typeof(StackPanel), new PropertyMetadata(false));
        /// <summary>
        /// 显示总页数
        /// </summary>
        public bool TotalPageEnble
        {
            get { return (bool)GetValue(TotalPageEnbleProperty); }
            set
            {
                SetValue(TotalPageEnbleProperty, value);
                // The panel is shown or collapsed only when this CLR setter runs. WPF bindings,
                // styles and XAML attribute values write through SetValue directly and skip this
                // code, which applies to every setter with side effects below.
                if (value)
                    TotalPageStackPanel.Visibility = Visibility.Visible;
                else
                    TotalPageStackPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Defaults to true, so the page-size button starts enabled unless the markup says
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty CountEveryPageBtnEnbleProperty = DependencyProperty.Register("CountEveryPageBtnEnble", typeof(bool), typeof(StackPanel), new PropertyMetadata(true));
        /// <summary>
        /// 计算页码按钮可用 
        /// </summary>
        public bool CountEveryPageBtnEnble
        {
            get { return (bool)GetValue(CountEveryPageBtnEnbleProperty); }
            set
            {
                SetValue(CountEveryPageBtnEnbleProperty, value);
                // Mirrors the property straight onto the button's IsEnabled. As with the other
                // setters, this happens only when the setter is called in code.
                CountEveryPageBtn.IsEnabled = value;
            }
        }

        /// <summary>
        /// The default label matches PageSize's default of 20, so the two properties agree before
        /// any size is chosen.
        /// </summary>
        public static readonly DependencyProperty PageSizeTextProperty = DependencyProperty.Register("PageSizeText", typeof(string), typeof(StackPanel), new PropertyMetadata("每页20条"));
        /// <summary>
        /// 每页数量文本
        /// </summary>
        public string PageSizeText
        {
            get { return (string)GetValue(PageSizeTextProperty); }
            set
            {
                SetValue(PageSizeTextProperty, value);
                // The content is read back from the property that was just written, so the button
                // label always equals the stored PageSizeText after this setter runs.
                CountEveryPageBtn.Content = PageSizeText;
            }
        }

        /// <summary>
        /// The rows-per-page value defaults to 20. It changes only through this setter or through a
        /// binding; the size buttons set it to 10, 20, 30, 50 or 100.
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register("PageSize", typeof(int), typeof(StackPanel), new PropertyMetadata(20));
        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        /// <summary>
        /// The previous-page command defaults to null. It is stored for binding and is not executed
        /// anywhere in this class.
        /// </summary>
        public static readonly DependencyProperty PreviousPageCmdProperty = DependencyProperty.Register("PreviousPageCmd", typeof(CommandBase), typeof(StackPanel), new PropertyMetadata(null));
        /// <summary>
        /// 上一页命令
        /// </summary>
        public CommandBase PreviousPageCmd
        {
            get { return (CommandBase)GetValue(PreviousPageCmdProperty); }
            set { SetValue(PreviousPageCmdProperty, value); }
        }

        /// <summary>
        /// The next-page command defaults to null and, like the previous-page one, is only held for
        /// binding.
        /// </summary>
        public static readonly DependencyProperty NextPageCmdProperty = DependencyProperty.Register("NextPageCmd", typeof(CommandBase), typeof(StackPanel), new PropertyMetadata(null));
        /// <summary>
        /// 下一页命令
        /// </summary>
        public CommandBase NextPageCmd
        {
            get { return (CommandBase)GetValue(NextPageCmdProperty); }
            set { SetValue(NextPageCmdProperty, value); }
        }

        /// <summary>
        /// Starts unchecked. Each size-button handler resets it to false after a choice is made.
        /// </summary>
        public static readonly DependencyProperty CountEveryPageBtnIsCheckedProperty = DependencyProperty.Register("CountEveryPageBtnIsChecked", typeof(bool), typeof(StackPanel), new PropertyMetadata(false));
        /// <summary>
        /// 计算页码按钮是否选中
        /// </summary>
        public bool CountEveryPageBtnIsChecked
        {
            get { return (bool)GetValue(CountEveryPageBtnIsCheckedProperty); }
            set { SetValue(CountEveryPageBtnIsCheckedProperty, value); }
        }

        /// <summary>
        /// The page-size selection command defaults to null. None of the click handlers here call
        /// it, so any reaction to a new size has to come from bindings on PageSize.
        /// </summary>
        public static readonly DependencyProperty SelectPageSizeCmdProperty = DependencyProperty.Register("SelectPageSizeCmd", typeof(CommandBase), typeof(StackPanel), new PropertyMetadata(null));
        /// <summary>
        /// 选择页码数量后的命令
        /// </summary>
        public CommandBase SelectPageSizeCmd
        {
            get { return (CommandBase)GetValue(SelectPageSizeCmdProperty); }
            set { SetValue(SelectPageSizeCmdProperty, value); }
        }

        /// <summary>
        /// Each of the five btnNNPageVisible properties defaults to true, so all size options start
        /// visible unless hidden later.
        /// </summary>
        public static readonly DependencyProperty btn10PageVisibleProperty = DependencyProperty.Register("btn10PageVisible", typeof(bool), typeof(StackPanel), new PropertyMetadata(true));
        /// <summary>
        /// btn10Page可见性
        /// </summary>
        public bool btn10PageVisible
        {
            get { return (bool)GetValue(btn10PageVisibleProperty); }
            set
            {
                SetValue(btn10PageVisibleProperty, value);
                // Collapsed, not Hidden, so the button gives up its layout space. The same pattern
                // repeats for the 20, 30, 50 and 100 buttons.
                if (value)
                    btnTenPage.Visibility = Visibility.Visible;
                else
                    btnTenPage.Visibility = Visibility.Collapsed;
            }
        }

        public static readonly DependencyProperty btn20PageVisibleProperty = DependencyProperty.Register("btn20PageVisible", typeof(bool), typeof(StackPanel), new PropertyMetadata(true));
        /// <summary>
        /// btn20Page可见性
        /// </summary>
        public bool btn20PageVisible
        {
            get { return (bool)GetValue(btn20PageVisibleProperty); }
            set
            {
                SetValue(btn20PageVisibleProperty, value);
                if (value)
                    btnTwentyPage.Visibility = Visibility.Visible;
                else
                    btnTwentyPage.Visibility = Visibility.Collapsed;
            }
        }

        public static readonly DependencyProperty btn30PageVisibleProperty = DependencyProperty.Register("btn30PageVisible", typeof(bool), typeof(StackPanel), new PropertyMetadata(true));
        /// <summary>
        /// btn30Page可见性
        /// </summary>
        public bool btn30PageVisible
        {
            get { return (bool)GetValue(btn30PageVisibleProperty); }
            set
            {
                SetValue(btn30PageVisibleProperty, value);
                if (value)
                    btnThirtyPage.Visibility = Visibility.Visible;
                else
                    btnThirtyPage.Visibility = Visibility.Collapsed;
            }
        }

        public static readonly DependencyProperty btn50PageVisibleProperty = DependencyProperty.Register("btn50PageVisible", typeof(bool), typeof(StackPanel), new PropertyMetadata(true));
        /// <summary>
        /// btn50Page可见性
        /// </summary>
        public bool btn50PageVisible
        {
            get { return (bool)GetValue(btn50PageVisibleProperty); }
            set
            {
                SetValue(btn50PageVisibleProperty, value);
                if (value)
                    btnFiftyPage.Visibility = Visibility.Visible;
                else
                    btnFiftyPage.Visibility = Visibility.Collapsed;
            }
        }

        public static readonly DependencyProperty btn100PageVisibleProperty = DependencyProperty.Register("btn100PageVisible", typeof(bool), typeof(StackPanel), new PropertyMetadata(true));
        /// <summary>
        /// btn100Page可见性
        /// </summary>
        public bool btn100PageVisible
        {
            get { return (bool)GetValue(btn100PageVisibleProperty); }
            set
            {
                SetValue(btn100PageVisibleProperty, value);
                if (value)
                    btnOneHundredPage.Visibility = Visibility.Visible;
                else
                    btnOneHundredPage.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// For example, clicking the 10 button sets the flag to false, the label to the 10-row text
        /// and PageSize to 10. The four handlers below follow the same three steps with their own
        /// number.
        /// </summary>
        private void btnTenPage_Click(object sender, RoutedEventArgs e)
        {
            this.CountEveryPageBtnIsChecked = false;
            // Going through the PageSizeText property setter, not SetValue, makes
            // CountEveryPageBtn's content update in the same step.
            this.PageSizeText = "每页10条";
            // PageSize is written last, so any listener reacting to the PageSize change already
            // sees the matching label and the cleared checked flag.
            this.PageSize = 10;
        }

        private void btnTwentyPage_Click(object sender, RoutedEventArgs e)
        {
            this.CountEveryPageBtnIsChecked = false;
            this.PageSizeText = "每页20条";
            // Picks 20 rows, which restores the control's default label and size.
            this.PageSize = 20;
        }

        private void btnThirtyPage_Click(object sender, RoutedEventArgs e)
        {
            this.CountEveryPageBtnIsChecked = false;
            this.PageSizeText = "每页30条";
            // Picks 30 rows with the matching label.
            this.PageSize = 30;
        }

        private void btnFiftyPage_Click(object sender, RoutedEventArgs e)
        {
            this.CountEveryPageBtnIsChecked = false;
            this.PageSizeText = "每页50条";
            // Picks 50 rows with the matching label.
            this.PageSize = 50;
        }

        private void btnOneHundredPage_Click(object sender, RoutedEventArgs e)
        {
            this.CountEveryPageBtnIsChecked = false;
            this.PageSizeText = "每页100条";
            // Picks 100 rows, the largest option offered. The label and the number are written as
            // separate literals here, so changing one means changing the other too.
            this.PageSize = 100;
        }
    }
}
