/*
 * Drives a Microsoft.Maps.MapControl.WPF map. It centres the view on devices sent through
 * EventMgr, resets the view when an empty device dictionary arrives, and runs a relocation mode in
 * which the cavLocation marker is clicked or dragged into place and its coordinates are written
 * into the MapVM. Shared state is the MapVM taken from DataContext plus the _isMoving drag flag.
 * Coordinates sent to the map pass through MapCoordinateHelper.bd_convent_gd, and coordinates read
 * back from the map pass through gd_convent_bd. DataContext must be set before Loaded, because
 * Loaded hands SwitchToReLocate to the VM and hooks Escape on the host window.
 */
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DrareTra.Event;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.ViewModels;
using static System.Collections.Specialized.BitVector32;
using Point = System.Windows.Point;
using CyveNo.Event;

namespace CyveNo.Views.Map
{
    /// <summary>
    /// MapCtl.xaml 的交互逻辑
    /// </summary>
    public partial class MapCtl : UserControl
    {
        public const int LLKEEP_DTCOUNT = 6;
        /// <summary>
        /// True from a left press on cavLocation until the next MouseUp on the map; while true,
        /// every map MouseMove repositions the marker, which is what makes it draggable.
        /// </summary>
        private bool _isMoving = false;
        private LocationRect _maxBoundingRect;
        private LocationRect _chinaBoundingRect;
        /// <summary>
        /// Cleared by ViewChangeStart and set by ViewChangeEnd, so each pan or zoom gets exactly
        /// one bounds check, even though the check's own SetView starts another view change.
        /// </summary>
        private bool _hadCheckFixedView = false;
        /// <summary>
        /// Each handler that touches Vm throws here if DataContext is not a MapVM, so the page must
        /// assign its VM before any click, key press or Loaded reaches this control.
        /// </summary>
        public MapVM Vm
        {
            get
            {
                MapVM vm = this.DataContext as MapVM;
                if (vm == null)
                {
                    throw new Exception("默认从电子地图页面VM传入，如演示在MapCtrl.Xaml中反注释声明DataContext");
                }

                return vm;
            }
        }

        public MapCtl()
        {
            InitializeComponent();
            //RegisterEvent
            this.Loaded += MapCtl_Loaded;
            // The EventMgr listeners below are added once per instance here, while the window
            // KeyDown hook waits for Loaded because Window.GetWindow only finds a window once the
            // control is in a tree.
            this.Unloaded += MapCtl_Unloaded;
            map.MouseLeftButtonDown += Map_MouseLeftButtonDown;
            map.MouseMove += Map_MouseMove;
            map.MouseUp += Map_MouseUp;
            btnExitRelocate.Click += BtnExitRelocate_Click;
            DrareTra.Event.EventMgr.AddListener(EventId.NotifyElectronicMapPageDeviceDataChanged, ShowDeviceInfoToMap);
            DrareTra.Event.EventMgr.AddListener(EventId.NotifyLocateToMapSelectedNode, LocateTo);
            InitLocationPointPos();//初始化自定义定位点相关事件监听
        }

        /// <summary>
        /// 给电子地图控件关联定位
        /// </summary>
        public void LocateTo(object obj)
        {
            // Payloads that are not a DeviceItem are ignored silently.
            var device = obj as DeviceItem;
            if (device == null)
            {
                return;
            }
            if (device.latitude!=null && device.longitude!=null && !string.IsNullOrWhiteSpace(device.latitude.ToString()) && !string.IsNullOrWhiteSpace(device.longitude.ToString()))
            {
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("电子地图转换坐标系", () =>
                {
                    // Zoom 16 is fixed for device focus, between ResetView's 4.8 and the
                    // relocation zoom of 21.
                    var pos = MapCoordinateHelper.bd_convent_gd(new Location(Convert.ToDouble(device.latitude), Convert.ToDouble(device.longitude)));
                    map.SetView(pos, 16);
                    EventMgr.TriggerEvent("GridTipsShow",false,false);

                });
            }
        }

        /// <summary>
        /// 重置地图镜头位置
        /// </summary>
        public  void ResetView()
        {
            // The same centre and zoom 4.8 are used by btnLocate_Click when nothing is selected,
            // and 4.8 is also the floor of btnZoomOut_Click.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke(
            "电子地图转换坐标位置", () =>
            {
                map.SetView(new Location(36.6417242279779, 102.791530662646),4.8);
            });
          
        }




