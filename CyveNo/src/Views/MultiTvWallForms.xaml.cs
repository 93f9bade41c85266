/*
 * A WPF user control for a TV wall, exposing Rows and Columns properties that default to 2 and
 * using MultiTvWallFormsViewModel.Instance as its DataContext. The view model is initialized from
 * two paths. It runs whenever CurrentTvWallTreeItem is set to a new non-null item. It also runs
 * once, on the first Loaded, after TvWallManage's IniTask finishes, using the item set through the
 * property or else the manager's selected item.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views
{
    /// <summary>
    /// MultiTvWallForms.xaml 的交互逻辑
    /// </summary>
    public partial class MultiTvWallForms : UserControl
    {
        public static readonly DependencyProperty CurrentTvWallTreeItemProperty = DependencyProperty.Register(nameof(CurrentTvWallTreeItem), typeof(TvWallTreeItem), typeof(MultiTvWallForms), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnTvWallTreeItemChanged)));
        /// <summary>
        /// Keeps the last non-null item from CurrentTvWallTreeItem so the Loaded handler prefers it
        /// over the manager's selection.
        /// </summary>
        private TvWallTreeItem _tvWallTreeItem;

        /// <summary>
        /// No validation callback is registered, so any int, including zero or negative, is
        /// accepted.
        /// </summary>
        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register("Rows", typeof(int), typeof(MultiTvWallForms), new PropertyMetadata(2));
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(int), typeof(MultiTvWallForms), new PropertyMetadata(2));
        public MultiTvWallForms()
        {
            this.InitializeComponent();
            this.Loaded += MultiTvWallForms_Loaded;
            this.Unloaded += MultiTvWallForms_Unloaded;
            this.DataContext = MultiTvWallFormsViewModel.Instance;
        }

        private void MultiTvWallForms_Unloaded(object sender, RoutedEventArgs e)
        {
           Console.WriteLine();
        }

        public MultiTvWallFormsViewModel VM => DataContext as MultiTvWallFormsViewModel;

        private async void MultiTvWallForms_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; unsubscribing
            // first limits this initialization to one run.
            this.Loaded -= MultiTvWallForms_Loaded;
            // Waiting here means Init receives the manager's selection only after its
            // initialization task completes.
            await TvWallManage.Instance.IniTask;
            this.VM.Init(_tvWallTreeItem ?? TvWallManage.Instance.TvWallTreeSelectItem);
        }

        public TvWallTreeItem CurrentTvWallTreeItem
        {
            get
            {
                return (TvWallTreeItem)GetValue(CurrentTvWallTreeItemProperty);
            }
            set
            {
                SetValue(CurrentTvWallTreeItemProperty, value);
            }
        }

        private static void OnTvWallTreeItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as MultiTvWallForms;
            if (view != null && e.NewValue != e.OldValue)
            {
                // A null new value is ignored, so the cached item and the view model keep their
                // previous state.
                if (e.NewValue is TvWallTreeItem tvWallTreeItem)
                {
                    view._tvWallTreeItem = tvWallTreeItem;
                    // This call does not await IniTask, unlike the Loaded path.
                    view.VM.Init(tvWallTreeItem);
                }
            }
        }

        public int Rows
        {
            get
            {
                return (int)GetValue(RowsProperty);
            }
            set
            {
                SetValue(RowsProperty, value);
            }
        }

        public int Columns
        {
            get
            {
                return (int)GetValue(ColumnsProperty);
            }
            set
            {
                SetValue(ColumnsProperty, value);
            }
        }
    }
}
