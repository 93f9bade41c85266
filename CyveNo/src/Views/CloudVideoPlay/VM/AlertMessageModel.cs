using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// The alert types that can be marked on the playback time bar, each with its colour and
    /// whether it is selected. The types are the message types of the message centre (MsgType);
    /// all start selected, and the server's alert setting of a device then selects its own. The
    /// shared Instance serves the single-window playback; each playback tile keeps its own copy.
    /// </summary>
    public class AlertMessageModel
    {
        private static AlertMessageModel _instance;

        /// <summary>
        /// The marker colours, the two three-colour sets of AlertMessageTypeItem, taken in turn.
        /// </summary>
        private static readonly string[] MarkColors = { "#DB3B25", "#FB9D12", "#A0D833", "#449AF4", "#2246FF", "#3A68FF" };

        public static AlertMessageModel Instance
        {
            get { return _instance ?? (_instance = new AlertMessageModel()); }
        }

        public ObservableCollection<AlertMessageTypeItem> allAlertTypeList { get; private set; } = new ObservableCollection<AlertMessageTypeItem>();

        public AlertMessageModel()
        {
            int i = 0;
            foreach (MsgType type in Enum.GetValues(typeof(MsgType)))
            {
                allAlertTypeList.Add(new AlertMessageTypeItem
                {
                    ID = (int)type,
                    Text = type.ToString(),
                    Selected = true,
                    MessageColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(MarkColors[i % MarkColors.Length])),
                });
                i++;
            }
        }
    }
}
