/*
 * Describes the reply to the paged system-message query. Its data wraps a list of SysMessagePo,
 * each with an id, content, creation time, subtype and extras.
 */
using System.Collections.Generic;

namespace IModelDataHandle.NetData.AlroRen
{
    /// <summary>
    /// 系统消息列表（分页）
    /// </summary>
    public class S_GetSysMessageList : NetDataBase
    {
        public SysMessageListDto data;

        public S_GetSysMessageList()
        {

        }
        //cmd id
        public static string _ID = "getSysMessageList";
        /// <summary>
        /// Joined once at type initialization, so a later change to _proURLs doesn't reach this
        /// URL.
        /// </summary>
        public static string _URL = _proURLs + "/sysMessage/getSysMessageList";
    }

    public class SysMessageListDto
    {
        public List<SysMessagePo> sysMessageList;
    }

    /// <summary>
    /// 一条系统消息
    /// </summary>
    public class SysMessagePo
    {
        public string id;

        public string content;

        public string createTime;

        /// <summary>
        /// 消息小类
        /// </summary>
        public int smallType;

        /// <summary>
        /// 附加信息, 以图搜图的消息带检索id
        /// </summary>
        public SysMessageExtras extras;
    }

    public class SysMessageExtras
    {
        public string id;
    }
}
