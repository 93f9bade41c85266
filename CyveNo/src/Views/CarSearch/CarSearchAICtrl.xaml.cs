/*
 * User control whose DataContext is a new CarSearchAIVM created in its constructor.
 */
using System.Windows.Controls;

namespace CyveNo.Views.CarSearch
{
    /// <summary>
    /// CarSearchAICtrl.xaml 的交互逻辑
    /// </summary>
    public partial class CarSearchAICtrl : UserControl
    {
        /// <summary>
        /// 车牌识别数据逻辑操作引用
        /// </summary>
        public VM.CarSearchAIVM VM
        {
            // VM is a typed view of DataContext: it returns null if DataContext holds another
            // type, and setting it rebinds the whole control.
            get { return DataContext as VM.CarSearchAIVM; }
            set { DataContext = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CarSearchAICtrl()
        {
            InitializeComponent();
            VM = new VM.CarSearchAIVM();
        }
    }
}
