/*
 * Backs a draggable dialog for a media file. Each constructor creates a NewMediaFileVM around this
 * window, and the second also hands it an existing MediaFileListModel. Text edits are forwarded to
 * that view model.
 */
using IModelDataHandle;
using IModelDataHandle.ResponseModel;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Models;
using CyveNo.Models.DataModel.CloudRadio.MediaFile;
using CyveNo.ViewModels;
using CyveNo.Views.CloudRadio.VM;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// NewMediaFileWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NewMediaFileWindow : Window
    {
        #region Property
        public NewMediaFileVM VM
        {
            get { return this.DataContext as NewMediaFileVM; }
            set { this.DataContext = value; }
        } 
        #endregion
        #region Constructor
        public NewMediaFileWindow()
        {
            InitializeComponent();
            VM = new NewMediaFileVM(this);
        }
        public NewMediaFileWindow(MediaFileListModel mediaFileListModel)
        {
            InitializeComponent();
            VM = new NewMediaFileVM(this, mediaFileListModel);
        }
        #endregion
        #region Method
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult is valid only when the window was opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException.
            this.DialogResult = false;
            this.Close();
        }
        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so dragging starts only on a left
            // press.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }



        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            VM.TextBox_TextChanged(sender, e);
        }
        #endregion
    }
}
