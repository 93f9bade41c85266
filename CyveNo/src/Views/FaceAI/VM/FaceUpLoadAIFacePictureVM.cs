/*
 * Backs a dialog that adds a face picture, user name and remark to a face library, or edits an
 * existing entry. The constructor receives the window, which is cast to
 * FaceUpLoadAIFacePictureCtrl, and in edit mode loads the entry's fields and downloads its image.
 * The load and close commands add and remove the S_AddFace reply listener. Picking a file checks
 * its pixel size and file size and turns it into a WPF bitmap. Confirming checks the text fields,
 * encodes the picture as Base64 JPEG only if it was replaced, and posts the request. The reply
 * either closes the dialog with DialogResult true or shows a short toast.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using Microsoft.Win32;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RunData;
using IModelDataHandle;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Models.DataModel.FaceAI;
using CyveNo.ViewModels;
using CyveNo.Views.TipWindow;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CyveNo.Views.FaceAI.VM
{
    public class FaceUpLoadAIFacePictureVM : ViewModelBase
    {
        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates; getBitMapSourceFromBitmap
        /// calls it once the pixels have been copied.
        /// </summary>
        [DllImport("gdi32")]
        static extern int DeleteObject(IntPtr o);
        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }
        public CommandBase UploadPictureCommand { get; set; }
        public CommandBase DetermineCommand { get; set; }

        /// <summary>
        /// Setting Id raises no change notification. A non-empty Id makes DetermineCommand_Excute
        /// send id and SourceType, which is an edit; otherwise sourceType "1" is sent.
        /// </summary>
        public string Id { get { return _id; } set { _id = value;  } }
        public string UserName { get { return _userName; } set { _userName = value; OnPropertyChanged(() => UserName); } }
        public string Remark { get { return _remark; } set { _remark = value; OnPropertyChanged(() => Remark); } }
        /// <summary>
        /// 1提交 2回退
        /// </summary>
        public int SourceType { get { return _sourceType; } set { _sourceType = value; OnPropertyChanged(() => SourceType); } }

        /// <summary>
        /// This is both the preview and the pixel source for the upload; DataCheck compares it by
        /// reference with m_imageSource to detect a changed picture.
        /// </summary>
        public ImageSource IconSource { get { return _iconSource; }  set {  _iconSource = value; OnPropertyChanged(() => IconSource); } }

        public bool IsUploadEnable { get { return _isUploadEnable; } set { _isUploadEnable = value; OnPropertyChanged(() => IsUploadEnable); } }

        private string _id = "";
        private string _userName = string.Empty;
        private string _remark = string.Empty;
        private int _sourceType = 0;
        /// <summary>
        /// Placeholder picture from the skin directory, shown until a file is picked or an entry's
        /// image is loaded.
        /// </summary>
        private ImageSource _iconSource = new BitmapImage(new Uri($"{SkinHelper.getDirecotryPrefix()}/AI/iCON_EmptyPic.png", UriKind.RelativeOrAbsolute));
        public bool _isUploadEnable = true;

        /// <summary>
        /// Cast from the constructor's window argument and used directly to enable buttons, set
        /// texts, show the loading overlay and close the dialog.
        /// </summary>
        FaceUpLoadAIFacePictureCtrl faceUpLoadAIFacePictureCtrl;

        /// <summary>
        /// 上传人脸的模型
        /// </summary>
        /// <param name="windows"></param>
        /// <param name="faceDBManageModel"></param>
        public FaceUpLoadAIFacePictureVM(object windows, FaceDBManageModel faceDBManageModel = null, string imageUrl = null)
        {
            UploadPictureCommand = new CommandBase(UploadPictureCommand_Excute, null);
            DetermineCommand = new CommandBase(DetermineCommand_Excute, null);
            Window_LoadedCommand = new CommandBase(LoadCommand_Excute, null);
            Window_ClosingCommand = new CommandBase(ClosingCommand_Excute, null);
            faceUpLoadAIFacePictureCtrl = windows as FaceUpLoadAIFacePictureCtrl;
            if (faceDBManageModel!=null)
            {
                // Edit mode only: fills the fields, records their original values and starts the
                // image download.
                SetFaceModel(faceDBManageModel, imageUrl);
            }
        }

        #region 窗体行为

        /// <summary>
        /// The S_AddFace listener is attached only while the window is open, so replies reach this
        /// instance only between load and close.
        /// </summary>
        private void LoadCommand_Excute(object obj)
        {  //人脸上传设置
            EventMgr.AddListener(S_AddFace._ID, CallBackUpLoadAIFace);
        }

        private void ClosingCommand_Excute(object obj)
        {  //人脸上传设置
            EventMgr.RemoveListener(S_AddFace._ID, CallBackUpLoadAIFace);
        }
        #endregion

        /// <summary>
        /// 转换图片格式
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapSource getBitMapSourceFromBitmap(System.Drawing.Bitmap bitmap)
        {
            // GetHbitmap creates a separate GDI bitmap; CreateBitmapSourceFromHBitmap copies its
            // pixels into a WPF BitmapSource, after which the handle can be deleted. Skipping
            // DeleteObject would leave one GDI object behind on every call.
            IntPtr ptr = bitmap.GetHbitmap();
            System.Windows.Media.Imaging.BitmapSource result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ptr, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(ptr);
            return result;
        }

        /// <summary>
        /// Each side must be 120 to 1000 pixels inclusive, so 1000x119 fails on its height. The
        /// file must be at most 5 MB: 5,242,880 bytes gives exactly 5.0 and passes, and one byte
        /// more fails. Any exception, such as an unreadable image, is shown as a toast.
        /// </summary>
        private void UploadPictureCommand_Excute(object obj)
        {
            try
            {
                OpenFileDialog openFile = new OpenFileDialog();
                openFile.Filter = "图片文件|*.png;*.jpg;*.jpeg;*.bmp";
                openFile.Multiselect = false;
                if (openFile.ShowDialog() == true)
                {
                    Image img = Image.FromFile(openFile.FileName);
                    int h = img.Height;
                    int w = img.Width;
                    if (h > 1000 || h < 120 || w > 1000 || w < 120)
                    {
                        ShowErrMsg("图片像素不符合要求");
                        return;
                    }
                    System.IO.FileInfo info = new System.IO.FileInfo(openFile.FileName);
                    if (((Convert.ToDouble(info.Length) / 1024) / 1024) > 5)
                    {
                        ShowErrMsg("图片大于5M");
                        return;
                    }
                    BitmapSource bitmapSource = getBitMapSourceFromBitmap(new System.Drawing.Bitmap(img));
                    IconSource = bitmapSource;
                    // Enabling confirm and setting m_isChangePic together ensure that the next
                    // confirm sends the new picture.
                    faceUpLoadAIFacePictureCtrl.DetermineBtn.IsEnabled = true;
                    faceUpLoadAIFacePictureCtrl.UploadBtn.Content = "重新上传";
                    faceUpLoadAIFacePictureCtrl.PictureNameText.Text = openFile.SafeFileName;
                    m_isChangePic = true;
                }
            }
            catch (Exception ex)
            {
                ShowErrMsg(ex.Message);
            }
        }
        /// <summary>
        /// DataCheck runs first; a failed check has already shown its toast, and nothing is sent.
        /// </summary>
        private void DetermineCommand_Excute(object obj)
        {
            if (!DataCheck())
            {
                return;
            }
            Dictionary<string, string> paras = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(Id))
            {
                paras.Add("id", Id.ToString());
                paras.Add("sourceType", SourceType.ToString());
            }
            else
            { 
                paras.Add("sourceType", "1");
            }
            paras.Add("userName", UserName);
            paras.Add("remark", Remark);
            //修改图片则重新获安装人脸图片
            if (m_isChangePic)
            {
                // m_isChangePic is set only after a file pick, so IconSource here holds the
                // BitmapSource built by getBitMapSourceFromBitmap.
                var imgsource = this.IconSource as System.Windows.Media.Imaging.BitmapSource;//构造函数先加载内存中的位图数据到BitmapSource对象中
                Bitmap bitmap = new Bitmap(imgsource.PixelWidth, imgsource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);//根据宽，高構造出內建的System.Drawing.Bitmap对象
                //讀取內建的System.Drawing.Bitmap到上下文對像.
                BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                //複制BitmapSource的數據到內建System.Drawing.Bitmap对象中.
                imgsource.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                //把位置的操作權還給內建的System.Drawing.Bitmap.
                bitmap.UnlockBits(data);
                //构造出内建的System.IO.MemoryStream对象.（IO对象）
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                //保存修改后的图像到内建的System.IO.MemoryStream对象中.
                bitmap.Save(ms, ImageFormat.Jpeg);
                //构造System.Byte类型的数组.
                byte[] Bytes = new byte[ms.Length];
                //指定位置0.
                ms.Position = 0;
                //讀取數據到System.Byte类型的数组中.
                ms.Read(Bytes, 0, (int)ms.Length);
                //关闭内建的System.IO.MemoryStream对象.
                ms.Close();
                // The JPEG bytes travel as a Base64 string under "file"; when the picture was not
                // replaced, this key is left out of the request.
                string file = Convert.ToBase64String(Bytes);
                paras.Add("file", file);
            }
            paras.Add("mobileName", RunDataMgr.login.mobileName);
            // Hidden again in CallBackUpLoadAIFace, on both success and error replies.
            faceUpLoadAIFacePictureCtrl.uc_LoadingUserCtl.Visibility = Visibility.Visible;
            HttpMgr.SendPost(S_AddFace._ID, S_AddFace._URL, paras);
        }

        /// <summary>
        /// 设置人脸信息
        /// </summary>
        /// <param name="faceDBManageModel"></param>
        private void SetFaceModel(FaceDBManageModel faceDBManageModel, string imageUrl)
        {
            // Records the original name, remark and image in the m_ fields that DataCheck compares
            // against. IconSource and m_imageSource first share a placeholder icon; if the
            // download succeeds, both are replaced by the same decoded frame, so an untouched
            // entry still counts as unchanged.
            if (faceDBManageModel != null)
            {
                IsUploadEnable = false;
                Id = faceDBManageModel.Id;
                UserName = m_userNameText = faceDBManageModel.UserName;
                Remark = m_remarkText = faceDBManageModel.Remark;
                SourceType = faceDBManageModel.SourceType;
                faceUpLoadAIFacePictureCtrl.DetermineBtn.IsEnabled = true;
                IconSource = m_imageSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON-Topbar-User-normal.png"));
            }
            try
            {
                // The download runs on the thread pool; any failure inside it becomes a null
                // result, and the placeholder icon stays.
                var task = Task.Run(()=> {
                    try
                    {
                        return HttpMgr.GetImageFromResponse(imageUrl);
                    }
                    catch
                    {
                        return null;
                    }
                });
                // The continuation runs after the task has finished, so reading Result here does
                // not block.
                task.GetAwaiter().OnCompleted(()=> {
                    if (task.Result != null)
                    {
                        var ms = new MemoryStream(task.Result);
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("设置上传人脸窗口的人脸图片", () =>
                        {
                            try
                            {
                                // BitmapFrame.Create throws NotSupportedException for data it
                                // cannot decode; that case is only logged, and the placeholder
                                // stays.
                                IconSource = m_imageSource = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                            }
                            catch (NotSupportedException ex)
                            {
                                LogHelper.WriteLog("设置上传人脸窗口的人脸图片失败：" + ex.Message);
                            }
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("加载人脸库详情图片失败：" + ex.ToString());
            }
        }

        #region 常用方法
        /// <summary>
        /// Allows one toast at a time: set when a toast is shown and cleared when it closes, so
        /// messages raised in between are dropped.
        /// </summary>
        private bool m_hasToast = false;
        /// <summary>
        /// 显示半透明错误提示
        /// </summary>
        /// <param name="msg"></param>
        private void ShowErrMsg(string msg)
        {
            if (m_hasToast)
                return;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("半透明弹窗提示msg+延时自动关闭", () =>
            {
                frmTransparent frm = new frmTransparent(msg);
                frm.Owner = faceUpLoadAIFacePictureCtrl;
                // Delayed close of the toast (2000 is passed as the delay), which also clears
                // m_hasToast so the next message can show.
                AsyncExecuteUIHelper.AsyncExecuteAwaitTaskUIInvoke("半透明弹窗提示延时自动关闭", () =>
                {
                    frm?.Close();
                    m_hasToast = false;
                }, 2000);
                frm.Topmost = true;
                this.m_hasToast = true;
                frm.Show();
            });
        }

        /// <summary>
        /// Original values from SetFaceModel; they stay null when adding a new entry.
        /// </summary>
        string m_userNameText = null;
        string m_remarkText = null;
        ImageSource m_imageSource = null;
        private bool m_isChangePic = false;

        /// <summary>
        /// 数据检测
        /// </summary>
        /// <returns></returns>
        private bool DataCheck()
        {
            // Trims both fields, writing the trimmed text back, then rejects unchanged data and
            // empty fields. In edit mode, leaving name, remark and image untouched gives "no
            // change". In add mode the originals are null, so this check never matches and only
            // the empty-field check applies; two empty fields join into one message.
            string msg = string.Empty;

            //所有字段的前后两端去空格
            UserName = UserName.Trim();
            Remark = Remark.Trim();

            if (this.m_userNameText == this.UserName && this.m_remarkText == this.Remark && this.m_imageSource == this.IconSource)
            {
                ShowErrMsg("数据没有改变");
                return false;
            }

            if (string.IsNullOrEmpty(UserName))
            {
                msg += "用户名为空";
            }

            if (string.IsNullOrEmpty(Remark))
            {
                msg += " 备注为空";
            }
            if (!string.IsNullOrEmpty(msg))
            {
                ShowErrMsg(msg);
                return false;
            }
            return true;
        }
        #endregion

        #region 网络回调
        /// <summary>
        /// 上传图片到人脸库回调
        /// </summary>
        /// <param name="obj"></param>
        private void CallBackUpLoadAIFace(object obj)
        {
            // A null payload is ignored, and the loading overlay stays up. On a non-zero code the
            // dialog stays open with the server message as a toast so the user can retry; code 0
            // sets DialogResult true and closes the window.
            if (obj == null)
            {//空
                return;
            }
            var dataModel = obj as S_AddFace;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸库上传图片", () =>
            {
                faceUpLoadAIFacePictureCtrl.uc_LoadingUserCtl.Visibility = Visibility.Collapsed;
                if (dataModel.code != 0)
                {
                    ShowErrMsg(dataModel.msg);
                    return;
                }
                else
                {
                    faceUpLoadAIFacePictureCtrl.DialogResult = true;
                    faceUpLoadAIFacePictureCtrl.Close();
                }
            });
        }
        #endregion

    }
}
