/*
 * Fetches a device's storage-card information once. The constructor registers HandleSDCardInfo for
 * the S_GetSDCardInfo answer and then posts the request with the device code. The handler
 * unregisters itself and fills the three bound text properties.
 */
using System.Collections.Generic;
using System.Windows;
using DrareTra.Event;
using DrareTra.Net;
using IModelDataHandle.NetData.CloudEyes;

namespace CyveNo.ViewModels
{
    /// <summary>
    /// View model of SDCardInfoWindow: asks the server for the storage card of a device and shows
    /// its state, total and free size.
    /// </summary>
    public class SDCarInfoVM : ViewModelBase
    {
        private string _cardStatusText = "";
        private string _totalSize = "";
        private string _freeSize = "";

        public SDCarInfoVM(string deviceCode)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("deviceCode", deviceCode);
            // The listener is registered before the post so that an answer arriving immediately is
            // not missed.
            EventMgr.AddListener(S_GetSDCardInfo._ID, HandleSDCardInfo);
            HttpMgr.SendPost(S_GetSDCardInfo._ID, S_GetSDCardInfo._URL, param);
        }

        public string CardStatusText
        {
            get { return _cardStatusText; }
            set
            {
                _cardStatusText = value;
                OnPropertyChanged(() => CardStatusText);
            }
        }

        public string TotalSize
        {
            get { return _totalSize; }
            set
            {
                _totalSize = value;
                OnPropertyChanged(() => TotalSize);
            }
        }

        public string FreeSize
        {
            get { return _freeSize; }
            set
            {
                _freeSize = value;
                OnPropertyChanged(() => FreeSize);
            }
        }

        /// <summary>
        /// cardStatus: 0 正常, 1 不可用, 2 未安装, 3 格式化中 (the states SDCardStrategy tells apart).
        /// </summary>
        private void HandleSDCardInfo(object obj)
        {
            // The listener is removed first, so this view model handles exactly one answer and
            // ignores any later ones.
            EventMgr.RemoveListener(S_GetSDCardInfo._ID, HandleSDCardInfo);
            S_GetSDCardInfo resp = obj as S_GetSDCardInfo;
            // The setters raise PropertyChanged for the view's bindings, so they run on the
            // application dispatcher, and the calling thread waits until they finish.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A null here means the answer was not an S_GetSDCardInfo, which is treated as a
                // failed request; the sizes stay empty.
                if (resp == null)
                {
                    CardStatusText = "网络请求异常，请查看日志！";
                    return;
                }
                // When the server reports an error or sends no data, its message is shown and both
                // sizes stay empty.
                if (resp.code != 0 || resp.data == null)
                {
                    CardStatusText = resp.msg;
                    return;
                }
                // A status outside 0–3 leaves the previous text unchanged (empty at first), while
                // the sizes below are still filled.
                switch (resp.data.cardStatus)
                {
                    case 0:
                        CardStatusText = "正常";
                        break;
                    case 1:
                        CardStatusText = "存储卡不可用！";
                        break;
                    case 2:
                        CardStatusText = "设备暂未安装存储卡！";
                        break;
                    case 3:
                        CardStatusText = "存储卡格式化中！";
                        break;
                }
                // The sizes are shown exactly as the server's strings, with no formatting.
                TotalSize = resp.data.totalSize;
                FreeSize = resp.data.freeSize;
            });
        }
    }
}
