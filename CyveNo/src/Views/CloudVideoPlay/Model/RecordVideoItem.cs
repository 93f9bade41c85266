/*
 * Bindable entry for one recording span, holding an index, a label, and start and end times. Only
 * the selection flag raises change notices, so edits to the other properties after binding won't
 * refresh the view.
 */
using System;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay.Model
{
    public class RecordVideoItem : ViewModelBase
    {
        private bool _isSelected;
        public int ItemIdx { get; set; }
        public string text { get; set; }
        public DateTime startTime { get; set; }

        public DateTime endTime { get; set; }
        public bool isSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                base.OnPropertyChanged(() => isSelected);
            }
        }
    }
}
