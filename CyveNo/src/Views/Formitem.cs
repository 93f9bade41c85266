/*
 * Holds the bindable models behind one window form on a TV wall, plus a flat record that stores
 * its placement. FormItemDetials links two selections to the data beneath them. Setting
 * SeleteIndex copies the chosen decoder's channels, key and name into the form. Setting
 * SelectedSquareCount copies the chosen entry's key into SquareCount. Both setters index straight
 * into their collections, so Decoders or SquareCounts must already hold the entry before a
 * non-negative index is set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CyveNo.ViewModels;
namespace CyveNo.Views;

/// <summary>
/// Key/value pair shown in a combo box. Channels is read only when the item is a decoder chosen
/// through SeleteIndex.
/// </summary>
public class ComboxKvItem
{
    public int Key { get; set; }

    public string Value { get; set; }

    public List<string> Channels { get; set; } = new List<string>();
     
}

public class FormItem : ViewModelBase
{
    public int Index { get; set; } = 0;

    public string Title { get;set; }

    /// <summary>
    /// Replacing the whole collection raises Decoders; adding or removing items notifies through
    /// the ObservableCollection itself.
    /// </summary>
    private ObservableCollection<ComboxKvItem> _Decoders = new ObservableCollection<ComboxKvItem>();

    public ObservableCollection<ComboxKvItem> Decoders
    {
        get => _Decoders;
        set
        {
            _Decoders = value;
            OnPropertyChanged(() => Decoders);
        }
    }

    /// <summary>
    /// Stays null until SeleteIndex is set or Channels is assigned directly.
    /// </summary>
    private ObservableCollection<string> _Channels;

    public ObservableCollection<string> Channels
    {
        get => _Channels;
        set
        {
            _Channels = value;
            OnPropertyChanged(() => Channels);
        }
    }
}

public class FormItemDetials : FormItem
{
    /// <summary>
    /// -1 means no channel is chosen.
    /// </summary>
    private int _SeletetChannelIndex = -1;

    /// <summary>
    /// -1 means no decoder. This is a plain auto-property, so bindings are not told when
    /// SeleteIndex changes it.
    /// </summary>
    public int DecoderId { get; set; } = -1;

    public string DecoderName { get; set; }

    public int SeletetChannelIndex
    {
        get => _SeletetChannelIndex;
        set
        {
            _SeletetChannelIndex = value;
            OnPropertyChanged(()=>SeletetChannelIndex);
        }
    }

    private string channel;
    public string Channel
    {
        get => channel;
        set
        {
            channel = value;
            OnPropertyChanged(()=>Channel);
        }
    }

    private int _SeleteIndex = -1;

    public int SeleteIndex
    {
        get => _SeleteIndex;
        set
        {
            _SeleteIndex = value;
            // A negative index clears the form: the channel list becomes empty, DecoderId becomes
            // -1 and DecoderName becomes "". An index at or past Decoders.Count makes the indexer
            // throw.
            if (SeleteIndex < 0)
            {
                Channels = new ObservableCollection<string>();
                DecoderId = -1;
                DecoderName = "";
            }
            else
            {
                // Copies the decoder's channel list into a new collection, which raises Channels.
                // For example, index 0 with Decoders[0] = {Key=3, Channels=["a","b"]} sets
                // DecoderId to 3 and Channels to ["a","b"].
                Channels = new ObservableCollection<string>(Decoders[value].Channels);
                DecoderId = Decoders[value].Key;
                DecoderName = Decoders[value].Value;
            }
          
            OnPropertyChanged(() => SeleteIndex);
        }
    }

    private int _squareCount = 1;

    public int SquareCount
    {
        get => _squareCount;
        set
        {
            _squareCount = value;
            OnPropertyChanged(() => SquareCount);
        }
    }

    /// <summary>
    /// The default 0 selects the first entry, Key=1, which matches the default _squareCount of 1.
    /// </summary>
    private int _SelectedSquareCount = 0;
    public int SelectedSquareCount
    {
        get => _SelectedSquareCount;
        set
        {
            _SelectedSquareCount = value;
            // Derives the pane count from the list, so index 3 gives SquareCount 6. There is no
            // guard here: -1 or any index past the end throws.
            SquareCount = SquareCounts[value].Key;
            OnPropertyChanged(() => SelectedSquareCount);
        }
    }

    /// <summary>
    /// Key is the pane count copied into SquareCount, and Value is the label shown to the user.
    /// </summary>
    private ObservableCollection<ComboxKvItem> _squareCounts = new ObservableCollection<ComboxKvItem>()
    {
        new ComboxKvItem(){Key=1,Value="单屏" },
        new ComboxKvItem(){Key=4,Value="4分屏" },
        new ComboxKvItem(){Key=5,Value="5分屏" },
        new ComboxKvItem(){Key=6,Value="6分屏" },
        new ComboxKvItem(){Key=8,Value="8分屏" },
        new ComboxKvItem(){Key=9,Value="9分屏" },
        new ComboxKvItem(){Key=16,Value="16分屏" }
    };

    public ObservableCollection<ComboxKvItem> SquareCounts
    {
        get => _squareCounts;
        set
        {
            _squareCounts = value;
            OnPropertyChanged(() => SquareCounts);
        }
    }
}
/// <summary>
/// 电视墙数据数据库存储
/// </summary>
public class TvFormItem
{
    public int winId { get; set; }
    public int winNumber { get; set; }
    public int tvId { get; set; }
    public int decoderId { get; set; }
    public string channel { get; set; }
    public int squareCount { get; set; }
    public int row { get; set; }
    public int column { get; set; }
}
