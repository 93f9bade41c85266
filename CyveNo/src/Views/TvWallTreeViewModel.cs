/*
 * Backs the TV wall tree with delete, decoder-details and edit commands. Each command takes the
 * clicked TvWallTreeItem as its parameter. Loading and reloading are passed on to the TvWallManage
 * singleton, and removal goes through the TvWallService singleton. Delete and edit first check
 * whether the item is the wall selected in TvWallManage while any block grid is living. In that
 * case they warn that playback will be interrupted and, once confirmed, stop or release playback
 * before going on.
 */
using Microsoft.Expression.Interactivity.Core;
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using CyveNo.ViewModels;
using CyveNo.Views.DecodingOnWall.TvWall;
using CyveNo.VM;

namespace CyveNo.Views;

public class TvWallTreeViewModel : ViewModelBase
{
    /// <summary>
    /// Public field behind the property. Writing it directly skips the notification the setter
    /// raises.
    /// </summary>
    public TvWallTreeItem _TvWallTreeSelectItem = new TvWallTreeItem();

    public TvWallTreeItem TvWallTreeSelectItem
    {
        get => _TvWallTreeSelectItem;
        set
        {
            _TvWallTreeSelectItem = value;
            OnPropertyChanged(() => TvWallTreeSelectItem);
        }
    }

    private readonly TvWallService _service = TvWallService.Instance;

    public TvWallTreeViewModel()
    {
    }

    public async Task InitAsync()
    {
        await this.TvWallManage.IniData();
    }

    public async Task ReLoadDatas()
    {
        await this.TvWallManage.ReloadData();
    }

    /// <summary>
    /// Looked up on every access, so it always returns the current TvWallManage.Instance.
    /// </summary>
    public TvWallManage TvWallManage => TvWallManage.Instance;

    /// <summary>
    /// The getter builds a new command each time. A parameter that is not a TvWallTreeItem does
    /// nothing.
    /// </summary>
    public ICommand DeleteCommand
    {
        get
        {
            return new ActionCommand(async obj =>
            {
                if (obj is TvWallTreeItem tvWallTreeItem)
                {
                    // The playback path runs only for the selected wall while at least one grid is
                    // living. It skips the plain delete confirmation below and returns after
                    // removal.
                    if (tvWallTreeItem == TvWallManage.TvWallTreeSelectItem)
                    {
                        if (MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllLivingBlockGrids().Count > 0)
                        {
                            var confirmed = MessageBox_Ext.Show("当前电视墙正在播放中，删除电视墙将中止当前的电视墙设备播放", "更换电视墙", MessageBox_ExtButton.OKCancel);
                            if (confirmed == false)
                            {
                                return;
                            }
                            // The batch release is awaited and keyed by the TvId of
                            // TvWallManage.CurrentSelectItem. The per-form releases that follow
                            // are called without awaiting, and only for forms whose HasAbility is
                            // true.
                            await Views.DecodingOnWall.TvManagerRemoteService.Instance.BatchReleaseAbilityAsync(TvWallManage.CurrentSelectItem.TvId);
                            foreach (DeviceFormItem deviceFormItem in tvWallTreeItem.DeviceFormItems)
                            {
                                if (deviceFormItem.HasAbility)
                                {
                                    Views.DecodingOnWall.TvManagerRemoteService.Instance.ReleaseAbility(deviceFormItem);
                                }
                            }
                            _service.RemoveTvWall(tvWallTreeItem!);
                            return;
                        }
                    }
                    {
                        // Reached for any other wall, or for the selected wall while no grid is
                        // living. Cancelling leaves the wall in place.
                        var confirmed = MessageBox_Ext.ShowDelete("删除后数据将不再恢复，确认删除？", "删除电视墙", MessageBox_ExtButton.OKCancel);
                        if (confirmed == false)
                        {
                            return;
                        }
                        //删除
                        _service.RemoveTvWall(tvWallTreeItem!);
                    }
                }
            });
        }
    }

    public ICommand DecodersDetailsCommand
    {
        get
        {
            return new ActionCommand(obj =>
            {
                // Opens a channel details window built around the clicked wall.
                if (obj is TvWallTreeItem tvWallTreeItem)
                {
                    TreeItemChannelsWindow treeItemChannelsWindow = new(tvWallTreeItem);
                    treeItemChannelsWindow.Show();
                }
            });
        }
    }

    public ICommand EditCommand
    {
        get
        {
            return new ActionCommand(obj =>
            {
                if (obj is TvWallTreeItem tvWallTreeItem)
                {
                    // Editing the selected wall while grids are living needs confirmation first.
                    // Cancelling aborts the edit; confirming stops every grid through
                    // StopAll(false) before the editor opens.
                    if (tvWallTreeItem == TvWallManage.TvWallTreeSelectItem)
                    {
                        if (MultiTvWallManager<IBlockGridItemSelector>.Instance.GetAllLivingBlockGrids().Count > 0)
                        {

                            var confirmed = MessageBox_Ext.Show("当前电视墙正在播放中,编辑电视墙将中止当前的电视墙设备播放", "编辑电视墙", MessageBox_ExtButton.OKCancel);
                            if (confirmed == false)
                            {
                                return;
                            }
                            MultiTvWallManager<IBlockGridItemSelector>.Instance.StopAll(false);
                        }
                    }
                    // Opens the editor for every wall whose checks above did not return early.
                    TvWallWindowHelper.Show(tvWallTreeItem);
                }
            });
        }
    }

    /// <summary>
    /// Exposes the GuidInstance263 singleton as a bindable property.
    /// </summary>
    public GuidInstance263 Guide => GuidInstance263.Instance;
}
