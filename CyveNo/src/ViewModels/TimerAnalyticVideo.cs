/*
 * Plain data holders for playback regions. PlayRegion groups RegionItem entries with arrays of
 * cloud and local record data. Each RegionItem carries one span's device, file, times, play type,
 * current URL and decryption fields. Neither type has behaviour; all fields are public and
 * RegionList starts empty.
 */
using IModelDataHandle;
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.Event;
using CyveNo.Views.CloudVideoPlay;
using CyveNo.Models;
using CyveNo.Views.CloudVideoPlay.Model;

namespace CyveNo.ViewModels
{
    public class PlayRegion
    {
        public List<RegionItem> RegionList = new List<RegionItem>();
        public NetDataVideoCloud[] netDataVideoCloud;
        public NetDataLocalRecord[] netDataLocalRecords;
    }

    public class RegionItem
    {
        public int Count;
        public DateTime datetime000;
        public long beginSecond;
        public long endSecond;
        public long startProgress;
        public string pDeviceCode;
        public string pFileId;
        public DateTime beginDateTime;
        public DateTime endDateTime;
        public PlayType playType;
        /// <summary>
        /// 录像文件名
        /// </summary>
        public string pFileName;
        /// <summary>
        /// 当前播放地址
        /// </summary>
        public string currentUrl;
        /// <summary>
        /// 加密录像的密钥和向量
        /// </summary>
        public string encodeKey;
        public string encodeV;
    }
}
