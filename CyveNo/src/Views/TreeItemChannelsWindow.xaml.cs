/*
 * Shows the decoder channels of one TV-wall tree item in a paged data grid. The constructor
 * flattens each decoder's matching device forms into rows, sorts them by window number and shows
 * the first page. The next and previous commands and the page-size handlers then point the grid's
 * ItemsSource at another slice of that same list. PageIndex is 1-based and, together with
 * PageCount, decides which paging buttons stay enabled.
 */
using Microsoft.Expression.Interactivity.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CyveNo.Views
{
    /// <summary>
    /// TreeItemChannelsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TreeItemChannelsWindow : Window
    {
        #region 字段
        public static readonly DependencyProperty NoDataItemsVisibilityProperty = DependencyProperty.Register(
            "NoDataItemsVisibility", typeof(Visibility), typeof(TreeItemChannelsWindow),
            new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Holds anonymous-typed rows, so their members can only be read late-bound, as the dynamic
        /// sort in the constructor does; every page is a Skip/Take slice of this list.
        /// </summary>
        List<object> channelRows = new List<object>();
        public Visibility NoDataItemsVisibility
        {
            get { return (Visibility)GetValue(NoDataItemsVisibilityProperty); }
            set { SetValue(NoDataItemsVisibilityProperty, value); }
        }
        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            set { SetValue(PageCountProperty, value); }
        }
        public static readonly DependencyProperty PageCountProperty =
            DependencyProperty.Register("PageCount", typeof(int), typeof(TreeItemChannelsWindow), new PropertyMetadata(0));
        public int PageSizeText
        {
            get { return (int)GetValue(PageSizeTextProperty); }
            set { SetValue(PageSizeTextProperty, value); }
        }
        public static readonly DependencyProperty PageSizeTextProperty =
            DependencyProperty.Register("PageSizeText", typeof(int), typeof(TreeItemChannelsWindow), new PropertyMetadata(10));
        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            set { SetValue(PageIndexProperty, value); }
        }
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(TreeItemChannelsWindow), new PropertyMetadata(1));
        #endregion
        #region 命令
        public ICommand NextPageCmd
        {

            get
            {
                // Each read of the property builds a new command. Because PageIndex is 1-based,
                // PageIndex times the page size is already the skip count for the following page.
                // For example, at page 1 with size 10 it skips 10 and shows rows 11 to 20, then
                // PageIndex becomes 2.
                return new ActionCommand(new Action<object>((obj) =>
                {
                    DecodersDataGrid.ItemsSource = channelRows.Skip(PageIndex * PageSizeText).Take(PageSizeText);
                    PageIndex++;
                    if (PageIndex == PageCount)
                    {
                        nextBtn.IsEnabled = false;
                    }
                    preBtn.IsEnabled = true;
                }));
            }
        }
        public ICommand PreviousPageCmd
        {
            get
            {
                return new ActionCommand(new Action<object>((obj) =>
                {
                    // The index is decremented before slicing, so the skip is (new index - 1)
                    // times the size. For example, going from page 3 with size 10 gives page 2,
                    // skips 10 and shows rows 11 to 20.
                    PageIndex--;
                    DecodersDataGrid.ItemsSource = channelRows.Skip((PageIndex - 1) * PageSizeText).Take(PageSizeText);
                    if (PageIndex == 1)
                    {
                        preBtn.IsEnabled = false;
                    }
                    nextBtn.IsEnabled = true;
                }));

            }
        }
        #endregion
        #region 构造函数
        public TreeItemChannelsWindow(TvWallTreeItem tvWallTreeItem)
        {
            InitializeComponent();
            foreach (var item in tvWallTreeItem.DecoderItems)
            {
                // Only forms whose DecoderId matches this decoder become rows, so a decoder
                // without forms adds nothing.
                var forms = tvWallTreeItem.DeviceFormItems.Where(obj => obj.DecoderId == item.DecoderId).ToList();
                if (forms.Any())
                {
                    foreach (var form in forms)
                    {
                        channelRows.Add(
                            new
                            {
                                WinNumber = form.WinNumber,
                                Decoder = item.DecoderName,
                                Channel = form.channel,
                                SquareCount = $"{form.squareCount}分屏"
                            }
                            );
                    }
                }
            }
            // The sort must run before the first slice so that pages follow window order. The
            // dynamic cast is needed because the rows are anonymous objects.
            channelRows = channelRows.OrderBy(x => ((dynamic)x).WinNumber).ToList();
            // The first page uses the default page size of 10.
            DecodersDataGrid.ItemsSource = channelRows.Take(PageSizeText);
            NoDataItemsVisibility = channelRows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            // Setting the DataContext to the window lets the XAML bind to its own dependency
            // properties.
            DataContext = this;
            // The page count is rounded up. For example, 25 rows at size 10 give 3 pages, and 0
            // rows give 0 pages.
            PageCount = (int)Math.Ceiling(((channelRows.Count * 1.0)) / PageSizeText);
            preBtn.IsEnabled = false;
            // With one page or none, PageIndex 1 is already at or past PageCount, so the next
            // button is disabled.
            if (PageIndex >= PageCount)
            {
                nextBtn.IsEnabled = false;
            }
        }

        #endregion
        #region 事件

        /// <summary>
        /// While the left button is held, the window is dragged.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Select10PageSize(object sender, RoutedEventArgs e)
        {
            // This clears the check on the page-size toggle and shows the chosen size as its label
            // before repaging.
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页10条";
            ChangePageSizeCount(10);
        }
        /// <summary>
        /// Resets to page 1 and recomputes the page count for the new size. Unlike the constructor,
        /// it also turns the next button back on when more pages exist. For example, 45 rows at 20
        /// per page give 3 pages with next enabled.
        /// </summary>
        private void ChangePageSizeCount(int num)
        {
            PageSizeText = num;
            PageIndex = 1;
            PageCount = (int)Math.Ceiling(((channelRows.Count * 1.0)) / PageSizeText);
            DecodersDataGrid.ItemsSource = channelRows.Take(PageSizeText);
            preBtn.IsEnabled = false;
            if (PageIndex >= PageCount)
            {
                nextBtn.IsEnabled = false;
            }
            else
            {
                nextBtn.IsEnabled = true;
            }
        }

        private void Select20PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页20条";
            ChangePageSizeCount(20);
        }

        private void Select30PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页30条";
            ChangePageSizeCount(30);
        }

        private void Select50PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页50条";
            ChangePageSizeCount(50);
        }

        private void Select100PageSize(object sender, RoutedEventArgs e)
        {
            CountEveryPageBtn.IsChecked = false;
            CountEveryPageBtn.Content = "每页100条";
            ChangePageSizeCount(100);
        }
        #endregion
    }
}
