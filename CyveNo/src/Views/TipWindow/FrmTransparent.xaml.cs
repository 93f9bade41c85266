/*
 * Window that shows an optional message in its Context text element and has no other behavior.
 */
using System.Windows;

namespace CyveNo.Views.TipWindow
{
    /// <summary>
    /// 透明窗口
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
            Context.Text = msg;
        }
    }
}
