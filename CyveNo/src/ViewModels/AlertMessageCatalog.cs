/*
 * Holds bindable state for showing alert messages: AlertMessageCatalog pairs a text with a
 * collection of AlertMessageTypeItem entries. Each item carries a selection flag, a title, a text,
 * a brush and a small palette of marker colours. Every setter except ID raises a property-change
 * notification through ViewModelBase, so bound views refresh when a value or a whole collection is
 * replaced. The palette is filled by either of two methods on the item. Each clears Colors and
 * then adds three MessageMarkModel brushes, so calling either again replaces the palette rather
 * than appending to it.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using CyveNo.Views.CloudVideoPlay.Model;

namespace CyveNo.ViewModels
{
    ///<summary>
    /// 告警消息提示类
    ///</summary>
    public class AlertMessageCatalog:ViewModelBase
    {
        private string _text = "";
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Starts as an empty collection so bindings and Add calls work before any assignment.
        /// Replacing it through the setter notifies views, while adding to it relies on the
        /// collection's own change events.
        /// </summary>
        private ObservableCollection<AlertMessageTypeItem> _Messages = new ObservableCollection<AlertMessageTypeItem>();
        public ObservableCollection<AlertMessageTypeItem> Messages
        {
            get { return _Messages; }
            set
            {
                _Messages = value;
                OnPropertyChanged(() => Messages);
            }
        }
    }

    public class AlertMessageTypeItem : ViewModelBase
    {

        private bool _bSelected;
        public bool Selected
        {
            get { return _bSelected; }
            set
            {
                _bSelected = value;
                OnPropertyChanged(() => Selected);
            }
        }


        private int _id = -1;
        /// <summary>
        /// The setter raises no change notification, so a binding keeps the value it read at
        /// binding time. The value is -1 until one is assigned.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set
            {
                _id = value;
            }
        }

        private string _Title = "";
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged(() => Title);
            }
        }

        private string _text = "";
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged(() => Text);
            }
        }

        private Brush _messageColor;
        public Brush MessageColor
        {
            get
            {
                return _messageColor;
            }
            set
            {
                _messageColor = value;
                OnPropertyChanged(() => MessageColor);
            }
        }


        /// <summary>
        /// ConstructColors1 and ConstructColors2 change this same instance in place, so views bound
        /// to it see a Clear and then three Add events, not a property change.
        /// </summary>
        private ObservableCollection<MessageMarkModel> _Colors = new ObservableCollection<MessageMarkModel>();
        public ObservableCollection<MessageMarkModel> Colors
        {
            get { return _Colors; }
            set
            {
                _Colors = value;

                OnPropertyChanged(() => Colors);
            }
        }

        private string _TabName = "";
        public string TabName
        {
            get { return _TabName; }
            set
            {
                _TabName = value;
                OnPropertyChanged(() => TabName);
            }
        }

        ///<summary>
        /// 构建colors
        ///</summary>
        public void ConstructColors1()
        {
            // Clearing first leaves the palette with three entries after the call, no matter how
            // often or in which order the two builders run.
            Colors.Clear();
            //红色 橙色 绿色
            Colors.Add(new MessageMarkModel()
            {
                Color= new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DB3B25")),
            });
            Colors.Add(new MessageMarkModel()
            {
                Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FB9D12")),
            });
            Colors.Add(new MessageMarkModel()
            {
                Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A0D833")),
            });
        }

        /// <summary>
        /// Has the same shape as ConstructColors1 but uses a different set of three hex strings.
        /// Each string is parsed by ColorConverter and wrapped in a new SolidColorBrush.
        /// </summary>
        public void ConstructColors2()
        {
            Colors.Clear();
            Colors.Add(new MessageMarkModel()
            {
                Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#449AF4")),
            });
            Colors.Add(new MessageMarkModel()
            {
                Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2246FF")),
            });
            Colors.Add(new MessageMarkModel()
            {
                Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#3A68FF")),
            });
        }
    }
}
