/*
 * Lists the current user's cascade codes one page at a time. The constructor registers a listener
 * for S_GetUserCascadeInfoList replies, removes it again when the window closes, and asks for page
 * 1 with 10 rows. The paging commands and RefreshOpenNode only post a request. The reply callback
 * then replaces the list and sets PageIndex, PageSize, PageCount and the totals from the server's
 * data, so the shown page changes only once an answer arrives.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using IModelDataHandle.NetData.CloudEyes;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.Views.SettingPage.VM
{
    /// <summary>
    /// 级联编码列表的一行
    /// </summary>
    public class CascadeCodeItem
    {
        /// <summary>
        /// Copied from cascadeCode of each returned entry; RegionPath and PRegionName come from
        /// regionPath and pRegionName.
        /// </summary>
        public string CascadeCode { get; set; }
        public string RegionPath { get; set; }
        public string PRegionName { get; set; }
    }

    /// <summary>
    /// "我的级联码"窗口的视图模型：分页获取当前用户的级联编码列表。
    /// </summary>
    public class CascadeCodeVM : ViewModelBase
    {
        /// <summary>
        /// Kept so the listener can be removed when this window raises Closed.
        /// </summary>
        private readonly CascadeCodeWindow m_Window;

        private ObservableCollection<CascadeCodeItem> _cascadeCodeList = new ObservableCollection<CascadeCodeItem>();
        private Visibility _tipsVisibility = Visibility.Collapsed;
        private string _pageSizeText = "每页10条";
        private int _pageIndex = 1;
        private int _pageSize = 10;
        /// <summary>
        /// PageCount stays 0 until the first successful reply, so NextPage does nothing before then
        /// (PageIndex 1 &gt;= 0).
        /// </summary>
        private int _pageCount = 0;
        /// <summary>
        /// TotalCount stays 0 until a reply reports rows, and RefreshOpenNode does nothing while it
        /// is 0.
        /// </summary>
        private int _totalCount = 0;
        private int _useDeviceCount = 0;
        private int _deviceCount = 0;

        /// <summary>
        /// 级联编码列表
        /// </summary>
        public ObservableCollection<CascadeCodeItem> CascadeCodeList
        {
            get { return _cascadeCodeList; }
            set { _cascadeCodeList = value; OnPropertyChanged(() => CascadeCodeList); }
        }

        /// <summary>
        /// 无数据提示
        /// </summary>
        public Visibility TipsVisibility
        {
            get { return _tipsVisibility; }
            set { _tipsVisibility = value; OnPropertyChanged(() => TipsVisibility); }
        }

        public string PageSizeText
        {
            get { return _pageSizeText; }
            set { _pageSizeText = value; OnPropertyChanged(() => PageSizeText); }
        }

        public int PageIndex
        {
            get { return _pageIndex; }
            set { _pageIndex = value; OnPropertyChanged(() => PageIndex); }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged(() => PageSize); }
        }

        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; OnPropertyChanged(() => PageCount); }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; OnPropertyChanged(() => TotalCount); }
        }

        /// <summary>
        /// 已用总能力
        /// </summary>
        public int UseDeviceCount
        {
            get { return _useDeviceCount; }
            set { _useDeviceCount = value; OnPropertyChanged(() => UseDeviceCount); }
        }

        /// <summary>
        /// 总设备数
        /// </summary>
        public int DeviceCount
        {
            get { return _deviceCount; }
            set { _deviceCount = value; OnPropertyChanged(() => DeviceCount); }
        }

        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }

        public CascadeCodeVM(CascadeCodeWindow window)
        {
            m_Window = window;
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);

            EventMgr.AddListener(S_GetUserCascadeInfoList._ID, CallBackGetUserCascadeInfoList);
            // The listener lives as long as the window.
            m_Window.Closed += (s, e) => EventMgr.RemoveListener(S_GetUserCascadeInfoList._ID, CallBackGetUserCascadeInfoList);

            // The first request uses the field defaults, page 1 with 10 rows.
            GetCascadeCodeByPage(PageIndex, PageSize);
        }

        /// <summary>
        /// 每页条数改变后从第一页重新获取
        /// </summary>
        public void RefreshOpenNode(object obj)
        {
            if (TotalCount == 0)
            {
                return;
            }
            // This is the only place that sets PageIndex before the reply comes. The request uses
            // whatever PageSize holds at this moment.
            PageIndex = 1;
            GetCascadeCodeByPage(PageIndex, PageSize);
        }

        /// <summary>
        /// 分页上一页
        /// </summary>
        private void PreviousPage(object obj)
        {
            if (PageIndex <= 1)
            {
                return;
            }
            // PageIndex is not changed here, so two clicks before the reply both ask for the same
            // page.
            GetCascadeCodeByPage(PageIndex - 1, PageSize);
        }

        /// <summary>
        /// 分页下一页
        /// </summary>
        private void NextPage(object obj)
        {
            // PageCount comes from the last reply. For example, totalCount 25 with pageSize 10
            // gives 3, so at page 3 the request is skipped.
            if (PageIndex >= PageCount)
            {
                return;
            }
            GetCascadeCodeByPage(PageIndex + 1, PageSize);
        }

        /// <summary>
        /// 请求级联编码分页列表
        /// </summary>
        private void GetCascadeCodeByPage(int pageIndex, int pageSize)
        {
            // pageNo is sent as PageIndex, which starts at 1.
            var dictPara = new Dictionary<string, string>();
            dictPara.Add("pageNo", pageIndex.ToString());
            dictPara.Add("pageSize", pageSize.ToString());
            // The answer arrives in CallBackGetUserCascadeInfoList through the listener registered
            // in the constructor.
            HttpMgr.SendPost(S_GetUserCascadeInfoList._ID, S_GetUserCascadeInfoList._URL, dictPara);
        }

        /// <summary>
        /// 级联编码分页列表网络回调
        /// </summary>
        private void CallBackGetUserCascadeInfoList(object obj)
        {
            // A payload of any other type gives null and is ignored.
            var retData = obj as S_GetUserCascadeInfoList;
            if (retData == null)
            {
                return;
            }
            // On a non-zero code the server's message is shown, and the list and paging values
            // keep their old state.
            if (retData.code != 0)
            {
                NetDataCommon.ShowNetMsg(retData);
                return;
            }
            // The list and paging values are updated only inside the delegate passed to
            // AsyncExecuteAppUIInvoke, not on the callback's own path.
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("我的级联码列表", () =>
            {
                var data = retData.data;
                // A new collection is built and swapped in whole. A missing list therefore empties
                // the view and shows the no-data tip.
                var list = new ObservableCollection<CascadeCodeItem>();
                if (data != null && data.cascadeCodeList != null)
                {
                    foreach (var item in data.cascadeCodeList)
                    {
                        list.Add(new CascadeCodeItem { CascadeCode = item.cascadeCode, RegionPath = item.regionPath, PRegionName = item.pRegionName });
                    }
                }
                CascadeCodeList = list;
                TipsVisibility = list.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                // When data is null the list is cleared, but the paging values keep their previous
                // ones.
                if (data == null)
                {
                    return;
                }
                // This guard keeps PageCount and PageSize when pageSize is 0, where the division
                // gives infinity and Convert.ToInt32 would throw. For example, totalCount 25 and
                // pageSize 10 give 2.5, which rounds up to 3.
                if (data.pageSize != 0)
                {
                    PageCount = Convert.ToInt32(Math.Ceiling((double)data.totalCount / data.pageSize));
                    PageSize = data.pageSize;
                }
                // The page number is taken from the server, and this is how PreviousPage and
                // NextPage actually move.
                PageIndex = data.pageNo;
                TotalCount = data.totalCount;
                UseDeviceCount = data.useDeviceCount;
                DeviceCount = data.deviceCount;
            });
        }
    }
}
