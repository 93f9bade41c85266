/*
 * Creates or edits a TV wall, with saving done in stages. ButtonBase_OnClick rejects empty or
 * duplicate names, then posts the name for a sensitive-word check and registers
 * CallBackSensitiveWordCheck for the reply. The view model's Commit runs only when that reply
 * approves the name, and the window closes if the commit succeeds. The shared isSaving flag blocks
 * overlapping saves from the first click until the chain ends. The text handlers keep each form
 * row's decoder selection in step with what the user types or clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using IModelDataHandle.NetData.AlroRen;
using CALVOTEC.Views.Controls;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.DecodingOnWall.TvWall
{
    /// <summary>
    /// TvWallWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TvWallWindow : Window
    {
        private TvWallTreeItem tvWallTreeItem;
        private List<TvWallTreeItem> tvWallTreeItems;
        /// <summary>
        /// A null item means a new wall is being created; a non-null item is being edited, switches
        /// the title, and is handed to the view model on load.
        /// </summary>
        public TvWallWindow(TvWallTreeItem tvWallTreeItem = null)
        {
            this.tvWallTreeItem = tvWallTreeItem;
            InitializeComponent();
            if (tvWallTreeItem != null)
            {
                TitleLabel.Content = "编辑电视墙";
            }
            Loaded += TvWallWindow_Loaded;
        }

        private TvWallWindowViewModel VM => DataContext as TvWallWindowViewModel;
        private void TvWallWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the initialization run only on the first Loaded event; if
            // DataContext is not a TvWallWindowViewModel, nothing is loaded.
            Loaded -= TvWallWindow_Loaded;
            VM?.IntAsync(tvWallTreeItem);
        }

        private void Grid_MouseMove(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CallBackSensitiveWordCheck(object pArg)
        {
            // Removing the listener on entry means each registration made by a save click handles
            // exactly one reply.
            EventMgr.RemoveListener(S_SensitiveWordCheck._ID, CallBackSensitiveWordCheck);
            // Every exit from this callback clears isSaving, or the save button would stay locked.
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                isSaving = false;
                return;
            }
            if (pArg is S_SensitiveWordCheck res)
            {
                if (res.code==0)
                {
                    // A null data value is replaced with 2 and so fails; only a data value of 1
                    // lets the save go on. A nonzero code falls through to the reset at the end.
                    if ((res.data??2)!=1)
                    {
                        MessageBox_Ext.Show("电视墙名称存在敏感词，请重新输入");
                        isSaving = false;
                        return;
                    }
                    else
                    {
                        // isSaving is cleared only after Commit finishes, so clicks during the save
                        // are still ignored.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("解码器铭感词校验通过", async ( )=>
                        {
                            var viewModel = DataContext as TvWallWindowViewModel;
                            var commitResult = await viewModel.Commit(null);
                            if (commitResult.Item1)
                            {
                                isSaving = false;
                                Close();
                            }
                            else
                            {
                                isSaving = false;
                                var defaultText = "请检查解码器参数选择是否选择有误";
                                MessageBox_Ext.Show(commitResult.Item2 ?? defaultText);
                            }
                        }, DispatcherPriority.Background);
                        return;
                    }
                }
            }

            isSaving = false;
        }
        private bool isSaving = false;
        async private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // A click that arrives while a save is in progress is ignored.
            if (isSaving)
            {

                return;
            }
            else
            {
                isSaving = true;
            }
            if (string.IsNullOrWhiteSpace(TvName.Text))
            {
                MessageBox_Ext.Show("电视墙名称为空，请重新输入");
                isSaving = false;
                return;
            }
            // The existing walls are fetched on the first click and reused on later clicks.
            tvWallTreeItems = tvWallTreeItems ?? await TvWallService.Instance.GetTvWallItemsAsync();
            if (tvWallTreeItems.Any(obj => obj.TvName == TvName.Text))
            {


                // A duplicate name is allowed only when it equals the name of the wall being
                // edited. For example, keeping wall A named A passes, but a new wall named A
                // fails.
                if (tvWallTreeItem?.TvName != TvName.Text)
                {
                    MessageBox_Ext.Show("已存在名称为:" + TvName.Text + " 的电视墙，请重新输入");
                    isSaving = false;
                    return;
                }
            }

            // The listener is registered before sending; the callback removes it again when the
            // reply comes.
            EventMgr.AddListener(S_SensitiveWordCheck._ID, CallBackSensitiveWordCheck);
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("word", TvName.Text);
            HttpMgr.SendPost(S_SensitiveWordCheck._ID, S_SensitiveWordCheck._URL, param);
        }

        public void limitnumber(object sender, TextCompositionEventArgs e)//文本限定数字输入
        {
            // The pattern matches any run of non-digits, so marking the event handled blocks input
            // such as "a" while "7" passes.
            Regex re = new Regex("[^0-9]+");

            e.Handled = re.IsMatch(e.Text);
        }

      

        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox box)
            {
                if (box.DataContext is FormItemDetials model)
                {
                    // Clearing the box clears the row's decoder selection.
                    if (string.IsNullOrWhiteSpace(box.Text))
                    {
                        model.SeleteIndex = -1;
                    }
                    else
                    {
                        // Only an exact match on a decoder's Value changes the selection; partial
                        // text leaves the previous selection in place.
                        var dItem = model.Decoders.FirstOrDefault(obj => obj.Value == box.Text);
                        if (dItem != null)
                        {
                            var indx = model.Decoders.IndexOf(dItem);
                            if (model.SeleteIndex != indx)
                            {
                                model.SeleteIndex = indx;
                                // When the row has exactly two channels, the SquareCounts entry
                                // keyed 16 is removed; this happens only when the selected index
                                // actually changes.
                                if (model.Channels.Count == 2)
                                {
                                    model.SquareCounts.Remove(model.SquareCounts.FirstOrDefault(obj => obj.Key == 16));
                                }
                            }
                        }
                    }
                }
            }
        }

        private void CleanAI_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement ui)
            {
                // Checks the first visual child of the clicked element's parent; when it is a
                // TextBox bound to a FormItemDetials row, that row's selection is reset to -1.
                if (VisualTreeHelper.GetChild(ui.Parent, 0) is TextBox box)
                {
                    if (box.DataContext is FormItemDetials model)
                    {
                        model.SeleteIndex = -1;
                    }
                }
            }
        }
    }
}