        private void BtnExitRelocate_Click(object sender, RoutedEventArgs e)
        {
            Vm.IsRelocating = false;
        }

        private void MapCtl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Vm.IsRelocating = false;
            }
        }

        private void MapCtl_Loaded(object sender, RoutedEventArgs e)
        {
            // SwitchToReLocate is handed to the VM so that VM code can start relocation without a
            // reference to the control.
            Vm.SwitchToReLocateAction = SwitchToReLocate;
            Window.GetWindow(this).KeyDown += MapCtl_KeyDown;

        }

       
        private void MapCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unhooking here keeps an unloaded control from reacting to Escape on its former
            // window.
            Window.GetWindow(this).KeyDown -= MapCtl_KeyDown;
        }

        private void Map_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 隐藏位置点文字
            brLocationTips.Visibility = Visibility.Hidden;

            //移动点位
            if (MapVM.CurrentMapVm.IsRelocating)
            {
                // In relocation mode a click on the map itself jumps the marker to the clicked
                // point, without needing a drag.
                SetLocationByPos(e.GetPosition(map));

                e.Handled = true;
            }

            //单击其它区域，取消详情窗口的显示状态&选中态

            if (Vm.UnselectItems() != null)
            {
                e.Handled = true;//已处理，拦截父级单击事件--认为单击子级才进入详情态，单击其它区域则收起
            }
            // The selection is cleared on every map press, including relocation clicks, after
            // UnselectItems has reported whether anything was open.
            Vm.SelectedItem = null;

        }

        private void Map_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _isMoving = false;
        }

        private void Map_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isMoving)
            {
                SetLocationByPos(e.GetPosition(map));
            }
        }

        /// <summary>
        /// The viewport pixel is turned into a map Location. The VM receives the gd_convent_bd form
        /// rounded to 6 decimals (for example 102.7915306626 becomes 102.791531), while the marker
        /// is placed at the unconverted map Location so that it stays under the cursor.
        /// </summary>
        private void SetLocationByPos(Point pos)
        {
            var gdPos = map.ViewportPointToLocation(pos);
            var bdPos = MapCoordinateHelper.gd_convent_bd(gdPos);
            Vm.Longitude = Math.Round(bdPos.Longitude, 6);
            Vm.Latitude = Math.Round(bdPos.Latitude, 6);

            MapLayer.SetPosition(cavLocation, gdPos);
        }

        /// <summary>
        /// 自定义位置定位点  事件监听相关设置
        /// </summary>
        void InitLocationPointPos()
        {
            cavLocation.MouseLeftButtonDown += Canvas_MouseLeftButtonDown;
            cavLocation.MouseEnter += CavLocation_MouseEnter;
            cavLocation.MouseLeave += CavLocation_MouseLeave;

           
        }
        /// <summary>
        /// 自定义位置定位点 提示框关闭
        /// </summary>
        private void CavLocation_MouseLeave(object sender, MouseEventArgs e)
        {
            //隐藏文字提示内容
            brLocationTips.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// 自定义位置定位点 提示框启用
        /// </summary>
        private void CavLocation_MouseEnter(object sender, MouseEventArgs e)
        {
            //显示文字提示内容
            brLocationTips.Visibility = Visibility.Visible;
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press on the marker starts a drag; a press elsewhere on the map leaves
            // _isMoving false.
            _isMoving = true;
        }

        /// <summary>
        /// This is async void because it runs as the VM's Action callback. After the delay, the
        /// continuation resumes on the UI context, so hiding grTips is done on the UI thread.
        /// </summary>
        private async void SwitchToReLocate()
        {
            //设置视野
            Vm.SelectedItem = null;
            grTips.Visibility = Visibility.Visible;


            // The VM is seeded with the item's stored coordinates rounded to 6 decimals; only the
            // marker position and the view use the bd_convent_gd result.
            Vm.Longitude = Math.Round(Vm.RelocatingMapItemVm.Location.Longitude, 6);
            Vm.Latitude = Math.Round(Vm.RelocatingMapItemVm.Location.Latitude, 6);
            var gdPos = MapCoordinateHelper.bd_convent_gd(Vm.RelocatingMapItemVm.Location);
            MapLayer.SetPosition(cavLocation, gdPos);
            // Zoom 21 matches the cap in btnZoomIn_Click.
            map.SetView(gdPos, 21);

            // The tips stay visible for about one second without blocking the UI thread.
            await Task.Run(async () =>
            {
                await Task.Delay(1000);
            });

            grTips.Visibility = Visibility.Hidden;
        }






        /// <summary>
        /// Only a Dictionary&lt;string, DeviceItem&gt; with zero entries resets the view; non-empty
        /// dictionaries and other payload types change nothing.
        /// </summary>
        private void ShowDeviceInfoToMap(object obj)
        {
          

            if (obj is Dictionary<string, DeviceItem>)
            {
                Dictionary<string, DeviceItem> devices = obj as Dictionary<string, DeviceItem>;
                if (devices.Count < 1)
                {
                    ResetView();
                }
            }
        }


        private void InitMapTool()
        {
            //地图状态变化时开始和结束
            this.map.ViewChangeStart += Map_ViewChangeStart;
            this.map.ViewChangeEnd += Map_ViewChangeEnd;

            //二个范围，视野超出第一个范围时切换到第二个范围
            _maxBoundingRect = new LocationRect(62, 35, 0, 180);
            _chinaBoundingRect = new LocationRect(58.449904014211, 43.0225135693116, 7.29442579133423, 167.226069951464);
        }

        private void Map_ViewChangeStart(object sender, MapEventArgs e)
        {
            _hadCheckFixedView = false;
        }

        /// <summary>
        /// RefixMapView runs only on the first end event after a start, and the event is then
        /// marked handled.
        /// </summary>
        private void Map_ViewChangeEnd(object sender, MapEventArgs e)
        {

            if (!_hadCheckFixedView)
            {
                _hadCheckFixedView = true;//保证单次变化只校检一次，否则这句会触发无限调用
                RefixMapView();//鼠标滚轮触发的 最大化最小化 变化也会激活此事件
                e.Handled = true;
            }


        }

        /// <summary>
        /// A selected item is shown at zoom 20 after bd_convent_gd; with nothing selected, the
        /// button falls back to the ResetView centre and zoom.
        /// </summary>
        private void btnLocate_Click(object sender, RoutedEventArgs e)
        {
            if (Vm.SelectedItem != null)
            {
                var location = MapCoordinateHelper.bd_convent_gd(Vm.SelectedItem.Location);
                map.SetView(location, 20);
            }
            else
            {
                map.SetView(new Location(36.6417242279779, 102.791530662646),4.8);
            }
        }

        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Steps up one level capped at 21, so 20.5 becomes 21 rather than 21.5; the heading is
            // kept.
            double zoomLevel = map.ZoomLevel + 1;
            if (zoomLevel > 21) zoomLevel = 21;
            map.SetView(zoomLevel, map.Heading);
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            double zoomLevel = map.ZoomLevel - 1;
            // Steps down one level floored at 4.8, so 5.3 becomes 4.8 rather than 4.3.
            if (zoomLevel < 4.8) zoomLevel = 4.8;
            map.SetView(zoomLevel, map.Heading);
        }

        private void RefixMapView()
        {
            var locationNew = CheckIsInRect(_maxBoundingRect, map.BoundingRectangle);
            //超出相关范围
            if (locationNew != null)
            {
                map.SetView(locationNew);//如超出范围，则拖到中国范围
            }
        }

        /// <summary>
        /// Any edge of the view outside the bound is enough. For example, a view whose East exceeds
        /// the bound's East returns _chinaBoundingRect, while a view fully inside returns null and
        /// RefixMapView leaves the map alone.
        /// </summary>
        private LocationRect CheckIsInRect(LocationRect boundingRect, LocationRect viewRect)
        {
            if (viewRect.East > boundingRect.East
                || viewRect.West < boundingRect.West
                || viewRect.North > boundingRect.North
                || viewRect.South < boundingRect.South)
            {
                return _chinaBoundingRect;
            }
            return null;
        }

        private async Task brq()
        {
            await Task.Delay(3000);
            if (!_hadCheckFixedView)
            {
                await this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate { RefixMapView(); }));
            }
        }
    }
}
