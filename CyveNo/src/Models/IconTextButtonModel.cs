/*
 * Holds the images and caption that a bindable icon-and-text button shows, with a separate image
 * for each pointer state. Every image and caption setter stores the value and then raises a change
 * notification through ViewModelBase, even when the new value equals the old one. The two command
 * properties are plain auto-properties that notify nothing, so a bound view sees only the values
 * they held when it read them.
 */
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Models
{
    public class IconTextButtonModel : ViewModelBase
    {
        ImageSource _NormalIcon;
        public ImageSource NormalIcon
        {
            get
            {
                return _NormalIcon;
            }
            set
            {
                _NormalIcon = value;
                OnPropertyChanged(() => NormalIcon);
            }
        }

        ImageSource _HoverIcon;
        public ImageSource HoverIcon
        {
            get
            {
                return _HoverIcon;
            }
            set
            {
                _HoverIcon = value;
                OnPropertyChanged(() => HoverIcon);
            }
        }

        ImageSource _PressIcon;
        public ImageSource PressIcon
        {
            get
            {
                return _PressIcon;
            }
            set
            {
                _PressIcon = value;
                OnPropertyChanged(() => PressIcon);
            }
        }

        string _text;
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                OnPropertyChanged(() => Text);
            }
        }

        public CommandBase Command { get; set; }

        public CommandBase MouseLeftButtonDown { get; set; }
    }
}
