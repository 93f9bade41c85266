/*
 * Fetches the alert type table from the server and caches it. GetConfig answers at once from the
 * cache, or else registers a listener, posts the request and calls back when the response event
 * arrives. IsIotMessage then searches the cached table.
 */
using IModelDataHandle;
using NetData = IModelDataHandle.NetData;
using IModelDataHandle.ResponseModel.AlertInfo;
using System;
using DrareTra.Event;
using DrareTra.Net;

namespace CyveNo.Models
{
    class ServerMessageConfig
    {
        NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForAllType _Data;

        public void GetConfig(Action<NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForAllType> callback)
        {
            // The lock makes concurrent callers check the cache one at a time; for a cached value,
            // the callback runs while the lock is held.
            lock (this)
            {
                if (_Data != null)
                {
                    callback(_Data);
                    return;
                }
                EventMgr.AddListener(NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForAllType._ID, obj =>
                {
                    lock (this)
                    {
                        _Data = obj as NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForAllType;
                    }
                    EventMgr.ClearListener(NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForAllType._ID);
                    callback(_Data);
                });
                HttpMgr.SendPost(NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForAllType._ID,
                                NetData.CloudEyes.AlertInfo.S_GetTabAlertTypeListForAllType._URL,
                                "");
            }
        }

        public bool IsIotMessage(int msgType)
        {
            // Needs a completed GetConfig first, because without cached data _Data is null and
            // this throws. Only groups whose bigAlertType is 12 are searched for a matching
            // smallAlertType.
            foreach (var tab in _Data.data)
            {
                foreach (var item in tab.data)
                {
                    if (item.bigAlertType == 12)
                    {
                        foreach (var small in item.smallAlertTypeList)
                        {
                            if (msgType == small.smallAlertType)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        private ServerMessageConfig() { }
        internal static ServerMessageConfig Instance = new ServerMessageConfig();
    }
}
