/*
 * Dialog window for choosing audio items: it gives AddAudioVM itself and the caller's audio
 * collection as its data context, closes with a false result from the close button, and can be
 * dragged by holding the left mouse button on a label.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Views.CloudRadio.VM;
using CyveNo.Models.DataModel.CloudRadio.TimedBroadCast;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// AddAudio.xaml 的交互逻辑
    /// </summary>
    public partial class AddAudio : Window
    {
        public AddAudio(ObservableCollection<AudioModel> getchooseAudioList)
        {
            InitializeComponent();
            var vm = new AddAudioVM(this, getchooseAudioList);
            this.DataContext = vm;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult tells the ShowDialog caller the dialog was dismissed; this
            // needs the window to have been opened with ShowDialog.
            DialogResult = false;
            this.Close();
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
