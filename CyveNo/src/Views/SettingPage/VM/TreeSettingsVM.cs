/*
 * A singleton view model that loads and saves how the region tree is displayed. It translates
 * between the server's displayMethod and industryMethod fields and the local TreeShowType flags.
 * Each call first registers a listener on EventMgr for the response ID and then posts the request
 * through HttpMgr, so the listener is in place before the reply can arrive. A response counts as
 * successful only if it is non-null with code 0. TreeShowType changes only on success, and the
 * callback then reports the outcome.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.AlroRen;
using System;
using System.Collections.Generic;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage.VM
{
    class TreeSettingsVM : ViewModelBase
    {
        public static TreeSettingsVM Instance
        {
            get
            {
                return LazyInstance.Value;
            }
        }

        private static readonly Lazy<TreeSettingsVM> LazyInstance = new Lazy<TreeSettingsVM>(() =>
        {
            return new TreeSettingsVM();
        });

        /// <summary>
        /// Set to 1 for displayMethod 0 and to 2 for displayMethod 1, with bit 4 added when
        /// industryMethod is 1 (so 2 becomes 6). Any other displayMethod gives 0.
        /// </summary>
        internal int TreeShowType;

        internal void GetConfig(Action<bool> callback)
        {
            EventMgr.AddListener(S_GetRegionConfiguration._ID, (obj) =>
            {
                // Clears the listeners for this response ID before handling the reply, so later
                // replies on the same ID don't rerun this handler.
                EventMgr.ClearListener(S_GetRegionConfiguration._ID);

                S_GetRegionConfiguration result = obj as S_GetRegionConfiguration;
                if (result != null && result.code == 0)
                {
                    if (result.data.displayMethod == 0)
                    {
                        this.TreeShowType = 1;
                    }
                    else if (1 == result.data.displayMethod)
                    {
                        this.TreeShowType = 2;
                        if (1 == result.data.industryMethod)
                        {
                            this.TreeShowType |= 4;
                        }
                    }
                    else
                    {
                        this.TreeShowType = 0;
                    }
                }

                callback(result != null && result.code == 0);
            });
            
            HttpMgr.SendPost(S_GetRegionConfiguration._ID, S_GetRegionConfiguration._URL, "");
        }

        internal void SaveConfig(int showType, Action<bool> callback)
        {
            EventMgr.AddListener(S_UpdateRegionConfiguration._ID, (obj) =>
            {
                EventMgr.ClearListener(S_UpdateRegionConfiguration._ID);

                S_UpdateRegionConfiguration result = obj as S_UpdateRegionConfiguration;
                if (result != null && result.code == 0)
                {
                    this.TreeShowType = showType;
                }

                callback(result != null && result.code == 0);
            });

            Dictionary<string, string> sendData = new Dictionary<string, string>();
            
            // This reverses the mapping in GetConfig: showType 0 sends "2", 1 sends "0", and any
            // other value sends "1". For example, 6 sends displayMethod "1" with industryMethod
            // "1".
            if (showType == 0)
            {
                sendData.Add("displayMethod", "2");
            }
            else if (showType == 1)
            {
                sendData.Add("displayMethod", "0");
            }
            else
            {
                sendData.Add("displayMethod", "1");
            }

            // The industry bit is checked separately from the display choice, and "2" marks it as
            // off. For example, showType 1 sends industryMethod "2".
            sendData.Add("industryMethod", ((showType & 4) == 4)? "1" : "2");

            HttpMgr.SendPost(S_UpdateRegionConfiguration._ID, S_UpdateRegionConfiguration._URL, sendData);
        }
    }
}
