/*
 * Backs the video service package screen for one camera: its buy command opens the purchase window
 * that matches the pressed button.
 */
using CyveNo.ViewModels;
using System.Windows;
using System.Windows.Controls;
using CyveNo.Function;

namespace CyveNo.Views.DevicePackage.Vms
{
    /// <summary>
    /// 视频服务套餐界面
    /// </summary>
    public class VideoServicePackageVM : ViewModelBase
    {
        #region 操作相关
        /// <summary>
        /// 购买
        /// </summary>
        public CommandBase BuyPackageCommand { get; set; }
        #endregion
        private CameraItemVM m_CameraItemVM;
        #region 构造函数
        /// <summary>
        /// The camera is passed in from the window that creates this view model; the buy command
        /// does not read it.
        /// </summary>
        public VideoServicePackageVM(CameraItemVM cameraItemVM)
        {
            this.m_CameraItemVM = cameraItemVM;
            BuyPackageCommand = new CommandBase(BuyPackageExcute);
        }
        #endregion
        /// <summary>
        /// 购买
        /// </summary>
        /// <param name="obj"></param>
        public void BuyPackageExcute(object obj)
        {
            // The command parameter must be the clicked Button. Its Name picks the window
            // argument: "btnBuyBase" passes "0" and "btnBuyHigh" passes "1", and any other name
            // does nothing. Each purchase window is shown modally, so the call returns only after
            // that window closes.
            if (null != obj)
            {

                var btn = (obj as Button);
                if (btn != null)
                {
                    string btnName = btn.Name;
                    switch (btnName)
                    {
                        //基础版套餐
                        case "btnBuyBase":
                            {
                                VideoServicePackageBuyWindow payWindow = new VideoServicePackageBuyWindow("0");
                                payWindow.ShowDialog();
                                break;
                            }
                        //增强版套餐
                        case "btnBuyHigh":
                            {
                                VideoServicePackageBuyWindow payWindow = new VideoServicePackageBuyWindow("1");
                                payWindow.ShowDialog();
                                break;
                            }
                    }
                }
            }
        }
    }
}
