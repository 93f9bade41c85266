/*
 * Header model for an expandable media file tab. IsExpended drives IsExpand, so bindings can use
 * either the bool or a Visibility value directly.
 */
using System.Windows;
using System.Windows.Media;
using CyveNo.ViewModels;

namespace CyveNo.Models.DataModel.CloudRadio.MediaFile
{
    public class MediaFileTabItem : ViewModelBase
    {
        string _headText;
        ImageSource _headImg;
        ImageSource _tailImg;
        /// <summary>
        /// Holds Visible, the zero value of Visibility, until IsExpended is first set.
        /// </summary>
        Visibility _isExpand;
        bool _isExpended;

        public string HeadText
        {
            get { return _headText; }
            set { _headText = value; OnPropertyChanged(() => HeadText); }
        }

        public ImageSource HeadImg
        {
            get { return _headImg; }
            set { _headImg = value; OnPropertyChanged(() => HeadImg); }
        }
        
        public ImageSource TailImg
        {
            get { return _tailImg; }
            set { _tailImg = value; OnPropertyChanged(() => TailImg); }
        }

        public Visibility IsExpand
        {
            get { return _isExpand; }
            set { _isExpand = value; OnPropertyChanged(() => IsExpand); }
        }

        /// <summary>
        /// true maps to Visible and false to Collapsed, which removes the panel from layout rather
        /// than only hiding it; IsExpended itself does not notify, only IsExpand does.
        /// </summary>
        public bool IsExpended
        {
            get { return _isExpended; }
            set 
            { 
                _isExpended = value;
                if(value)
                {
                    IsExpand = Visibility.Visible;
                    return;
                }
                IsExpand = Visibility.Collapsed;
            }
        }
    }
}
