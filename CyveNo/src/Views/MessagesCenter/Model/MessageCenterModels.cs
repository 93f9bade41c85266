/*
 * Bindable models for the message center: an export-download status row, the small and big
 * alert-type entries of the second-level alarm selection popup, and a system message row. Most
 * setters store the value and raise a change notification through ViewModelBase. StorePath, Type
 * and JumpVis do not notify, and setting Type instead derives Icon and JumpVis.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using CyveNo.Function;
using CyveNo.SaveData;
using CyveNo.ViewModels;

namespace CyveNo.Views.MessagesCenter.Model;

/// <summary>
/// 消息导出那边的下载状态，以及进度的一些信息
/// </summary>
public class MessageOutputDownloadStatusItem : ViewModelBase
{
    public string Id;

    private string _FileName = "";

    public string FileName
    {
        get => _FileName;
        set
        {
            _FileName = value;
            this.OnPropertyChanged(() => this.FileName);
        }
    }

    /// <summary>
    /// Defaults to the saved download folder plus an Excel subfolder, read when each item is
    /// created.
    /// </summary>
    private string _StorePath =  (SaveSettingData.DownLoadFilePath + "\\Excel\\");

    public string StorePath
    {
        get => _StorePath;
        set
        {
            _StorePath = value;
        }
    }

    private string _StatusName = "";

    public string StatusName
    {
        get => _StatusName;
        set
        {
            _StatusName = value;
            this.OnPropertyChanged(() => this.StatusName);

            // Recomputed on every status change: downloading is allowed only for the exact status
            // text "导出成功", so any other status disables it. Before the first status is set,
            // CanDownload keeps its default of true.
            CanDownload = StatusName == "导出成功";
        }
    }
    
    private string _CreateDateTime = "";

    public string CreateDateTime
    {
        get => _CreateDateTime;
        set
        {
            _CreateDateTime = value;
            this.OnPropertyChanged(() => this.CreateDateTime);
        }
    }

    private int _Rate = 0;

    public int Rate
    {
        get => _Rate;
        set
        {
            _Rate = value;
            this.OnPropertyChanged(() => this.Rate);
        }
    }

    private bool _CanDownload = true;

    public bool CanDownload
    {
        get => _CanDownload;
        set
        {
            _CanDownload = value;
            this.OnPropertyChanged(() => this.CanDownload);
        }
    }

    /// <summary>
    /// Public field with no change notification; starts at page 1.
    /// </summary>
    public int CurrentPageNo = 1;
}

/// <summary>
/// 二级报警弹窗类型，报警小类型选中发送请求消息列表的时候传
/// </summary>
public class MessageSmallTypeModel : ViewModelBase
{
    /// <summary>
    /// 是否选中
    /// </summary>
    private bool _Selected;

    public bool Selected
    {
        get => _Selected;
        set
        {
            _Selected = value;
            this.OnPropertyChanged(() => this.Selected);
        }
    }

    /// <summary>
    /// 小类型类型值
    /// </summary>
    public int SmallAlertType = 0;

    private string _SmallAlertTypeName;

    public string SmallAlertTypeName
    {
        get => _SmallAlertTypeName;
        set
        {
            _SmallAlertTypeName = value;
            this.OnPropertyChanged(() => this.SmallAlertTypeName);
        }
    }
}

/// <summary>
/// 大类型model，实时预警二级报警弹窗选中传值
/// </summary>
public class MessageBigTypeModel : ViewModelBase
{
    /// <summary>
    /// Alert type value of this big category; a plain field, so changing it does not notify
    /// bindings.
    /// </summary>
    public int BigAlertType = 0;

    /// <summary>
    /// 小类型集合，当前model用于绑定listbox的Datasource
    /// </summary>
    private ObservableCollection<MessageSmallTypeModel> _SmallAlertTypeList =
        new();

    public ObservableCollection<MessageSmallTypeModel> SmallAlertTypeList
    {
        get => _SmallAlertTypeList;
        set
        {
            _SmallAlertTypeList = value;
            this.OnPropertyChanged(() => this.SmallAlertTypeList);
        }
    }

    private string _BigAlertName = "";

    /// <summary>
    /// 大类型名称
    /// </summary>
    public string BigAlertName
    {
        get => _BigAlertName;
        set
        {
            _BigAlertName = value;
            this.OnPropertyChanged(() => this.BigAlertName);
        }
    }
}

public class SystemMessageItem : ViewModelBase

{
    private string _Id = "";

    /// <summary>
    /// ID
    /// </summary>
    public string Id
    {
        get => _Id;
        set
        {
            _Id = value;
            this.OnPropertyChanged(() => this.Id);
        }
    }

    private string _Content = "";

    /// <summary>
    /// 消息内容
    /// </summary>
    public string Content
    {
        get => _Content;
        set
        {
            _Content = value;
            this.OnPropertyChanged(() => this.Content);
        }
    }

    private string _CreateTime = "";

    /// <summary>
    /// 创建时间
    /// </summary>
    public string CreateTime
    {
        get => _CreateTime;
        set
        {
            _CreateTime = value;
            this.OnPropertyChanged(() => this.CreateTime);
        }
    }

    private ImageSource _Icon;

    /// <summary>
    /// 消息加载出来的图片
    /// </summary>
    public ImageSource Icon
    {
        get => _Icon;
        set
        {
            _Icon = value;
            this.OnPropertyChanged(() => this.Icon);
        }
    }
    
    //type，拿来翻译图片
    private int _type = 0;

    public int Type
    {
        get => _type;

        set
        {
            _type = value;
            // Every assignment recomputes Icon, which also sets JumpVis as a side effect; Type
            // itself raises no change notification.
            Icon = ConvertToImg(_type);
        }
    }

    private Visibility _JumpVis = Visibility.Collapsed;

    /// <summary>
    /// No change notification is raised here; the value is written by ConvertToImg during each Type
    /// assignment.
    /// </summary>
    public Visibility JumpVis
    {
        get => _JumpVis;
        set
        {
            _JumpVis = value;
        }
    }
    
    private ImageSource ConvertToImg(int type)
    {
        // Types 4, 5 and 6 hide the jump button and all others show it, e.g. Type 5 gives
        // Collapsed and Type 3 gives Visible.
        if (type == 4 || type == 5 || type == 6) //云盾常规固定信息，直接去除跳转按钮
            JumpVis = Visibility.Collapsed;
        else
            JumpVis = Visibility.Visible;
        
        // The icon itself comes from PushSystemMessageHelper for the same type value.
        return PushSystemMessageHelper.ConvertToIcon(type);
    }

    //带有图片的id
    public string searchImageId;

    /// <summary>
    /// 当前页面
    /// </summary>
    public int PageNo = 1;
}
