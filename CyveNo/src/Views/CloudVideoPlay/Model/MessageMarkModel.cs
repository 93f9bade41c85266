/*
 * Bindable state for a mark: whether it is selected, its brush, and whether it is enabled. Each
 * setter raises a change notice through the base view model so that bound views refresh.
 */
using System.Linq.Expressions;
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay.Model
{
    public class MessageMarkModel: ViewModelBase
    {
        private bool _Selected;
        private Brush _Color;
        /// <summary>
        /// Marks start out enabled until a caller sets this to false.
        /// </summary>
        private bool _IsEnable = true;
        public MessageMarkModel()
        {

        }
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                // The notice is raised even when the new value equals the old one.
                _Selected = value;
                OnPropertyChanged(() => this.Selected);
            }
        }

        public Brush Color
        {
            get { return _Color; }
            set
            {
                _Color = value;
                OnPropertyChanged(() => this.Color);
            }
        }


        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                _IsEnable = value;
                OnPropertyChanged(() => this.IsEnable);
            }
        }
    }
}
