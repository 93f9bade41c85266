/*
 * Bindable trio of channel counts held as strings. Each setter raises PropertyChanged for its own
 * property on every assignment, even when the value does not change.
 */
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage.VM
{
    /// <summary>
    /// 视频集中监控的一组路数（智能、基础、合计）
    /// </summary>
    public class GatherCount : ViewModelBase
    {
        /// <summary>
        /// Each count starts as "0" so bound text shows zero before any data arrives.
        /// </summary>
        private string _Smart = "0";
        public string Smart
        {
            get { return _Smart; }
            set
            {
                _Smart = value;
                OnPropertyChanged(() => this.Smart);
            }
        }

        private string _Basic = "0";
        public string Basic
        {
            get { return _Basic; }
            set
            {
                _Basic = value;
                OnPropertyChanged(() => this.Basic);
            }
        }

        private string _Total = "0";
        public string Total
        {
            get { return _Total; }
            set
            {
                _Total = value;
                OnPropertyChanged(() => this.Total);
            }
        }
    }
}
