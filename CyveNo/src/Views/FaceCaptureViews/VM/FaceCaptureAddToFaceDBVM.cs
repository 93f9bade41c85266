/*
 * This view model sits behind the add-to-face-library dialog and holds the user name, remark and
 * image. DetermineCommand first checks that the text fields are filled. It then converts the WPF
 * image into a GDI+ bitmap, encodes it as JPEG and checks its size and dimensions. Finally it
 * posts a form with the Base64 image. The post does not wait for an answer; the reply is routed by
 * S_AddFace._ID to its listeners, which include the dialog window. Any failed check shows a
 * message box and sends nothing.
 */
using IModelDataHandle.NetData.CloudEyes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.FaceCaptureViews.VM
{
    /// <summary>
    /// 添加入人脸库VM
    /// </summary>
    public class FaceCaptureAddToFaceDBVM : ViewModelBase
    {
        /// <summary>
        /// 用户名字
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged(() => UserName); }
        }
        /// <summary>
        /// The name starts empty, so DataCheck rejects it until the user enters one.
        /// </summary>
        private string _userName = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; OnPropertyChanged(() => Remark); }
        }
        private string _remark = string.Empty;

        /// <summary>
        /// 人脸库资源
        /// </summary>
        public ImageSource IconSource
        {
			get { return _iconSource; }
			set { _iconSource = value; OnPropertyChanged(() => IconSource); }
		}
		private ImageSource _iconSource;

        /// <summary>
        /// 构造
        /// </summary>
        public FaceCaptureAddToFaceDBVM()
        {
            // The command parameter is never used by AddFaceExcute.
            DetermineCommand = new CommandBase(AddFaceExcute);
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        public CommandBase DetermineCommand { get; set; }
        #region 方法
        /// <summary>
        /// All early returns happen before the request is sent, so a rejected input never reaches
        /// the network.
        /// </summary>
        private void AddFaceExcute(object obj)
        {
            //数据校验
            if (!DataCheck())
            {
                return;
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();

            dic.Add("userName", UserName);
            dic.Add("remark", Remark);
            dic.Add("sourceType", "2");

            // IconSource must be a BitmapSource for the pixel copy below.
            BitmapSource bm = IconSource as BitmapSource;


            // The new bitmap has the same pixel dimensions in 32-bit premultiplied ARGB, which is
            // 4 bytes per pixel.
            Bitmap bitmap = new Bitmap(bm.PixelWidth, bm.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                                              System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                              System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            // Int32Rect.Empty copies the whole image into a buffer of Height*Stride bytes; for
            // example, 200 pixels wide by 300 high with a stride of 800 gives 240000 bytes.
            bm.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);


            // The bits must be unlocked before Save encodes the bitmap.
            bitmap.UnlockBits(data);
            // 先把 Bitmap 当二进制流保存
            MemoryStream ms = new MemoryStream();
            bitmap.Save(ms, ImageFormat.Jpeg);
            // The size limit is tested on the encoded JPEG length, not on the raw pixel buffer.
            if (!ImageDataCheck(bitmap.Height, bitmap.Width, ms.Length))
            {
                ms.Close();
                ViewModels.MessageBox_Ext.Show("图片格式不符合要求！");
                return;
            }
            byte[] imageBytes = new byte[ms.Length];
            // Save leaves the stream at its end, so it is rewound before reading.
            ms.Position = 0;
            ms.Read(imageBytes, 0, (int)ms.Length);
            ms.Close();
            // Base64 grows the payload by 4/3; for example, 3 MB of JPEG becomes 4 MB of text.
            string value = Convert.ToBase64String(imageBytes);

            dic.Add("file", value); 
            dic.Add("mobileName", IModelDataHandle.RunData.RunDataMgr.login.mobileName);

            // The reply to this post is raised under S_AddFace._ID, which the dialog window
            // listens for.
            HttpMgr.SendPost(S_AddFace._ID, S_AddFace._URL, dic);
        }

        /// <summary>
        /// 图片宽高校验
        /// </summary>
        /// <param name="height"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        private bool ImageDataCheck(int height, int width, long msLength)
        {
            // Both sides must be between 120 and 1000 inclusive; for example, 1000x120 passes,
            // while 1001 or 119 on either side fails.
            if (height > 1000 || height < 120 || width > 1000 || width < 120)
            {
                return false;
            }
            else
            {
               // The limit is 5 MiB: exactly 5242880 bytes gives 5.0, which is not greater than 5,
               // so it passes, and one byte more fails.
               if( Convert.ToDouble(msLength) / 1024 / 1024 > 5)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 参数校验
        /// </summary>
        /// <returns></returns>
        private bool DataCheck()
        {
            string msg = string.Empty;
            // The name is checked first, so when both fields are empty only the name message
            // appears; whitespace-only text passes both checks.
            if (string.IsNullOrEmpty(UserName))
            {
                msg = "用户名为空";
            }
            else if (string.IsNullOrEmpty(Remark))
            {
                msg = " 备注为空";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                MessageBox_Ext.Show(msg);
                return false;
            }

            return true;
        }
        #endregion
    }
}
