/*
 * Bindable model for a button with one icon per mouse state, a caption and two commands; each icon
 * and text setter raises a change notification through ViewModelBase.
 */
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Models
{
    public class IconTextButtonModel : ViewModelBase
    {
        private ImageSource _NormalIcon;

        private ImageSource _HoverIcon;

        private ImageSource _PressIcon;

        private string _text;

        public ImageSource NormalIcon
        {
            get
            {
                return _NormalIcon;
            }
            set
            {
                _NormalIcon = value;
                // The setter notifies on every assignment, even when the new value equals the old
                // one, and names the property by expression so the name follows a rename.
                base.OnPropertyChanged((() => NormalIcon));
            }
        }

        public ImageSource HoverIcon
        {
            get
            {
                return _HoverIcon;
            }
            set
            {
                _HoverIcon = value;
                base.OnPropertyChanged((() => HoverIcon));
            }
        }

        public ImageSource PressIcon
        {
            get
            {
                return _PressIcon;
            }
            set
            {
                _PressIcon = value;
                base.OnPropertyChanged((() => PressIcon));
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                base.OnPropertyChanged((() => Text));
            }
        }

        /// <summary>
        /// Command and MouseLeftButtonDown raise no change notification, so replacing either after
        /// the view has bound to it is not pushed to the bound control.
        /// </summary>
        public CommandBase Command { get; set; }

        public CommandBase MouseLeftButtonDown { get; set; }
    }
}
