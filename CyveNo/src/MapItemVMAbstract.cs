/*
 * Holds the state every map marker shares: online flag, coordinates, title, summary and whether
 * its popup is open. Only Title and IsShowPopupBar raise change notifications themselves; a
 * coordinate change is reported through UpdateUILocation. ShowPopupBar is the click handler that
 * toggles the popup and keeps the selection on the static MapVM.CurrentMapVm in step.
 */
using System.Windows.Input;
using Microsoft.Maps.MapControl.WPF;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using CyveNo.Device;
using CyveNo.Helpers;
using System.Windows.Controls;

namespace CyveNo
{
    /// <summary>
    /// 地图项的VM对象的抽象
    /// </summary>
    public abstract class MapItemVMAbstract : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// 设备当前是否是在线
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// 设备的坐标
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// 地图项的标题
        /// </summary>
        private string _title;

        /// <summary>
        /// 地图项的标题
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
                this.OnPropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// 地图项的概览信息
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// 当前视model为前台xaml更新气泡数据
        /// </summary>
        public MapItemVMAbstract This
        {
            // Returns the item itself so that XAML can bind to the whole object; MapViewConverter
            // reads IsShowPopupBar through such bindings.
            get
            {
                return this;
            }
        }

        /// <summary>
        /// 地图项的气泡显示
        /// </summary>
        private bool _isShowPopupBar;

        /// <summary>
        /// 地图项的气泡显示
        /// </summary>
        public bool IsShowPopupBar
        {
            get
            {
                return _isShowPopupBar;
            }

            set
            {
                _isShowPopupBar = value;
                this.OnPropertyChanged(() => IsShowPopupBar);
                // Raising This as well re-runs the bindings that take the whole item, such as the
                // marker image conversions, which would otherwise miss the popup change.
                this.OnPropertyChanged(() => This);
            }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// 点击地图项中的图标，如果没有显示气泡则显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowPopupBar(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled stops the routed event from bubbling on to the map
            // underneath.
            e.Handled = true;
            // The toggle is computed before UnselectItems runs, so it reflects the state at the
            // moment of the click. Clicking a closed marker selects and opens it; clicking an open
            // one leaves the selection empty.
            var tmpIsShowPopupBar = !IsShowPopupBar;
            MapVM.CurrentMapVm.UnselectItems();
            if (tmpIsShowPopupBar)
            {
                MapVM.CurrentMapVm.SelectedItem = this;
                IsShowPopupBar = true;
            }
            else
            {
                MapVM.CurrentMapVm.SelectedItem = null;
            }
        }

        /// <summary>
        /// 通知前台更新坐标数据
        /// </summary>
        public void UpdateUILocation()
        {
            //引发通知，前台接收
            this.OnPropertyChanged(() => Location);
        }

        #endregion
    }
}
