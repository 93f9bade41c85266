/*
 * A dialog that takes a user name and remark for a captured face image and sends them to the face
 * library. The window creates its view model and passes the image to it; the view model's command
 * posts the request. The reply comes back through the event manager as an S_AddFace object and is
 * handled by AddFaceCallBack on the UI thread. An error reply keeps the window open and shows a
 * message. A success reply or Close_Click ends the dialog with a true or false result.
 */
using IModelDataHandle.NetData.CloudEyes;
using System.Windows;
using System.Windows.Media;
using DrareTra.Event;
using CyveNo.Views.FaceCaptureViews.VM;

namespace CyveNo.Views.FaceCaptureViews
{
    /// <summary>
    /// 添加入人脸库窗口
    /// </summary>
    public partial class FaceCaptureAddToFaceDBWindow : Window
    {
        /// <summary>
        /// The view model lives only in DataContext, so XAML bindings and this code share one
        /// instance; the getter returns null if DataContext holds any other type.
        /// </summary>
        private FaceCaptureAddToFaceDBVM VM
        {
            get { return DataContext as FaceCaptureAddToFaceDBVM; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Registers for the add-face reply before the view model exists; the listener is removed
        /// after a successful reply or when the window closes.
        /// </summary>
        public FaceCaptureAddToFaceDBWindow(ImageSource source)
        {
            InitializeComponent();
            DrareTra.Event.EventMgr.AddListener(S_AddFace._ID, AddFaceCallBack);
            Closed += (s, e) => DrareTra.Event.EventMgr.RemoveListener(S_AddFace._ID, AddFaceCallBack);
            VM = new FaceCaptureAddToFaceDBVM();
            // IconSource is set after the view model is assigned, and its change notification
            // updates the bound image.
            VM.IconSource = source;
        }
        //关闭窗口
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // A false result makes the caller's ShowDialog return false, so the detail window does
            // not mark the face as added.
            DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// 添加视图回调函数
        /// </summary>
        /// <param name="obj"></param>
        private void AddFaceCallBack(object obj)
        {
            // A null payload is ignored and the window stays open.
            if (obj == null)
            {
                return;
            }
            S_AddFace dataModel = obj as S_AddFace;
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("人脸库上传图片", delegate
            {
                if (dataModel.code != 0)
                {
                    //抓拍数量超过限制
                    if (dataModel.code == -1 || dataModel.code == 10002)
                    {
                        ViewModels.NetDataCommon.ShowNetMsg(dataModel);
                    }
                    else
                    {
                        ViewModels.MessageBox_Ext.Show($"{dataModel.code},{dataModel.msg}");
                    }

                    return;
                }
                //移除监听
                DrareTra.Event.EventMgr.RemoveListener(S_AddFace._ID, AddFaceCallBack);
                // A true result makes the caller's ShowDialog return true, and the caller then
                // disables its add button.
                DialogResult = true;
                this.Close();
            });
        }
    }
}
