using System;
using System.Windows.Controls;

namespace CyveNo.Styles.Controls
{
    /// <summary>
    /// One tick label of the TimeBar: shows Time in TimeFormat, and sits on the tick canvas at its
    /// slot X shifted by the offset given to MoveX.
    /// </summary>
    public class SpeTextBlock : TextBlock
    {
        private DateTime _time;
        private string _timeFormat = "HH:mm";

        public SpeTextBlock()
        {
            // A fixed width lets the TimeBar centre the label in its slot.
            Width = 50;
        }

        public DateTime Time
        {
            get { return _time; }
            set
            {
                _time = value;
                Text = _time.ToString(_timeFormat);
            }
        }

        public string TimeFormat
        {
            get { return _timeFormat; }
            set
            {
                _timeFormat = value;
                Text = _time.ToString(_timeFormat);
            }
        }

        /// <summary>
        /// Left edge of the label's slot on the canvas.
        /// </summary>
        public double X { get; set; }

        public void MoveX(double offset)
        {
            Canvas.SetLeft(this, X + offset);
        }
    }
}
