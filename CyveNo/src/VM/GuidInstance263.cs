/*
 * Single shared view model that shows and hides guide 263 over the window holding a given element,
 * and records in saved settings once the guide has been read.
 */
using CyveNo.ViewModels;
using System.Windows;
using CyveNo.SaveData;
namespace CyveNo.VM
{
	public class GuidInstance263 : ViewModelBase
	{
		/// <summary>
		/// The callback marks the guide read and saves settings; the current saved flag is passed
		/// in as the starting state.
		/// </summary>
		private GuideReadAttribute _Guide = new GuideReadAttribute(() =>
		{
			SaveSettingData.IsGuideRead263 = true;
			SaveSettingData.SaveSetting();
		}, SaveSettingData.IsGuideRead263);

		public GuideReadAttribute Guide
		{ get { return _Guide; } set { _Guide = value; OnPropertyChanged(() => Guide); } }

		private Window _Attach = new Window();
		public Window Attach
		{
			get { return _Attach; }
			set { _Attach = value; OnPropertyChanged(() => Attach); }
		}

		public static GuidInstance263 Instance { get; } = new GuidInstance263();

		public void ShowGuide(FrameworkElement owner)
		{
			// Dispatcher.Invoke runs the work on the UI thread and blocks the caller until it
			// ends, so these methods can be called from background threads.
			Application.Current.Dispatcher.Invoke(() =>
			{
				Attach = Window.GetWindow(owner);
				Guide.ShowGuide();
			});
		}


		public void HideGuide()
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				Guide.HideGuide();
			});
		}
	}
}
