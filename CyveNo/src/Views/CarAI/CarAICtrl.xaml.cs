/*
 * Hosts a control whose CarAIVM view model is created in the constructor and stored as its
 * DataContext.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.CarAI.VM;

namespace CyveNo.Views.CarAI
{
    public partial class CarAICtrl : UserControl
    {
        public CarAICtrl()
        {
            InitializeComponent();
            VM = new CarAIVM();
        }
        /// <summary>
        /// Returns null if DataContext is later set to something other than a CarAIVM.
        /// </summary>
        public CarAIVM VM { get => this.DataContext as CarAIVM; set => this.DataContext = value; }
    }
}
