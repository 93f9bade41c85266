/*
 * Holds the update check reply from judgeOnline: version, download address, md5 checksum and flags
 * for a program package. Its URL is built on _proAppURLs, not the _proURLs base that the other
 * commands here use.
 */
using IModelDataHandle.ResponseModel;
using System;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_JudgeOnline : NetDataBase
    {
        public S_JudgeOnline()
        {
        }
        //cmd id
        public static String _ID = "judgeOnline";
        public static string _URL = _proAppURLs + "/api/updateJar/judgeOnline";
        
        public string id;                             //版本编码
        public string version;                    //版本号
        /// <summary>
        /// Nullable, unlike the string version, so a missing code is null instead of 0.
        /// </summary>
        public int? versionCode;                //升级程序版本号
        public string md5;                        //md5值
        public string url;                          //下载地址
        public string remarks;                    //备注信息
        public string channel;                    //通道 安卓：andrio_unify；微信：wx_unify；PC：pc_unify
        public string updateTime;                 //更新时间
        /// <summary>
        /// Kept as a string, so callers compare text rather than test a bool.
        /// </summary>
        public string forceFlage;                 //强制更新标识
        public string Type;                       //类型
    }
}
