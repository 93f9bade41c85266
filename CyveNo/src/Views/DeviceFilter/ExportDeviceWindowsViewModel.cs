/*
 * Lists exported device-filter report files page by page and lets the user save one as an .xlsx
 * file. LoadCommand registers two EventMgr listeners, resets the page size to 20 and sends the
 * first list request, and UnloadedCommand removes the same listeners. The paging commands change
 * PageIndex or PageSize and call RequestExportDevices. The list response reaches
 * OnSelectFileReportListCallBack, which rebuilds OuputItemList and sets TotalPage and PageIndex.
 * DownloadCommand stores the chosen path on the item and posts a request that carries the item,
 * and OnDeviceFilterFileDownloadCallBack writes the file from the address returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using IModelDataHandle.NetData.CloudEyes;
using Lierda.WPFHelper;
using Microsoft.Expression.Interactivity.Core;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;
using Window = System.Windows.Window;

namespace CyveNo.Views.DeviceFilter
{
    public class ExportDeviceWindowsViewModel : ViewModelBase
    {

        public bool m_IsPageLarger = false;
        private int _pageIndex = 1;
        private int _pageSize = 20;
        private String _pageSizeText = "每页20条";
        private int _totalPage = 0;
        /// <summary>
        /// Rows bound to the list, cleared and refilled on every successful list response, so only
        /// the current page is held.
        /// </summary>
        private ObservableCollection<ExportDataItem> _OuputItemList = new ObservableCollection<ExportDataItem>();

        public int TotalPage
        {
            get
            {
                return _totalPage;
            }
            set
            {
                this._totalPage = value;
                OnPropertyChanged(() => this.TotalPage);
            }
        }

        /// <summary>
        /// 1-based page number sent as pageNo. The paging commands change it before a request, and
        /// the response overwrites it with the server's pageNo.
        /// </summary>
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                this._pageIndex = value;
                OnPropertyChanged(() => this.PageIndex);
            }
        }

        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                this._pageSize = value;
                OnPropertyChanged(() => this.PageSize);
            }
        }


        public String PageSizeText
        {
            get
            {
                return _pageSizeText;
            }
            set
            {
                this._pageSizeText = value;
                OnPropertyChanged(() => this.PageSizeText);
            }
        }

        public ObservableCollection<ExportDataItem> OuputItemList
        {
            get
            {
                return _OuputItemList;
            }
            set
            {
                this._OuputItemList = value;
                OnPropertyChanged(() => this.OuputItemList);
            }
        }

        public void Init(List<ExportDataItem> exportDataItems)
        {

        }

        public ExportDeviceWindows exportDeviceWindows;//当前的窗口对象
        //必须强制使用构造函数，否则对象对应不到当前的窗口对象
        public ExportDeviceWindowsViewModel(object win)
        {
            // "as" yields null for any other type, and the Select and Load commands then
            // dereference the window's pagination control, so callers must pass the
            // ExportDeviceWindows instance.
            exportDeviceWindows = win as ExportDeviceWindows;
        }

        private ObservableCollection<ExportDataItem> _exportDataItems;
        public ObservableCollection<ExportDataItem> ExportDataItems
        {
            get { return _exportDataItems; }
            set { _exportDataItems = value; OnPropertyChanged(() => this.ExportDataItems); }
        }

        public ICommand DownloadCommand
        {
            get
            {
                // The command parameter must be the clicked row's ExportDataItem. Its FileName
                // seeds the dialog, and cancelling the dialog sends no request.
                return new ActionCommand(p =>
                {
                    ExportDataItem data = p as ExportDataItem;
                    System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                    saveFileDialog.Title = "请选择文件";
                    saveFileDialog.Filter = "(*.xlsx)|*.xlsx";
                    saveFileDialog.FileName = data.FileName;
                    saveFileDialog.FilterIndex = 1;
                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        data.StorePath = saveFileDialog.FileName;
                        RequestDownload(data);
                    }
                });
            }
        }

        private void RequestDownload(ExportDataItem data)
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            keyValuePairs.Add("id", data.Id);
            // The item is passed as the last argument so it comes back with the response, where
            // the callback reads StorePath from it to know where to save.
            HttpMgr.SendPost(S_DeviceFilterFileDownload._ID, S_DeviceFilterFileDownload._URL, keyValuePairs,data);
        }

        public ICommand PreviousPageCmd
        {
            get
            {
                return new ActionCommand(p =>
                {

                    // Keeps PageIndex from going below 1. The index is changed before the request
                    // so that pageNo names the new page.
                    if (1 == PageIndex)
                    {
                        return;
                    }
                    PageIndex--;
                    RequestExportDevices();
                });
            }
        }

        public ICommand NextPageCmd
        {
            get
            {
                return new ActionCommand(p =>
                {
                    // Stops at the last page reported by TotalPage; with TotalPage 3 and PageIndex
                    // 3, nothing is sent.
                    if (TotalPage == PageIndex)
                    {
                        return;
                    }
                    PageIndex++;
                    RequestExportDevices();
                });
            }
        }

        public ICommand SelectPageSizeCmd
        {
            get
            {
                return new ActionCommand(p =>
                {
                    // Takes the size chosen on the window's pagination control, then returns to
                    // page 1, since the old page number may not exist under the new size.
                    // TotalPage stays 1 until the response recomputes it.
                    this.PageSize = exportDeviceWindows.pagination.PageSize;
                    this.PageSizeText = exportDeviceWindows.pagination.PageSizeText;
                    TotalPage = 1;
                    PageIndex = 1;
                    RequestExportDevices();
                });
            }
        }

        public ICommand LoadCommand
        {
            get
            {
                return new ActionCommand(p =>
                {
                    /// 文件下载回调
                    EventMgr.AddListener(S_DeviceFilterFileDownload._ID, OnDeviceFilterFileDownloadCallBack);
                    // Both listeners are registered before the first request so its response has a
                    // handler. They stay registered until UnloadedCommand removes them, so Load
                    // and Unloaded should run in pairs.
                    EventMgr.AddListener(S_SelectFileReportList._ID, OnSelectFileReportListCallBack);
                    // The view model and the pagination control are both set to 20 rows so that
                    // they match the pageSize of the first request.
                    this.PageSizeText = "每页20条";
                    this.PageSize = 20;
                    exportDeviceWindows.pagination.PageSizeText = "每页20条";
                    exportDeviceWindows.pagination.btn100PageVisible = true;
                    exportDeviceWindows.pagination.TotalPageEnble = true;
                    exportDeviceWindows.pagination.TotalPage = 0;
                    RequestExportDevices();
                });
            }
        }

        private void OnDeviceFilterFileDownloadCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            // The expected shape is a two-element array: the download response first, then the
            // ExportDataItem sent by RequestDownload. Any other shape is ignored.
            object[] datas = pArg as object[];

            if (datas == null)
            {
                return;
            }

            if (datas.Count() != 2)
            {
                return;
            }
            S_DeviceFilterFileDownload filterFile = datas[0] as S_DeviceFilterFileDownload;
            ExportDataItem dataItem = datas[1] as ExportDataItem;

            if (null == filterFile)
            {
                return;
            }
            // A non-zero code is treated as failure: ShowNetMsg reports it and no download starts.
            if (filterFile.code != 0)
            {
                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(filterFile);
                return;
            }

            WebClient client = new WebClient();
            // SecurityProtocol is process-wide, so this restricts every later
            // ServicePointManager-based connection in the application to TLS 1.2, not only this
            // download.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // data holds the file address from the server. DownloadFileAsync returns at once and
            // writes to StorePath in the background.
            client.DownloadFileAsync(new Uri(filterFile.data), dataItem.StorePath);
        }

        private void OnSelectFileReportListCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            S_SelectFileReportList filterFile = pArg as S_SelectFileReportList;
            if (null == filterFile)
            {
                return;
            }
            if (filterFile.code != 0)
            {
                CyveNo.ViewModels.NetDataCommon.ShowNetMsg(filterFile);
                return;
            }

            // The rebuild is handed to AsyncExecuteUIHelper at Background dispatcher priority, so
            // the bound collection and paging properties change through the dispatcher and not
            // directly in the callback.
            AsyncExecuteUIHelper.AsyncExecuteAppUIBeginInvoke("异步加载标签数据", () =>
            {
                OuputItemList.Clear();
                this.exportDeviceWindows.pagination.PageSize = 20;
                int iTotalPage = 0;
                // Ceiling division. A total of 45 with pageSize 20 gives 45 / 20 = 2, plus 1 for
                // the remainder, so 3 pages; a total of 40 gives exactly 2, and a total of 0 gives
                // 0.
                if (filterFile.data.total % filterFile.data.pageSize == 0)
                {
                    iTotalPage = 0;
                }
                else
                {
                    iTotalPage = 1;
                }
                this.TotalPage = Convert.ToInt32(filterFile.data.total) / filterFile.data.pageSize + iTotalPage;
                this.PageIndex = filterFile.data.pageNo;

                foreach (FileReportInfo info in filterFile.data.list)
                {
                    ExportDataItem dataItem = new ExportDataItem();
                    dataItem.Id = info.id.ToString();
                    dataItem.ExportTime = info.createDateTime;
                    dataItem.FileName = info.fileName;
                    dataItem.Status = info.statusName;
                    // A status of 1 is the only value treated as a finished file.
                    dataItem.DownloadSuccess = info.status == 1;
                    OuputItemList.Add(dataItem);
                }

            }, System.Windows.Threading.DispatcherPriority.Background);
        }

        public ICommand UnloadedCommand
        {
            get
            {
                return new ActionCommand(p =>
                {
                    // Detaches the handlers added by LoadCommand so responses after unload no
                    // longer update this view model.
                    EventMgr.RemoveListener(S_DeviceFilterFileDownload._ID, OnDeviceFilterFileDownloadCallBack);
                    EventMgr.RemoveListener(S_SelectFileReportList._ID, OnSelectFileReportListCallBack);
                });
            }
        }

        private void RequestExportDevices()
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            // type is fixed at "2". The page number and size go as decimal strings, so page 2 with
            // 20 rows sends pageNo "2" and pageSize "20".
            keyValuePairs.Add("type", "2");
            keyValuePairs.Add("pageNo", PageIndex + "");
            keyValuePairs.Add("pageSize", PageSize + "");
            HttpMgr.SendPost(S_SelectFileReportList._ID, S_SelectFileReportList._URL, keyValuePairs);
        }
    }
}
