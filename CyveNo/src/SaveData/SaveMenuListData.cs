/*
 * Caches app, menu and AI-ability lists fetched over HTTP in static dictionaries and turns base64
 * icon strings into WPF image sources. Each get method posts a request only while its dictionary
 * is empty. The response comes back through an EventMgr callback that fills the dictionary,
 * keeping the first entry for each key, and then raises a notify event carrying the whole
 * dictionary. The app and AI callbacks are registered in the private constructor, so GetInstance
 * must run before those responses arrive. No dictionary is cleared in this class, so once one is
 * filled its get method sends nothing more.
 */
using IModelDataHandle.NetData;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.ResponseModel;
using IModelDataHandle.ResponseModel.AI;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Event;
using CyveNo.ViewModels;

namespace CyveNo.SaveData
{
    public class SaveMenuListData
    {
        /// <summary>
        /// 菜单保存全局数据
        /// </summary>
        public static readonly Dictionary<string, NetDataMenuList> m_MenuListDict = new Dictionary<string, NetDataMenuList>();
        /// <summary>
        /// Keyed by AppService.id and filled by CallBackGetAppList.
        /// </summary>
        public static readonly Dictionary<string, AppService> m_AppListDict = new Dictionary<string, AppService>();
        /// <summary>
        /// 政企(行业)应用
        /// </summary>
        public static readonly Dictionary<string, AppService> m_IndustryAppListDict = new Dictionary<string, AppService>();
        /// <summary>
        /// Keyed by aitype and filled by CallBackGetAiAbilityListByPC.
        /// </summary>
        public static readonly Dictionary<string, AiAbilityDto> m_AIListDict = new Dictionary<string, AiAbilityDto>();
        private static SaveMenuListData m_Instance = null;
        /// <summary>
        /// Creates the single instance on first use; that first call also registers the app and AI
        /// response listeners.
        /// </summary>
        public static SaveMenuListData GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new SaveMenuListData();
            }
            return m_Instance;
        }
        private SaveMenuListData()
        {
            EventMgr.AddListener(S_GetAppList._ID, CallBackGetAppList);
            EventMgr.AddListener(S_GetAiAbilityListByPC._ID, CallBackGetAiAbilityListByPC);
        }
        public void getAppList()
        {
            if (m_AppListDict == null) return;
            // Requests only page 1 with 50 entries, and only while nothing is cached.
            if (m_AppListDict.Count == 0)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("pageNo", "1");
                param.Add("pageSize", "50");
                HttpMgr.SendPost(S_GetAppList._ID, S_GetAppList._URL, param);
            }
        }
        public void getMenuList()
        {
            if (m_MenuListDict == null) return;
            if (m_MenuListDict.Count == 0)
            {
                Dictionary<string, string> param = new Dictionary<string, string>();
                param.Add("menuType", "0");
                HttpMgr.SendPost(S_GetMenuList._ID, S_GetMenuList._URL, param);
            }
        }
        /// <summary>
        /// Raises NotifyInitLoadAppList with the dictionary after both success and error codes, but
        /// returns without an event when the argument is not an S_GetAppList.
        /// </summary>
        public void CallBackGetAppList(object pArg)
        {
            S_GetAppList netData = pArg as S_GetAppList;
            if (netData == null)
            {
                return;
            }
            if (netData.code == 0)
            {
                if (netData.data != null && netData.data.list != null)
                {
                    AppClientInfoEntity takeAIOfPCEntity = null;
                    // An app with a client list is kept only if some client has appInfo 1, and its
                    // list is cut down to the first such client; an app without a client list is
                    // kept only when appType is 1.
                    foreach (var item in netData.data.list)
                    {
                        if (item.clientInfoList != null)
                        {
                            foreach (var cInfo in item.clientInfoList)
                            {
                                if (cInfo.appInfo == 1)
                                {
                                    takeAIOfPCEntity = cInfo;
                                    break;
                                }
                            }
                            // The list is cleared even when no matching client was found, leaving
                            // that app with an empty list and keeping it out of the cache.
                            item.clientInfoList.Clear();
                            
                            if (takeAIOfPCEntity != null)
                            {
                                item.clientInfoList.Add(takeAIOfPCEntity);
                                // Reset so a match found for this app cannot carry over into the
                                // next app.
                                takeAIOfPCEntity = null;
                                if (!m_AppListDict.ContainsKey(item.id))
                                {
                                    m_AppListDict.Add(item.id, item);
                                }
                            }
                           
                        }
                        else if(item.appType == 1)
                        {
                            if (!m_AppListDict.ContainsKey(item.id))
                            {
                                m_AppListDict.Add(item.id, item);
                            }
                        }
                    }
                }
            }
            else
            {
                NetDataCommon.ShowNetMsg(netData);
            }
            EventMgr.TriggerEvent(EventId.NotifyInitLoadAppList, m_AppListDict);
        }

        /// <summary>
        /// Unsubscribes first, so a subscription handles one menu-list response.
        /// </summary>
        public void CallBackGetMenuList(object pArg)
        {
            EventMgr.RemoveListener(S_GetMenuList._ID, CallBackGetMenuList);
            S_GetMenuList netData = pArg as S_GetMenuList;
            if (netData == null)
            {
                return;
            }
            if (netData.code == 0)
            {
                if (netData.data != null && netData.data.Count > 0)
                {
                    foreach (var item in netData.data)
                    {
                        // Keyed by menuId; a repeated id keeps the first entry.
                        if (!m_MenuListDict.ContainsKey(item.menuId))
                        {
                            m_MenuListDict.Add(item.menuId, item);
                        }
                    }
                }
            }
            else
            {
                NetDataCommon.ShowNetMsg(netData);
            }
            EventMgr.TriggerEvent(EventId.NotifyInitLoadMenuList, m_MenuListDict);
        }

        public void getAIList()
        {
            if (m_AIListDict == null) return;
            if (m_AIListDict.Count == 0)
            {
                HttpMgr.SendPost(S_GetAiAbilityListByPC._ID, S_GetAiAbilityListByPC._URL, "");
            }
        }
        /// <summary>
        /// Unlike the app callback, it returns without raising any event on a null, mismatched or
        /// failed response.
        /// </summary>
        private void CallBackGetAiAbilityListByPC(object pArg)
        {
            if(pArg == null)
            {
                LogHelper.WriteLog("获取AI中心列表失败", DrareTra.Helpers.LogType.Error);
                return;
            }
            S_GetAiAbilityListByPC netData = pArg as S_GetAiAbilityListByPC;
            if (netData == null)
            {
                LogHelper.WriteLog("获取AI中心列表失败", DrareTra.Helpers.LogType.Error);
                return;
            }
            if (netData.code == 0)
            {
                if (netData.data != null && netData.data.Count > 0)
                {
                    foreach (var item in netData.data)
                    {
                        if (!m_AIListDict.ContainsKey(item.aitype))
                        {
                            m_AIListDict.Add(item.aitype, item);
                        }
                    }
                    // Logs how many entries arrived, which is more than were added when aitype
                    // values repeat or were already cached.
                    LogHelper.WriteLog($"共添加AI模块{netData.data.Count}个");
                }
            }
            else if (netData.code!=0)
            {
                NetDataCommon.ShowNetMsg(netData);
                LogHelper.WriteLog("s_GetAiAbilityListByPC接口请求异常！" + JsonHelper.JsonSerializerByObj(netData, false), LogType.Warn);
                return;
            }
            // Listeners receive the AI dictionary under the NotifyInitLoadMenuList event id.
            EventMgr.TriggerEvent(EventId.NotifyInitLoadMenuList, m_AIListDict);
        }

        /// <summary>
        /// Returns null for empty input and a bundled fallback icon when decoding or conversion
        /// throws, so bad non-empty input still yields a placeholder image.
        /// </summary>
        public static ImageSource ConvertToImageSource(string base64String)
        {
            try
            {
                if (string.IsNullOrEmpty(base64String))
                {
                    return null;
                }
                // After the known data-URI prefixes are removed, the text after the first comma is
                // decoded; IndexOf returns -1 with no comma, so the whole string is used. For
                // "data:image/gif;base64,AAAA" no prefix matches, yet the comma step still decodes
                // only "AAAA".
                string converpath = base64String.Replace("data:image/png;base64,", "").Replace("data:image/jgp;base64,", "").Replace("data:image/jpg;base64,", "").Replace("data:image/jpeg;base64,", "");

                //将base64字符串转换为字节数组
                byte[] imageBytes = Convert.FromBase64String(converpath.Substring(converpath.IndexOf(",") + 1));

                //创建MemoryStream对象，并将字节数组作为输入流
                MemoryStream msImage = new MemoryStream(imageBytes);

                ImageSourceConverter converter = new ImageSourceConverter();
                return (ImageSource)converter.ConvertFrom(msImage);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"图标Base64转换异常：{ex.ToString()}", LogType.Error);
                return new BitmapImage(
                   new Uri("pack://application:,,,/Images/StarryGreyStyle/CommonView/icon_main_title.png", UriKind.RelativeOrAbsolute));
            }
        }
        /// <summary>
        /// Decodes the same way as ConvertToImageSource but returns null on failure instead of the
        /// fallback icon.
        /// </summary>
        public static ImageSource ConvertToAIImageSource(string base64String)
        {
            try
            {
                if (string.IsNullOrEmpty(base64String))
                {
                    return null;
                }
                string converpath = base64String.Replace("data:image/png;base64,", "").Replace("data:image/jgp;base64,", "").Replace("data:image/jpg;base64,", "").Replace("data:image/jpeg;base64,", "");

                //将base64字符串转换为字节数组
                byte[] imageBytes = Convert.FromBase64String(converpath.Substring(converpath.IndexOf(",") + 1));

                //创建MemoryStream对象，并将字节数组作为输入流
                MemoryStream msImage = new MemoryStream(imageBytes);

                ImageSourceConverter converter = new ImageSourceConverter();
                return (ImageSource)converter.ConvertFrom(msImage);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"图标Base64转换异常：{ex.ToString()}", LogType.Error);
                return null;
            }
        }

        /// <summary>
        /// Posts on every call, with none of the empty-cache check the other get methods use.
        /// </summary>
        public void getVcpCameraUrl()
        {
            HttpMgr.SendPost(S_GetVcpCameraUrl._ID, S_GetVcpCameraUrl._URL, "");
        }
    }
}
