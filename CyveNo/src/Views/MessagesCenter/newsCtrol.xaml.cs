using CALVOTEC.Views.Controls;
using System.Windows.Controls;

namespace CyveNo.Views.MessagesCenter
{
    /// <summary>
    /// Interaction logic for newsCtrol.xaml
    /// </summary>
    public partial class NewsCtrl : UserControl
    {
        /// <summary>
        /// This view sets no DataContext of its own, so its bindings resolve against whatever
        /// DataContext it inherits.
        /// </summary>
        public NewsCtrl()
        {
            InitializeComponent();
        }
    }
}
