/*
 * A selectable entry for a recorded video span, holding an index, label text, and start and end
 * times; only isSelected raises change notification.
 */
using System;

namespace CyveNo.ViewModels
{
    public class RecordVideoItem: ViewModelBase
    {
        public int ItemIdx { get; set; }

        public string text { get; set; }

        public DateTime startTime { get; set; }

        public DateTime endTime { get; set; }

        private bool _isSelected = false;
        public bool isSelected 
        { 
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged(() => isSelected);
            }
        }
    }
}
