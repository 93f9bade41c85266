/*
 * Keeps a bindable list of past searches for one fixed history category and toggles the panel that
 * shows it. Construction runs Init, which subscribes to three events, starts an empty list with
 * the panel collapsed, and asks SearchMgr to trim stored history. An edit-search-content event
 * shows the panel and merges stored rows into SearchModel. A search event collapses the panel, and
 * the window-closing event unsubscribes all three handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using DrareTra.Event;
using CyveNo.Event;
using DrareTra.Helpers;
using CyveNo.Device;
using CyveNo.Models;
using CyveNo.Views.CascadeTreeView.Vms;

namespace CyveNo.Views.SearchTreeView.Vms
{
    public class Sh_HistoryCascadeListVM : ListVMAbstract
    {

        private ObservableCollection<SearchTreeModel> _searchModel;

        /// <summary>
        /// 搜索历史提示框是否显示
        /// </summary>
        private Visibility _searchTipPanelVisiable = Visibility.Collapsed;
        public Visibility SearchTipPanelVisiable
        {
            get { return _searchTipPanelVisiable; }
            set
            {
                _searchTipPanelVisiable = value;
                OnPropertyChanged(() => SearchTipPanelVisiable);
            }
        }

        public ObservableCollection<SearchTreeModel> SearchModel
        {
            get { return _searchModel; }
            set
            {
                _searchModel = value;
                OnPropertyChanged(() => SearchModel);
            }
        }


        public Sh_HistoryCascadeListVM()
        {
            Init();
        }

        public override void Init()
        {
            this.AddListener();
            // Init assigns a new empty collection, so any entries bound before are dropped.
            SearchModel = new ObservableCollection<SearchTreeModel>();
            SearchTipPanelVisiable = Visibility.Collapsed;
            SearchMgr.DeleteOver10Data("自定义监控目录");  //删除超过10条的历史数据
        }

        private void AddListener()
        {
            // RemoveListener must unregister each of these with the same event id and method, so
            // the two lists have to stay in step.
            EventMgr.AddListener(EventId.NotifyMyCascadeListToEditSearchContent, CallBackMyCascadeListToEditSearchContent);
            EventMgr.AddListener(EventId.NotifyMyCascadeListToSearch, HandleMyCascadeListToSearch);
            EventMgr.AddListener(EventId.WindowCloing, WindowCloing);
        }

        private void CallBackMyCascadeListToEditSearchContent(object pArgs)
        {
            SearchTipPanelVisiable = Visibility.Visible;
            updateHistoryData();
        }

        /// <summary>
        /// Merges stored rows into the current list instead of rebuilding it. A row whose column 1
        /// and column 2 match an existing entry's content and type is only counted; any other row
        /// becomes a new entry, with column 3 as its TreeType.
        /// </summary>
        public void updateHistoryData()
        {
            try
            {
                DataTable dataTable = SearchMgr.SelectHistoryData("自定义监控目录");

                int dataCount = 0;
                foreach (var dataRow in dataTable.AsEnumerable())
                {
                    bool alreadyListed = false;
                    for (int i = 0; i < SearchModel.Count(); i++)
                    {
                        if (SearchModel[i].searchContent == dataRow[1].ToString() && SearchModel[i].searchType == dataRow[2].ToString())
                        {
                            alreadyListed = true;
                            break;
                        }
                    }

                    if (alreadyListed)
                    {
                        dataCount += 1;
                        continue;
                    }

                    SearchTreeModel searchTreeModel = new SearchTreeModel();
                    searchTreeModel.searchContent = dataRow[1].ToString();
                    searchTreeModel.searchType = dataRow[2].ToString();
                    searchTreeModel.TreeType = dataRow[3].ToString();
                    // Inserting at index 0 places later table rows above earlier ones.
                    SearchModel.Insert(0, searchTreeModel);
                }
                // Trimming happens only when exactly nine rows were already listed. For example,
                // the list holds 10 entries and the table returns 10 rows, 9 of which match. The
                // one new row makes 11 entries, and the loop removes index 10, leaving 10.
                if (dataCount == 9)
                {
                    for (int x = SearchModel.Count() - 1; x >= 10; x--)
                    {
                        SearchModel.RemoveAt(x);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway through leaves the rows added so far in SearchModel; the error
                // is only logged.
                LogHelper.WriteLog("数据库错误：" + ex.Message);
            }
        }
        public void clearHistoryData()
        {
            try
            {
                DataTable dataTable = SearchMgr.SelectHistoryData("自定义监控目录");
                // Clears the list and refills it from every stored row, in reverse table order,
                // without checking for duplicates.
                SearchModel.Clear();
                foreach (var dataRow in dataTable.AsEnumerable())
                {
                    SearchTreeModel searchTreeModel = new SearchTreeModel();
                    searchTreeModel.searchContent = dataRow[1].ToString();
                    searchTreeModel.searchType = dataRow[2].ToString();
                    searchTreeModel.TreeType = dataRow[3].ToString();
                    SearchModel.Insert(0, searchTreeModel);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("数据库错误：" + ex.Message);
            }
        }
        private void WindowCloing(object pArgs)
        {
            // UnloadExcute ignores this argument and only unsubscribes the handlers.
            UnloadExcute(true);
        }
        private void UnloadExcute(object obj)
        {
            RemoveListener();

        }

        private void HandleMyCascadeListToSearch(object obj)
        {
            // Only the panel is hidden; the list keeps its entries.
            this.SearchTipPanelVisiable = Visibility.Collapsed;
        }

        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.NotifyMyCascadeListToEditSearchContent, CallBackMyCascadeListToEditSearchContent);
            EventMgr.RemoveListener(EventId.NotifyMyCascadeListToSearch, HandleMyCascadeListToSearch);
            EventMgr.RemoveListener(EventId.WindowCloing, WindowCloing);

        }


    }
}
