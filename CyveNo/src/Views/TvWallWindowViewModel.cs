/*
 * Backs a TV-wall editing window. IntAsync loads the decoder list and builds a fixed pool of 64
 * numbered windows. It then either lays out a fresh Rows×Columns grid or restores a saved wall's
 * layout and each window's decoder, channel and split choices. The Generator command and
 * AutoGenerator rebuild Forms and FormItems from the first Rows×Columns pool entries, replacing
 * earlier selections. Commit validates the grid and channel choices, copies FormItems into a
 * TvWallTreeItem and saves it through TvWallService, either adding a new wall or updating the one
 * passed to IntAsync. IntAsync must run before Generator or Commit, since both read the pool and
 * stored wall it sets.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using HandyControl.Controls;
using Microsoft.Expression.Interactivity.Core;
using Stylet;
using TvManagerRemoteService = CyveNo.Views.DecodingOnWall.TvManagerRemoteService;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    public class TvWallWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The wall passed to IntAsync; null makes Commit add a new wall, otherwise Commit refills
        /// and updates this same object.
        /// </summary>
        private TvWallTreeItem _tvWallTreeItem;
        /// <summary>
        /// Upper bound on windows that may be given a decoder, loaded from TvManagerRemoteService
        /// at the end of IntAsync and compared in Commit.
        /// </summary>
        private int availableCount;

        private ObservableCollection<FormItem> _Forms = new ObservableCollection<FormItem>();

        /// <summary>
        ///     窗口
        /// </summary>
        public ObservableCollection<FormItem> Forms
        {
            get { return _Forms; }
            set
            {
                _Forms = value;
                OnPropertyChanged(() => Forms);
            }
        }


        /// <summary>
        /// One detail entry per laid-out window holding the chosen decoder, channel and split;
        /// Commit reads this collection, not Forms.
        /// </summary>
        private ObservableCollection<FormItemDetials> _FormItems = new ObservableCollection<FormItemDetials>();

        public ObservableCollection<FormItemDetials> FormItems
        {
            get { return _FormItems; }
            set
            {
                _FormItems = value;
                OnPropertyChanged(() => FormItems);
            }
        }

        public int AvailableCount
        {
            get { return availableCount; }
            set
            {
                availableCount = value;
                OnPropertyChanged(() => AvailableCount);
            }
        }


        #region 列和行

        private int _Columns = 2;

        public int Columns
        {
            get { return _Columns; }
            set
            {
                // Out-of-range values are clamped to 1..9 with a 3000 ms popup instead of being
                // rejected, e.g. 12 becomes 9 and 0 or -3 becomes 1; restoring a saved wall also
                // passes through this clamp.
                if (value > 9)
                {
                    value = 9;
                    MessageBox_Ext.ShowPopup("", 3000);
                }

                if (value <= 0)
                {
                    value = 1;
                    MessageBox_Ext.ShowPopup("", 3000);
                }

                _Columns = value;

                OnPropertyChanged(() => Columns);
            }
        }


        private int _Rows = 2;

        public int Rows
        {
            get { return _Rows; }
            set
            {
                // Same 1..9 clamp as Columns.
                if (value > 9)
                {
                    value = 9;
                    MessageBox_Ext.ShowPopup("", 3000);
                }

                if (value <= 0)
                {
                    value = 1;
                    MessageBox_Ext.ShowPopup("", 3000);
                }

                _Rows = value;

                OnPropertyChanged(() => Rows);
            }
        }

        /// <summary>
        /// Dimensions the view lays out; set only when windows are generated, so editing Rows or
        /// Columns changes nothing on screen until Generator runs.
        /// </summary>
        private int _gridColumns = 2;

        public int GridColumns
        {
            get { return _gridColumns; }
            set
            {
                _gridColumns = value;
                OnPropertyChanged(() => GridColumns);
            }
        }

        private int _gridRows = 2;

        public int GridRows
        {
            get { return _gridRows; }
            set
            {
                _gridRows = value;
                OnPropertyChanged(() => GridRows);
            }
        }

        private string _winTitle = "";

        public string WinTtile
        {
            get { return _winTitle; }
            set
            {
                _winTitle = value;
                OnPropertyChanged(() => WinTtile);
            }
        }

        /// <summary>
        ///     生成按钮点击
        /// </summary>
        public ICommand Generator
        {
            // Each get creates a new command; the size check runs first but its return does not
            // stop the generation that follows.
            get { return new ActionCommand(() => { FormatRowsAndColumns(); AutoGenerator(); }); }
        }

        /// <summary>
        ///     格式化行列
        /// </summary>
        private void FormatRowsAndColumns()
        {
            // With both sides capped at 9 the product can reach 81, while the pool holds only 64
            // windows.
            if ((Rows * Columns) > 64)
            {
                MessageBox_Ext.ShowPopup("", 3000);
                return;
            }
        }

        #endregion

        /// <summary>
        ///     提交
        /// </summary>
        public async Task<(bool Success, string Messge)> Commit(object obj)
        {
            var threadId = Thread.CurrentThread.ManagedThreadId;
            // A mismatch means Rows or Columns changed after the last generation; the grid is
            // regenerated, which clears every window's selections, and the user must configure
            // again.
            if (Forms.Count != (Rows * Columns))
            {
                FormatRowsAndColumns();
                AutoGenerator();
                return (false, "请配置窗口");
            }
            // Windows are grouped by decoder so that one decoder channel assigned to more than one
            // window can be detected.
            var group = FormItems.ToList().GroupBy(t => t.DecoderId).Select(item => item).ToList();
            var useOutPut = 0;
            foreach (var items in group)
            {
                var key = items.Key;
                var details = items.ToList();
                if (details.Count == 1) continue;
                var result = details.Where(item => !string.IsNullOrWhiteSpace(item.Channel)).GroupBy(item => item.Channel);
                // Example: decoder 5 on three windows with channels 1, 1, 2 gives two channel
                // groups for three windows, so the commit stops; channels 1, 2, 3 give three
                // groups and pass. Blank channels count toward details but form no group, so 1,
                // blank, blank also stops, while an all-blank group is skipped.
                if (result.Count() >= details.Count || result.Count() == 0) continue;
                var title = string.Join(",", details.Select(item => item.Title).Distinct().ToArray());
                var text = $"{title} {details[0].DecoderName} {details[0].Channel} 选的是重复的";
                System.Console.WriteLine(text);
                return (false, text);
            }

            // Reusing an existing wall, both lists are replaced so windows no longer in the grid
            // are not kept.
            if (_tvWallTreeItem != null)
            {
                _tvWallTreeItem.DeviceFormItems = new List<DeviceFormItem>();
                _tvWallTreeItem.DecoderItems = new List<DecoderItem>();
            }
            var wallItem = _tvWallTreeItem ?? new TvWallTreeItem();
            wallItem.Version = TvWallTreeItem.CurrentVersion;
            wallItem.TvName = WinTtile;
            wallItem.FormCount = Rows * Columns;
            wallItem.Row = Rows;
            wallItem.Column = Columns;
            var decoderItems = await DecoderService.Instance.GetDecoderItems();
            foreach (var item in FormItems)
            {
                // Row and column are always written as 0; only WinNumber identifies the window.
                wallItem.DeviceFormItems.Add(new DeviceFormItem
                {
                    WinNumber = item.Index,
                    TvId = wallItem.TvId,
                    DecoderId = item.DecoderId,
                    channel = item.Channel,
                    squareCount = item.SquareCount,
                    row = 0,
                    column = 0
                });

                // Windows whose DecoderId is -1 are not counted against availableCount.
                if (item.DecoderId != -1) useOutPut++;
            }

            var decoderIds = FormItems.Select(item => item.DecoderId).Distinct().ToList();
            // Keeps only decoders referenced by at least one window, taken from the fresh
            // GetDecoderItems result.
            wallItem.DecoderItems = decoderItems.Where(item => decoderIds.Contains(item.DecoderId)).ToList();

            // This check runs after wallItem is filled, so on this return an existing
            // _tvWallTreeItem already holds the rebuilt lists but is not saved.
            if (useOutPut > availableCount)
                return (false, "设置的窗口数量超出可用数量，请重新设置");

            if (_tvWallTreeItem != null)
                await TvWallService.Instance.UpdateTvWall(wallItem);
            else
                await TvWallService.Instance.AddTvWall(wallItem, false);
            return (true, "操作成功");
        }

        /// <summary>
        /// Pool of windows that every layout takes a prefix of; each IntAsync call appends 64 more.
        /// </summary>
        private List<FormItem> _formItems = new List<FormItem>();

        public async Task IntAsync(TvWallTreeItem tvWallTreeItem)
        {
            _tvWallTreeItem = tvWallTreeItem;
            var decoderItems = await DecoderService.Instance.GetDecoderItems();
            // One list shared by every window, so all selectors see the same decoders; a null
            // Channels string yields an empty channel list.
            var decoders = new BindableCollection<ComboxKvItem>();
            decoderItems.ForEach(decoderItem =>
            {
                decoders.Add(new ComboxKvItem
                {
                    Key = decoderItem.DecoderId,
                    Value = decoderItem.DecoderName,
                    Channels = decoderItem.Channels?.Split(',').ToList() ?? new List<string>()
                });
            });

            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    var formItem = new FormItem
                    {
                        Index = (j + 1) + (8 * i),
                    };
                    formItem.Title = $"窗口{formItem.Index}";
                    formItem.Decoders = decoders;
                    _formItems.Add(formItem);
                }
            }

            if (tvWallTreeItem == null)
            {
                AutoGenerator();
            }
            else
            {
                WinTtile = tvWallTreeItem.TvName;
                Rows = tvWallTreeItem.Row;
                Columns = tvWallTreeItem.Column;
                // The first Rows*Columns pool entries are used regardless of the 8-wide numbering,
                // e.g. a 3x3 wall takes windows 1..9.
                var forms = _formItems.Take(Rows * Columns).ToList();
                if (!forms.Any()) return;
                GridRows = Rows;
                GridColumns = Columns;
                Forms = new BindableCollection<FormItem>(forms);
                // Saved window details are rebuilt from DeviceFormItems rather than from the pool,
                // so their count follows the saved data.
                if (tvWallTreeItem.DeviceFormItems.Count > 0)
                {
                    foreach (var formItem in tvWallTreeItem.DeviceFormItems)
                    {
                        var item = new FormItemDetials
                        {
                            Index = formItem.WinNumber,
                            Title = $"窗口{formItem.WinNumber}",
                            Decoders = decoders
                        };

                        var decoder = decoders.FirstOrDefault(kv => kv.Key == formItem.DecoderId);
                        if (decoder != null)
                        {
                            // SeleteIndex stays unset when the saved DecoderId matches no current
                            // decoder.
                            item.SeleteIndex = item.Decoders.IndexOf(decoder);
                        }

                        var squareCountItem = item.SquareCounts.FirstOrDefault(obj => obj.Key == formItem.squareCount);
                        // A saved split count that is no longer offered falls back to the first
                        // option.
                        item.SelectedSquareCount = squareCountItem == null ? 0 : item.SquareCounts.IndexOf(squareCountItem);
                        item.Channel = formItem.channel;
                        if (decoder?.Channels != null)
                        {
                            item.Channels = new BindableCollection<string>(decoder?.Channels);
                            if (item.Channels != null)
                            {
                                // IndexOf gives -1 when the saved channel is not among the
                                // decoder's channels.
                                item.SeletetChannelIndex = item.Channels.IndexOf(formItem.channel);
                                if (item.Channels.Count == 2)
                                {
                                    // A decoder with exactly two channels loses the split option
                                    // keyed 16.
                                    item.SquareCounts.Remove(item.SquareCounts.FirstOrDefault(obj => obj.Key == 16));
                                }
                            }
                        }

                        FormItems.Add(item);
                    }
                }
                else
                {
                    // A saved wall with no windows gets a fresh grid like a new one.
                    AutoGenerator();
                }
            }
            // Runs for both new and existing walls, but the early return above skips it.
            var order = await TvManagerRemoteService.Instance.GetOrderNum();
            AvailableCount = order.availableCount;
        }

        /// <summary>
        ///     自动生成窗口
        /// </summary>
        private void AutoGenerator()
        {
            // Take stops at the pool size, so a 9x9 request yields 64 windows.
            var forms = _formItems.Take(Rows * Columns).ToList();
            if (!forms.Any()) return;
            GridRows = Rows;
            GridColumns = Columns;

            Forms = new BindableCollection<FormItem>(forms);

            // A new collection replaces the old one, dropping every earlier decoder, channel and
            // split choice.
            FormItems = new ObservableCollection<FormItemDetials>();

            for (int i = 0; i < forms.Count; i++)
            {
                var item = new FormItemDetials
                {
                    Index = forms[i].Index,
                    Title = forms[i].Title,
                    Decoders = forms[i].Decoders
                };
                FormItems.Add(item);
            }
        }
    }
}
