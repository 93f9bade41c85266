/*
 * Models one TV wall node in the tree: its name, window count, grid rows and columns, its decoders
 * and its device forms. Most setters raise change notification for binding. IsUsing also re-raises
 * UsingIntValue, which is computed from it.
 */
using System.Collections.Generic;
using CyveNo.ViewModels;

namespace CyveNo.Views;

public class TvWallTreeItem : ViewModelBase
{
    /// <summary>
    /// Static, so one value is shared by every wall. It is separate from the per-instance Version
    /// field.
    /// </summary>
    public static string CurrentVersion = "1.0";

    public string TvId { get; set; }

    private string _TvName = "";

    public string TvName
    {
        get => _TvName;
        set
        {
            _TvName = value;
            OnPropertyChanged(() => TvName);
        }
    }

    private int _FormCount=0;

    public int FormCount
    {
        get => _FormCount;
        set
        {
            _FormCount = value;
            OnPropertyChanged(() => FormCount);
        }
    }

    private int _Row=0;

    public int Row
    {
        get => _Row;
        set
        {
            _Row = value;
            OnPropertyChanged(() => Row);
        }
    }

    private int _Column=0;

    public int Column 
    {
        get => _Column;
        set
        {
            _Column = value;
            OnPropertyChanged(() => Column);
        }
    }

    /// <summary>
    /// Plain lists, so adding items does not notify bindings.
    /// </summary>
    public List<DecoderItem> DecoderItems { get; set; } = new List<DecoderItem>();

    public List<DeviceFormItem> DeviceFormItems { get; set; } = new List<DeviceFormItem>();

    /// <summary>
    /// A public field, not a property. It starts empty and changing it raises no notification.
    /// </summary>
    public string Version="";

    private bool _isUsing;

    public bool IsUsing
    {
        get => _isUsing;
        set
        {
            _isUsing = value;
            OnPropertyChanged(() => IsUsing);
            // UsingIntValue has no setter of its own, so without this call bindings would keep
            // showing the old 0 or 1.
            OnPropertyChanged(() => UsingIntValue);
        }
    }
    /// <summary>
    /// 供xaml调用，应为datatrigger不能为bool值
    /// </summary>
    public int UsingIntValue
    {
        get
        {
            if (IsUsing == false)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }
}
