/*
 * A window that shows text. The parameterless constructor only loads the layout, while the other
 * one also puts the given message into the Context text element.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyveNo.Views.TipWindow
{
    /// <summary>
    /// frmTransparent.xaml 的交互逻辑
    /// </summary>
    public partial class frmTransparent : Window
    {
        public frmTransparent()
        {
            InitializeComponent();
        }

        public frmTransparent(string msg)
        {
            InitializeComponent();

            this.Context.Text = msg;
        }
    }
}
