/*
 * Handles a decoder's snapshot reply. The JSON argument carries a device code and a base64
 * picture, which is decoded and saved as <devicecode>.jpg in a folder kept for each login. After
 * the file is written, the matching row in DeviceBackGroundImageTable is updated and an
 * UpdateDeviceBackground event is raised with the device code and the file path. All work runs on
 * a thread-pool task, and any failure is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.IO;
using System.Drawing;
using System.Reflection;
using DrareTra.Helpers;

namespace CyveNo.Views
{
    /// <summary>
    /// 抓拍后结果
    /// </summary>
    class SnapshotResultHandler : IReceiveHandler
    {
        public string Method { get; } = "Controller/Background/SnapshotResult";

        public Task OnReceive(string type, long reqID, string agrs, DrareTra.Rpc.Connector connector, DecoderItem decoder, string sourceIp = "")
        {
            return Task.Run(() =>
            {
                try
                {
                    Console.WriteLine($"{Method} {type} {reqID} {agrs}");
                    var snapshotResultInfo = JsonConvert.DeserializeObject<SnapshotResultInfo>(agrs);
                    // The folder is <Documents>\<assembly name>\PictureTemp\<login mobile name>,
                    // so each logged-in phone gets its own picture folder; it is created on demand
                    // below.
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                    + "\\" + Assembly.GetExecutingAssembly().GetName().Name + "\\PictureTemp\\" + IModelDataHandle.RunData.RunDataMgr.login.mobileName;

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    // Without a device code there is no file name, so nothing is written; the
                    // folder has already been created by this point.
                    if (string.IsNullOrWhiteSpace(snapshotResultInfo.devicecode))
                    {
                        return;
                    }

                    #region 生成背景图
                    string fileName = snapshotResultInfo.devicecode + ".jpg";
                    // The trailing separator keeps a sibling folder such as ...\abcd from passing
                    // the prefix test made against ...\abc.
                    string baseFullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    string targetFullPath = Path.GetFullPath(Path.Combine(path, fileName));
                    // A device code containing ".." segments or a rooted path resolves outside the
                    // folder, so it is rejected before anything is written.
                    if (!targetFullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                    var imgContent = snapshotResultInfo.pic;
                    if (fileName != "" && imgContent != null)
                    {
                        string[] base64Strs = imgContent.Split(',');
                        // A data URI such as "data:image/jpeg;base64,XXXX" splits at the comma,
                        // and only the part after the comma is decoded; a bare base64 string has
                        // no comma and is used whole.
                        Byte[] imageBytes = Convert.FromBase64String(base64Strs.Length > 1 ? base64Strs[1] : base64Strs[0]);
                        using (var ms = new MemoryStream(imageBytes, 0, imageBytes.Length))
                        {
                            ms.Write(imageBytes, 0, imageBytes.Length);
                            // Invalid base64 or image data throws here or above and ends in the
                            // catch below, so no row is updated and no event is raised.
                            System.Drawing.Image image = System.Drawing.Image.FromStream(ms);
                            image.Save(Path.Combine(path, fileName));
                        }

                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("Picture", Path.Combine(path, fileName));
                        // Single quotes are doubled so that the path and the mobile name stay
                        // inside their SQL string literals.
                        string where = "Picture = '" + Path.Combine(path, fileName).Replace("'", "''") + "' and Phone='" +
                                       IModelDataHandle.RunData.RunDataMgr.login.mobileName?.Replace("'", "''") + "'";
                        App.db.Update("DeviceBackGroundImageTable", dic, where);
                        DrareTra.Event.EventMgr.TriggerEvent(CyveNo.Event.EventId.UpdateDeviceBackground, new object[] { snapshotResultInfo.devicecode, Path.Combine(path, fileName) });
                    }
                    #endregion 生成背景图
                }
                catch (System.Exception e)
                {
                    // Also catches a null deserialization result, which surfaces as a
                    // NullReferenceException at the device code check; the returned task still
                    // completes normally.
                    LogHelper.WriteLog(e.Message, DrareTra.Helpers.LogType.Error);
                }
            });
        }
    }

    public class SnapshotResultInfo
    { 
        public string identify { get; set; }

        public string output { get; set; }

        public string devicecode { get; set; }

        //1为1画面图大小，可以生成背景图3840 2160 
        //2将两个画面图拼接（宽为2个画面图宽 高不变的背景图3840 1080）
        //4 为拼接4个画面图的背景图3840 2160  
        //9 拼接9个画面图的背景图3840 2160 
        //注意保持背景图的高宽比为16:9
        //默认3840 * 2160
        public int squareNum { get; set; }

        public string pic { get; set; }
    }

}
