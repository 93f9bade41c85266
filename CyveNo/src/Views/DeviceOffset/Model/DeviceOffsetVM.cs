/*
 * Builds the view model for one device-offset alert card from a message-list model and an
 * alert-detail response. The constructor copies the device name, code, time, result text and the
 * two images already held by the MsgMoveModel. It also turns the detail's periodType into a label
 * and its threshold into text. For each non-empty image URL in the detail, it downloads the bytes
 * on a worker task and, once they arrive, decodes them through the UI helper into CaptureImage or
 * BackImage, replacing the image copied from the model. Change notifications let the bound card
 * show each picture as it arrives.
 */
using System;
using System.Windows.Media;
using Lierda.WPFHelper;
using CyveNo.ViewModels;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using DrareTra.Net;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Media.Imaging;
using DrareTra.Helpers;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using System.Windows.Documents;

namespace CyveNo.Views.DeviceOffset.Model
{
    public class DeviceOffsetVM : ViewModelBase
    {
        private string _CreateDateTime = "";
        public string CreateDateTime
        {
            get
            {
                return _CreateDateTime;
            }
            set
            {
                this._CreateDateTime = value;
                OnPropertyChanged(() => this.CreateDateTime);
            }
        }
        private string _deviceName;
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                this._deviceName = value;
                OnPropertyChanged(() => this.DeviceName);
            }
        }

        private string _periodType;
        public string PeriodType
        {
            get
            {
                return _periodType;
            }
            set
            {
                this._periodType = value;
                OnPropertyChanged(() => this.PeriodType);
            }
        }

        private string _deviceCode;
        public string DeviceCode
        {
            get
            {
                return _deviceCode;
            }
            set
            {
                this._deviceCode = value;
                OnPropertyChanged(() => this.DeviceCode);
            }
        }

        private string _threshold;
        public string Threshold
        {
            get
            {
                return _threshold;
            }
            set
            {
                this._threshold = value;
                OnPropertyChanged(() => this.Threshold);
            }
        }

        private string _resultMsg;
        /// <summary>
        /// 结果消息
        /// </summary>
        public string ResultMsg
        {
            get { return _resultMsg; }
            set { _resultMsg = value; OnPropertyChanged(() => this.ResultMsg); }
        }
        private ImageSource _CaptureImage;
        /// <summary>
        /// 卡片图片
        /// </summary>
        public ImageSource CaptureImage
        {
            get { return _CaptureImage; }
            set { _CaptureImage = value; OnPropertyChanged(() => this.CaptureImage); }
        }
        private ImageSource _BackImage;
        /// <summary>
        /// 卡片图片
        /// </summary>
        public ImageSource BackImage
        {
            get { return _BackImage; }
            set { _BackImage = value; OnPropertyChanged(() => this.BackImage); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj">后端返回数据</param>
        /// <param name="model">处理数据模型</param>
        public DeviceOffsetVM(object obj, S_GetAlertInfoDetailV3 dataModel, MsgMoveModel model)
        {
            // The model supplies the identity, time and message shown on the card, and the detail
            // response supplies the period and threshold.
            this.DeviceCode = model.DeviceCode;
            this.DeviceName = model.DeviceName;
            this.CreateDateTime = model.createTime;

            // periodType values 0 to 3 map to hourly, daily, weekly and monthly labels. Any other
            // value matches no case and leaves PeriodType at its default null.
            switch (dataModel.data.@params.periodType)
            {
                case 0:
                    PeriodType = "每时";
                    break;
                case 1:
                    PeriodType = "每天";
                    break;
                case 2:
                    PeriodType = "每周";
                    break;
                case 3:
                    PeriodType = "每月";
                    break;
            }
            Threshold = dataModel.data.@params.threshold.ToString();
            ResultMsg = model.ResultMsg;
            // The model's images are shown first so the card has pictures at once. The downloads
            // below replace them only when they succeed.
            this.CaptureImage = model.MsgImage;
            this.BackImage = model.BgImageUrl;
            ///设置告警产生的图片
            if (!string.IsNullOrEmpty(dataModel.data.@params.catchPatImageUrl))
            {
                // The fetch runs on a thread-pool task so the constructor returns without waiting.
                // Any exception becomes a null result, which keeps the image from the model.
                Task<byte[]> taskbgImageUrl = Task.Run(() =>
                {
                    try
                    {
                        return HttpMgr.GetImageFromResponse(dataModel.data.@params.catchPatImageUrl, null);
                    }
                    catch
                    {
                        return null;
                    }
                });
                // OnCompleted runs after the task has finished, so reading Result here does not
                // block. A null result skips the update.
                taskbgImageUrl.GetAwaiter().OnCompleted(() =>
                {
                    if (taskbgImageUrl.Result != null)
                    {
                        // The stream is left open because a frame created with
                        // BitmapCacheOption.Default can still read from it after Create returns.
                        MemoryStream ms = new MemoryStream(taskbgImageUrl.Result);
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置消息中心列表卡片图片", () =>
                        {
                            try
                            {
                                // Create throws NotSupportedException when the bytes are not a
                                // decodable image. That case is logged and CaptureImage keeps its
                                // earlier value.
                                CaptureImage = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                            }
                            catch (System.NotSupportedException ex)
                            {
                                LogHelper.WriteLog("设置消息中心列表卡片图片失败：" + ex.Message, DrareTra.Helpers.LogType.Error);
                            }
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                });
            }
            //实时图片
            if (!string.IsNullOrEmpty(dataModel.data.@params.bgImageUrl))
            {
                // Same flow as the capture image, but for the background image. The two downloads
                // run independently and may finish in either order, and each writes only its own
                // property.
                Task<byte[]> taskbgImageUrl = Task.Run(() =>
                {
                    try
                    {
                        return HttpMgr.GetImageFromResponse(dataModel.data.@params.bgImageUrl, null);
                    }
                    catch
                    {
                        return null;
                    }
                });
                taskbgImageUrl.GetAwaiter().OnCompleted(() =>
                {
                    if (taskbgImageUrl.Result != null)
                    {
                        MemoryStream ms = new MemoryStream(taskbgImageUrl.Result);
                        AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("设置消息中心列表卡片图片", () =>
                        {
                            try
                            {
                                // A failed decode is logged the same way, and BackImage keeps the
                                // model's image.
                                BackImage = BitmapFrame.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                            }
                            catch (System.NotSupportedException ex)
                            {
                                LogHelper.WriteLog("设置消息中心列表卡片图片失败：" + ex.Message, DrareTra.Helpers.LogType.Error);
                            }
                        }, System.Windows.Threading.DispatcherPriority.Background);
                    }
                });
            }
        }
    }
}
