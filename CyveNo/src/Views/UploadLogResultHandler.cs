/*
 * Handles a decoder's reply that a log upload has finished. Background uploads are only logged and
 * their flag cleared, while other uploads show a three-second popup on the UI thread. Replies
 * without a decoder are ignored.
 */
using System.Threading.Tasks;

namespace CyveNo.Views
{
    /// <summary>
    /// 上传日志回调
    /// </summary>
    class UploadLogResultHandler : IReceiveHandler
    {
        public string Method { get; } = "Controller/ManageProjector/UploadLogResult";

        public Task OnReceive(string type, long reqID, string agrs, DrareTra.Rpc.Connector connector, DecoderItem decoder, string sourceIp = "")
        {
            return Task.Run(() =>
            {
                if (decoder == null)
                {
                    return;
                }

                if (decoder.IsUploadLogBackground)
                {
                    DrareTra.Helpers.LogHelper.WriteLog($"{decoder.DecoderName} 后台日志上传完成", DrareTra.Helpers.LogType.Info);
                    // The flag is cleared, so this decoder's next result shows the popup unless
                    // the flag is set again.
                    decoder.IsUploadLogBackground = false;
                    return;
                }

                AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("日志上传回调", () =>
                {
                    ViewModels.MessageBox_Ext.ShowPopup($" {decoder.DecoderName} 日志打捞成功",3000);
                });
            });
        }
    }
}
