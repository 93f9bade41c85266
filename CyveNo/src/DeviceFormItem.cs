using Newtonsoft.Json;
using CyveNo.ViewModels;

namespace CyveNo
{
    /// <summary>
    /// One window of a TV wall (a row of t_tv_form): which decoder output shows it and how many
    /// squares it is split into.
    /// </summary>
    public class DeviceFormItem : ViewModelBase
    {
        /// <summary>
        /// Row id in t_tv_form.
        /// </summary>
        public int WinId { get; set; }

        /// <summary>
        /// 1-based window number on the wall.
        /// </summary>
        public int WinNumber { get; set; }

        public string TvId { get; set; }

        /// <summary>
        /// -1 when no decoder is assigned.
        /// </summary>
        public int DecoderId { get; set; } = -1;

        /// <summary>
        /// The decoder output this window is shown on.
        /// </summary>
        public string channel { get; set; }

        public int squareCount { get; set; } = 1;

        public int row { get; set; }

        public int column { get; set; }

        /// <summary>
        /// The decoder with DecoderId, linked when the wall is shown.
        /// </summary>
        [JsonIgnore]
        public DecoderItem DecoderItem { get; set; }

        private bool _HasAbility;
        /// <summary>
        /// Whether a wall licence is booked for this window.
        /// </summary>
        [JsonIgnore]
        public bool HasAbility
        {
            get => _HasAbility;
            set
            {
                _HasAbility = value;
                OnPropertyChanged(() => HasAbility);
            }
        }
    }
}
