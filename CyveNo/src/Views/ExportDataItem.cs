/*
 * Holds one export entry's display state: target folder, file name, status text, creation time and
 * download flags.
 */
using System;

namespace CyveNo.Views
{
    public class ExportDataItem
    {
        /// <summary>
        /// Built once per instance from the saved setting, so later setting changes leave existing
        /// items unchanged.
        /// </summary>
        private string _StorePath = SaveData.SaveSettingData.DownLoadFilePath + "\\Excel\\";
        public string StorePath
        {
            get => _StorePath;
            set => _StorePath = value;
        }
        public string FileName { set; get; }
        public string Status { set; get; }
        public string ExportTime { set; get; } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        public bool? Dowloading { set; get; }
        public string Id { set; get; }
        public bool DownloadSuccess { set; get; } = false;
    }
}
