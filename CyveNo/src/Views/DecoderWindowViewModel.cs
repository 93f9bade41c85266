/*
 * Drives a window that manages video wall decoders. It keeps two lists: decoders saved through
 * DecoderService, and decoders found by a network search. InitAsync reloads the saved list and
 * replaces the whole collection, so any earlier selection is dropped. RefreshDecoderCMD clears the
 * search list and starts a search through TvWallDecoderAdapter. Results come back through the
 * NewDecoderSearched event and are handled on the UI thread. Add, update and delete write through
 * DecoderService, touch adapter connections, then call InitAsync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Expression.Interactivity.Core;
using Newtonsoft.Json;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CyveNo.Event;

namespace CyveNo.Views
{
    public class DecoderWindowViewModel : ViewModelBase
    {
        private ObservableCollection<DecoderItem> _DecoderItems = new ObservableCollection<DecoderItem>();
        private ObservableCollection<DecoderItem> _SearchDecoderItems = new ObservableCollection<DecoderItem>();
        private bool _SearchAllSelected;
        private bool _AllSelected;
        private Visibility _AddDecodeVisibility = Visibility.Collapsed;
        private Visibility _LoadingVisiblity = Visibility.Collapsed;
        public DecoderWindowViewModel()
        {
            // Search results can come in on any thread, so OnNewDecoderSearched moves itself to
            // the dispatcher before it touches the bound collections.
            EventMgr.AddListener(EventId.NewDecoderSearched,OnNewDecoderSearched);
        }
        public ObservableCollection<DecoderItem> DecoderItems
        {
            get => _DecoderItems;
            set
            {
                _DecoderItems = value;
                // Bindings switch to a new collection only because this notification fires;
                // InitAsync depends on it whenever it assigns a fresh list.
                OnPropertyChanged<ObservableCollection<DecoderItem>>(() => DecoderItems);
            }
        }
        public ObservableCollection<DecoderItem> SearchDecoderItems
        {
            get => _SearchDecoderItems;
            set
            {
                _SearchDecoderItems = value;
                OnPropertyChanged<ObservableCollection<DecoderItem>>(() => SearchDecoderItems);
            }
        }
        public bool SearchAllSelected
        {
            get => _SearchAllSelected;
            set
            {
                _SearchAllSelected = value;
                // The value is copied onto the items present right now; items added later keep
                // their own Selected value.
                foreach (var item in SearchDecoderItems)
                    item.Selected = value;
                OnPropertyChanged<bool>(() => SearchAllSelected);
            }
        }

        public bool AllSelected
        {
            get => _AllSelected;
            set
            {
                _AllSelected = value;
                foreach (var item in DecoderItems)
                    item.Selected = value;
                OnPropertyChanged<bool>(() => AllSelected);
            }
        }

        public Visibility AddDecodeVisibility
        {
            get => _AddDecodeVisibility;
            set
            {
                _AddDecodeVisibility = value;
                OnPropertyChanged<Visibility>(() => AddDecodeVisibility);
            }
        }
        public Visibility LoadingVisiblity
        {
            get => _LoadingVisiblity;
            set
            {
                _LoadingVisiblity = value;
                OnPropertyChanged<Visibility>(() => LoadingVisiblity);
            }
        }
        /// <summary>
        /// The loading indicator stays visible for the whole awaited fetch and is hidden once the
        /// collection is rebuilt.
        /// </summary>
        public async Task InitAsync()
        {
            LoadingVisiblity = Visibility.Visible;
            var decoderItems = await DecoderService.Instance.GetDecoderItems();
            DecoderItems = new ObservableCollection<DecoderItem>(decoderItems);
            // For example, if no decoders are saved, Count is 0 and the add prompt becomes
            // Visible.
            AddDecodeVisibility = DecoderItems.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            LoadingVisiblity = Visibility.Collapsed;
        }

        /// <summary>
        /// These getters build a new ActionCommand each time they are read.
        /// </summary>
        public ICommand RefreshDecoderCMD => new ActionCommand(obj =>
        {
            // The list is cleared first so the new search fills it from empty; the handler uses
            // this list to skip IPs it has already added.
            SearchDecoderItems.Clear();
            TvWallDecoderAdapter.Instance.SearchForDecoder();
        });
        public ICommand SelectAllDeviceCommand => new ActionCommand(obj =>
        {
            AllSelected = true;
        });

        public ICommand SelectAllSearchDeviceCommand => new ActionCommand(obj =>
        {
            SearchAllSelected = true;
        });
        public ICommand SelectedItemCommand => new ActionCommand(obj =>
        {
            if (obj is CheckBox checkBox)
            {
                var decoderItem = checkBox.DataContext as DecoderItem;
                if (decoderItem != null)
                {
                    // An indeterminate checkbox (IsChecked null) counts as not selected.
                    decoderItem.Selected = checkBox.IsChecked.GetValueOrDefault();
                }
            }
            Console.WriteLine();
        });

        public ICommand DeletedCommand => new ActionCommand(async obj =>
        {
            //删除
            var deviceItems = DecoderItems.Where(item => item.Selected.Value).ToList();
            // Nothing happens when no decoder is selected. Otherwise the user must confirm, each
            // connection is dropped in the adapter, the records are deleted in one call, and the
            // list is reloaded.
            if (deviceItems.Count > 0)
            {
                var result = MessageBox_Ext.Show("删除解码器可能影响电视墙实况查看，请谨慎操作", "删除解码器",MessageBox_ExtButton.OKCancel);
                if (result== false) return;
                foreach (var item in deviceItems)
                {
                    TvWallDecoderAdapter.Instance.DeleteDecoder(item);
                }
                DecoderService.Instance.DeleteDecoderItems(deviceItems);
                LogHelper.WriteLog($"删除解码器：{JsonConvert.SerializeObject(deviceItems)}", LogType.WatchWall);
                await InitAsync();
            }
        });

        /// <summary>
        /// The decoder is saved and logged first. The connection attempt is then started without
        /// waiting, and the list is reloaded, which may finish before the connection does.
        /// </summary>
        public async Task AddDecoderItem(DecoderItem decoderItem)
        {
            DecoderService.Instance.AddDecoderItem(decoderItem);
            Console.WriteLine($"添加解码器：{JsonConvert.SerializeObject(decoderItem)}");
            LogHelper.WriteLog($"添加解码器：{JsonConvert.SerializeObject(decoderItem)}",LogType.WatchWall);
            TryConnectDecoder(decoderItem);
            await InitAsync();
        }

        private void TryConnectDecoder(DecoderItem decoderItem)
        {
            // The connection attempt runs on the thread pool; its exceptions are logged and never
            // reach AddDecoderItem.
            Task.Run(() =>
            {
                try
                {
                    TvWallDecoderAdapter.Instance.TryGetConnecter(decoderItem);
                    LogHelper.WriteLog($"添加解码器：{decoderItem.DecoderName} 创建连接成功",LogType.WatchWall);
                    Console.WriteLine($"添加解码器：{decoderItem.DecoderName} 创建连接成功");
                }
                catch (Exception e)
                {
                    LogHelperExtends.Error(e);
                }
            });
        }

        public async Task UpdateDecoderItem(DecoderItem decoderItem)
        {
            DecoderService.Instance.UpdateDecoderItem(decoderItem);
            // Only offline decoders are reconnected. This runs on the caller's thread, so an
            // exception here stops the call before InitAsync runs.
            if (!decoderItem.IsOnline)
            {
                TvWallDecoderAdapter.Instance.TryGetConnecter(decoderItem);
            }
            await InitAsync();
        }

        private void OnNewDecoderSearched(object obj)
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Invoke runs this handler again synchronously on the UI thread; the return stops
                // the background thread from also running it.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnNewDecoderSearched(obj);
                });
                return;
            }
            try
            {
                // The payload is an object array holding a MulticastInfoDto at index 0 and the
                // sender's IP string at index 1. Any cast or null failure is caught by the empty
                // catch.
                var objs = obj as object[];
                var devices=objs[0] as MulticastInfoDto;
                string ip = objs[1] as string;
                foreach (var deviceInfo in devices.connectInfos)
                {
                    string isExist = "否";
                    if (SearchDecoderItems.Any(device => device.IP == ip))
                        break;
                    // Accepted is set to 是 when the IP is already among the saved decoders, and
                    // stays 否 otherwise.
                    if (DecoderItems.Any(device => device.IP == ip))
                    {
                        isExist = "是";
                    }

                    SearchDecoderItems.Add(new DecoderItem
                    {
                        IP = ip,
                        deviceType = deviceInfo.computerName,
                        deviceNumber = deviceInfo.identify,
                        Accepted = isExist
                    });
                }
            }
            catch { }
        }
    }
}
