/*
 * Code-behind for a user control whose DataContext is the shared MSMessageBoxVM singleton; its
 * close button calls hide on that view model.
 */
using System.Windows;
using System.Windows.Controls;
using CyveNo.Views.MessageSend.VM;

namespace CyveNo.Views.MessageSend
{
	public partial class MSMessageBoxCtrl : UserControl
	{
		public MSMessageBoxVM VM
		{
			get
			{
				return DataContext as MSMessageBoxVM;
			}
			set
			{
				DataContext = value;
			}
		}

		public MSMessageBoxCtrl()
		{
			InitializeComponent();
			VM = MSMessageBoxVM.GetInstance();
		}

		private void Close_Click(object sender, RoutedEventArgs e)
		{
			VM.hide();
		}
	}
}
