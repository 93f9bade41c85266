/*
 * Page that sets a new PatrolGroupPageVM as its data context and passes tree view double-clicks to
 * that view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Utils;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// PatrolGroupPage.xaml 的交互逻辑
    /// </summary>
    public partial class PatrolGroupPage : UserControl
    {

        /// <summary>
        /// The getter yields null if DataContext is replaced with another type, so the double-click
        /// handler relies on the constructor's assignment.
        /// </summary>
        public PatrolGroupPageVM VM
        {
            get { return DataContext as PatrolGroupPageVM; }
            set { DataContext = value; }
        }

        public PatrolGroupPage()
        {
            InitializeComponent();
            VM = new PatrolGroupPageVM();
        }

        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            VM.TreeViemItem_MouseDoubleClick(sender, e);
        }
    }
}
