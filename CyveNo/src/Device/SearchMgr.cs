/*
 * Fills a WPF camera tree with one page of search results and keeps a short search history for
 * each tree type in the SearchHistory table of App.db. BindData takes up to four result sources: a
 * region page, a device page, an industry-tree device list and one single device. On the UI
 * dispatcher it builds one root node and puts that page's region and device nodes under it. Device
 * nodes are also registered with CusDeviceMgr, and after device pages arrive the whole registered
 * set is sent to the electronic map. The history helpers build SQL text with single quotes doubled
 * by EscapeSql, and they log database errors instead of throwing them, so CreateTable has to run
 * before them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using HandyControl.Data;
using IModelDataHandle.NetData.CloudEyes;
using NAudio.CoreAudioApi;
using Newtonsoft.Json;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Function;
using CyveNo.Models;
using CyveNo.ViewModels;

namespace CyveNo.Device
{
    /// <summary>
    /// Every member is static, so the class holds no state of its own; it works only on its
    /// arguments, App.db and the shared managers it calls.
    /// </summary>
    public class SearchMgr
    {
        /// <summary>
        /// 绑定数据源
        /// </summary>
        public static void BindData(List<NetDataQueryRegionList> netDataQueryRegionLists, List<NetDataQueryDeviceList> netDataQueryDeviceLists, List<QueryIndustryTreeDeviceByDeviceCodeDevice> deviceList, SingleDevice device,
           System.Collections.ObjectModel.ObservableCollection<CameraItemVM> tree, System.Windows.Visibility searchMoreVisiable,
           object sort, string display, string treetype
           ,string m_highLightContent,int m_pageSize)
        {
            //首次加载tree
            if (sort == null || string.IsNullOrWhiteSpace(sort.ToString()))
            {
                // An empty or missing sort marker means a new search rather than a follow-up page,
                // so the old tree is cleared first. Later pages append to the existing root.
                // Dispatcher.Invoke is synchronous, so the clear has finished before the
                // tree.Count checks below read the collection.
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    tree.Clear();
                    searchMoreVisiable = System.Windows.Visibility.Visible;
                }));
            }
            // Region results. A null or empty list skips this whole block, including the
            // short-page check.
            if (netDataQueryRegionLists != null && netDataQueryRegionLists.Count > 0)
            {
                // The root is created by whichever result block runs first. Every node below is
                // added to tree[0].Children, so tree[0] must exist before any of those Add calls.
                if (tree.Count == 0)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CameraItemVM root = new CameraItemVM
                        {
                            DisplayName = display
                        };
                        tree.Add(root);
                    }));
                }
                // Each region gets its own synchronous dispatcher call, so a page of N regions
                // makes N round trips to the UI thread.
                foreach (var item in netDataQueryRegionLists)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        sort = item.sortArr;
                        // TreeDataManager turns the region record into a node and passes it the
                        // highlight text and the tree type.
                        CameraItemVM cItem = TreeDataManager.Instance().CreatSearchRegionNode(item, m_highLightContent, treetype);
                        // A node whose id is already under the root is dropped, so a region that
                        // arrives twice, for example from a page that is requested again, leaves
                        // only one node. Device nodes further down have no such check.
                        if (tree[0].Children.Where(q => q.id == cItem.id).ToList().Count == 0)//防止重复添加
                        {
                            tree[0].Children.Add(cItem);
                        }
                    }));
                }
                // A page shorter than m_pageSize is taken as the last page. With m_pageSize 20, a
                // page of 20 regions leaves paging open, while a page of 7 ends it.
                if (netDataQueryRegionLists.Count < m_pageSize) //加载完毕
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        searchMoreVisiable = System.Windows.Visibility.Collapsed;
                    }));
                }
            }
            // Device results from the search. Each becomes a DeviceItem with node type 3 at tree
            // level 1, so it sits directly under the single root.
            if (netDataQueryDeviceLists != null && netDataQueryDeviceLists.Count > 0)
            {
                if (tree.Count == 0)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CameraItemVM root = new CameraItemVM
                        {
                            DisplayName = display
                        };
                        tree.Add(root);
                    }));
                }
                foreach (var item in netDataQueryDeviceLists)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // deviceType arrives as text. A blank value becomes 0; otherwise
                        // Convert.ToInt32 parses it, and text that is not numeric throws inside
                        // this dispatcher call. Online and cloud status go through
                        // Convert.ToBoolean, and the device name is also used as TopIdPathName.
                        DeviceItem deviceItem = new DeviceItem()
                        {
                            deviceCode = item.deviceCode
                                                                        ,
                            deviceName = item.deviceName
                                                                        ,
                            treeNodeType = 3
                                                                        ,
                            treeNodeLevel = 1
                                                                        ,
                            deviceType = string.IsNullOrWhiteSpace(item.deviceType) ? 0 : Convert.ToInt32(item.deviceType)
                                                                        ,
                            onlineStatus = Convert.ToBoolean(item.onlineStatus)
                                                                        ,
                            cloudStatus = Convert.ToBoolean(item.cloudStatus)
                                                                        ,
                            picCloudStatus = item.picCloudStatus
                                                                        ,
                            deviceSource = item.deviceSource
                                                                        ,
                            fwVersion = item.fwVersion
                                                                        ,
                            sortArr = item.sortArr
                                                                        ,
                            sourceTypeFlag = item.sourceTypeFlag
                                                                        ,
                            treeType = treetype
                                                                        ,
                            longitude = item.longitude
                                                                        ,
                            latitude = item.latitude
                                                                        ,
                            TopIdPathName = item.deviceName
                        };

                        sort = item.sortArr;
                        // The item is registered with CusDeviceMgr under the tree type before its
                        // node is built. The map notification further down reads back everything
                        // registered there, not just this page.
                        CusDeviceMgr.AddCusDeviceItem(deviceItem, treetype);
                        // Sh_CascadeListVM reports whether this device is already playing, and the
                        // node is created in that state.
                        bool isPlaying = Sh_CascadeListVM.GetInstance().SetIsPlaying(deviceItem);
                        CameraItemVM deviceNode = TreeDataManager.Instance().CreatDeviceNode(deviceItem, isPlaying, true);
                        deviceNode.HighLightContent = m_highLightContent;
                        // These two settings mark the node as a search hit and give it the search
                        // text to highlight.
                        deviceNode.isSearchInfo = true;
                        // Unlike region nodes, device nodes are appended without a duplicate
                        // check.
                        tree[0].Children.Add(deviceNode);
                    }));
                }
            }
            //新增一台设备号到树中
            if (deviceList != null && deviceList.Count > 0)
            {
                if (tree.Count == 0)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CameraItemVM root = new CameraItemVM
                        {
                            DisplayName = display
                        };
                        tree.Add(root);
                    }));
                }
                // Industry-tree results use the same field-for-field mapping and registration as
                // the device page above.
                foreach (var item in deviceList)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        DeviceItem deviceItem = new DeviceItem()
                        {
                            deviceCode = item.deviceCode
                                                                            ,
                            deviceName = item.deviceName
                                                                            ,
                            treeNodeType = 3
                                                                            ,
                            treeNodeLevel = 1
                                                                            ,
                            deviceType = string.IsNullOrWhiteSpace(item.deviceType) ? 0 : Convert.ToInt32(item.deviceType)
                                                                            ,
                            onlineStatus = Convert.ToBoolean(item.onlineStatus)
                                                                            ,
                            cloudStatus = Convert.ToBoolean(item.cloudStatus)
                                                                            ,
                            picCloudStatus = item.picCloudStatus
                                                                            ,
                            deviceSource = item.deviceSource
                                                                            ,
                            fwVersion = item.fwVersion
                                                                            ,
                            sortArr = item.sortArr
                                                                            ,
                            sourceTypeFlag = item.sourceTypeFlag
                                                                            ,
                            treeType = treetype
                                                                            ,
                            longitude = item.longitude
                                                                            ,
                            latitude = item.latitude
                                                                            ,
                            TopIdPathName = item.deviceName
                        };
                        sort = item.sortArr;
                        CusDeviceMgr.AddCusDeviceItem(deviceItem, treetype);
                        bool isPlaying = Sh_CascadeListVM.GetInstance().SetIsPlaying(deviceItem);
                        CameraItemVM deviceNode = TreeDataManager.Instance().CreatDeviceNode(deviceItem, isPlaying, true);
                        deviceNode.HighLightContent = m_highLightContent;
                        deviceNode.isSearchInfo = true;
                        tree[0].Children.Add(deviceNode);
                    }));
                }
            }
            // Single-device lookup. Its mapping also copies bandStatus and factoryId, but it
            // leaves out sortArr. This block does not trigger the map notification or the
            // short-page check below.
            if (device != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (tree.Count == 0)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            CameraItemVM root = new CameraItemVM
                            {
                                DisplayName = display
                            };
                            tree.Add(root);
                        }));
                    }
                    DeviceItem deviceItem = new DeviceItem()
                    {
                        deviceCode = device.deviceCode
                                                                        ,
                        deviceName = device.deviceName
                                                                        ,
                        treeNodeType = 3
                                                                        ,
                        treeNodeLevel = 1
                                                                        ,
                        deviceType = string.IsNullOrWhiteSpace(device.deviceType) ? 0 : Convert.ToInt32(device.deviceType)
                                                                        ,
                        onlineStatus = Convert.ToBoolean(device.onlineStatus)
                                                                        ,
                        cloudStatus = Convert.ToBoolean(device.cloudStatus)
                                                                        ,
                        picCloudStatus = device.picCloudStatus
                                                                        ,
                        deviceSource = device.deviceSource,
                        bandStatus = device.bandStatus,
                        factoryId = device.factoryId
                                                                        ,
                        fwVersion = device.fwVersion
                                                                        ,
                        sourceTypeFlag = device.sourceTypeFlag
                                                                        ,
                        treeType = treetype
                                                                        ,
                        longitude = device.longitude
                                                                        ,
                        latitude = device.latitude
                                                                        ,
                        TopIdPathName = device.deviceName
                    };

                    CusDeviceMgr.AddCusDeviceItem(deviceItem, treetype);
                    bool isPlaying = Sh_CascadeListVM.GetInstance().SetIsPlaying(deviceItem);
                    CameraItemVM deviceNode = TreeDataManager.Instance().CreatDeviceNode(deviceItem, isPlaying, true);
                    deviceNode.HighLightContent = m_highLightContent;
                    deviceNode.isSearchInfo = true;
                    tree[0].Children.Add(deviceNode);
                }));
            }
            // The map notification is handed to AsyncExecuteHelper as a named task. The task sends
            // the whole CusDeviceMgr dictionary and sends nothing when that dictionary is null or
            // empty.
            if (netDataQueryDeviceLists != null && netDataQueryDeviceLists.Count > 0)
            {
                AsyncExecuteHelper.CreateTask("通知电子地图，搜索监控目录-设备列表数据发生改变", () =>
                {
                    Dictionary<string, DeviceItem> m_cusDeviceDic = CusDeviceMgr.GetAllCusDeviceItem();
                    if (m_cusDeviceDic != null && m_cusDeviceDic.Count > 0)
                    {
                        //通知电子地图，监控目录-设备列表数据发生改变，更换电子地图设备图标
                        EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, m_cusDeviceDic);
                    }
                });
                // Same short-page rule as for regions, applied to the device page.
                if (netDataQueryDeviceLists != null && netDataQueryDeviceLists.Count < m_pageSize) //加载完毕
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        searchMoreVisiable = System.Windows.Visibility.Collapsed;
                    }));
                }
            }
            // Industry-tree device results trigger the same map notification and short-page check
            // as the device page.
            if (deviceList != null && deviceList.Count > 0)
            {
                AsyncExecuteHelper.CreateTask("通知电子地图，搜索监控目录-设备列表数据发生改变", () =>
                {
                    Dictionary<string, DeviceItem> m_cusDeviceDic = CusDeviceMgr.GetAllCusDeviceItem();
                    if (m_cusDeviceDic != null && m_cusDeviceDic.Count > 0)
                    {
                        //通知电子地图，监控目录-设备列表数据发生改变，更换电子地图设备图标
                        EventMgr.TriggerEvent(EventId.NotifyElectronicMapPageDeviceDataChanged, m_cusDeviceDic);
                    }
                });
                if (deviceList != null && deviceList.Count < m_pageSize) //加载完毕
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        searchMoreVisiable = System.Windows.Visibility.Collapsed;
                    }));
                }
            }
        }

        /// <summary>
        /// 创建搜索表
        /// </summary>
        public static void CreateTable()
        {
            try
            {
                // Each row is one history entry. The autoincrement Id records insertion order, and
                // DeleteOver10Data relies on it to find the newest rows. Because of IF NOT EXISTS,
                // calling this again on an existing table changes nothing.
                string sqlStr = "CREATE TABLE IF NOT EXISTS  SearchHistory " +
                               "(Id integer PRIMARY KEY AUTOINCREMENT" + " " +
                               ",SearchContent varchar(200)" +
                               ",SearchType  varchar(200)" +
                              ",TreeType  varchar(200))";
                App.db.ExecuteNonQuery(sqlStr);
            }
            catch (Exception e)
            {
                // A failure here is only logged, at INFO level, so the caller cannot tell whether
                // the table exists.
                LogHelper.WriteLog("创建搜索记录表格数据库错误：" + e.Message, LogType.INFO);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps a value such as it's inside its SQL literal as
            // 'it''s'. Null passes through as null, and string concatenation then turns it into an
            // empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 删除10条以上的记录
        /// </summary>
        public static void DeleteOver10Data(string TreeType)
        {
            try
            {
                // The subquery picks the ten highest ids for this tree type, and every other row
                // of that tree type is deleted; rows of other tree types are left alone. With ids
                // 1 to 13 for one tree type, ids 4 to 13 stay and 1, 2 and 3 are removed. With ten
                // rows or fewer, nothing is deleted.
                App.db.ExecuteNonQuery("delete from SearchHistory where id not in (select id from SearchHistory where TreeType='" + EscapeSql(TreeType) + "' order by id desc limit 10)  and TreeType='" + EscapeSql(TreeType) + "'");
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("删除搜索记录超过十条以上的数据，操作错误：" + e.Message, LogType.DEBUG);
            }
        }

        public static void ClearHistoryData(string TreeType)
        {
            try
            {
                // Removes every history row of this tree type, and only of this tree type.
                App.db.ExecuteNonQuery("DELETE FROM  SearchHistory where   TreeType='" + EscapeSql(TreeType) + "'");
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("清空搜索记录表格数据错误：" + e.Message, LogType.DEBUG);
            }
        }

        public static DataTable SelectHistoryData(string TreeType)
        {
            try
            {
                // The query has no ORDER BY, so row order is whatever the database returns. A null
                // return means the query failed and the error was logged.
                string sqlStr = "select * from SearchHistory where TreeType = '" + EscapeSql(TreeType) + "' ";
                return App.db.GetDataTable(sqlStr);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("搜索记录表格数据错误：" + e.Message, LogType.DEBUG);
                return null;
            }
        }

        /// <summary>
        /// 存储搜索记录数据
        /// </summary>
        public static void InsertData(SearchTreeModel searchTreeModel)
        {
            // count stays 0 if the duplicate lookup throws, so a failed lookup still lets the
            // insert run.
            int count = 0;
            try
            {
                // A duplicate must match all three of content, tree type and search type. The same
                // text under another search type is stored as a separate entry.
                string sqlStr = "select * from SearchHistory where SearchContent = '" + EscapeSql(searchTreeModel.searchContent) + "' and TreeType='" +
                                EscapeSql(searchTreeModel.TreeType) + "' and SearchType='" + EscapeSql(searchTreeModel.searchType) + "'";
                count = App.db.GetDataTable(sqlStr).AsEnumerable().Count();
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("搜索同名记录表格数据错误：" + e.Message, LogType.DEBUG);
            }
            // An identical entry already present stops the method here and keeps its old Id.
            // Repeating a search therefore does not make it the newest row, and DeleteOver10Data
            // can still remove it.
            if (count != 0)
            {
                return;
            }
            try
            {
                // Id is left out of the column map, so the autoincrement column takes the next
                // value.
                var row = new Dictionary<string, string>();
                row.Add("SearchContent", searchTreeModel.searchContent);
                row.Add("SearchType", searchTreeModel.searchType);
                row.Add("TreeType", searchTreeModel.TreeType);
                App.db.Insert("SearchHistory", row);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("添加搜索记录数据，操作错误：" + e.Message, LogType.DEBUG);
            }
        }
    }
}
