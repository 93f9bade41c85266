/*
 * Shows the shared PatrolMgr.PatrolLists one page at a time: RefreshExcute copies the slice for
 * PageIndex and PageSize into the bound PatrolLists. Property setters keep the window's pagination
 * control in step directly, so win must be set, as the constructor does, before TotalPage,
 * PageIndex or the button flags are assigned. TotalPage has to be set before PageIndex, because
 * the PageIndex setter compares against it to enable the next-page button.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra;
using CyveNo.Device;
using CyveNo.Net;
using CyveNo.Views.VideoPatrolPage;

namespace CyveNo.ViewModels
{
    public class PatrolReportSummaryVM : ViewModelBase
    {
        public PatrolReportSummaryWindow win;
        /// <summary>
        /// Set true by NextPage; nothing in this class sets it back.
        /// </summary>
        public bool m_IsPageLarger = false; //是否往下翻页
        public ObservableCollection<PatrolMgr.PatrolItem> PatrolLists
        {
            get { return m_PatrolLists; }
            set
            {
                m_PatrolLists = value;
                OnPropertyChanged(() => this.PatrolLists);
            }
        }

        private bool _isNextPageEnable;
        public bool IsNextPageEnable
        {
            get { return _isNextPageEnable; }
            set
            {
                _isNextPageEnable = value;
                win.pagination.nextBtn.IsEnabled = value;
                OnPropertyChanged(() => IsNextPageEnable);
            }
        }

        private bool _isPrePageEnable;
        public bool IsPrePageEnable
        {
            get { return _isPrePageEnable; }
            set
            {
                _isPrePageEnable = value;
                win.pagination.preBtn.IsEnabled = value;
                OnPropertyChanged(() => IsPrePageEnable);
            }
        }

        //分页用的
        private int _TotalPage;//页数//总页数
        public int PageIndex
        {
            get { return _pageIndex; }
            set
            {
                _pageIndex = value;
                // With TotalPage 3, setting PageIndex to 3 enables previous and disables next, and
                // setting it to 1 does the reverse; the previous-page flag is written only when it
                // changes.
                if (value > 1)
                {
                    if (!IsPrePageEnable) IsPrePageEnable = true;
                }
                else
                {
                    if (IsPrePageEnable) IsPrePageEnable = false;
                }
                if (PageIndex >= TotalPage)
                {
                    IsNextPageEnable = false;
                }
                else
                {
                    IsNextPageEnable = true;
                }
                OnPropertyChanged(() => PageIndex);
            }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged(() => PageSize);
            }
        }

        public String PageSizeText
        {
            get { return _pageSizeText; }
            set
            {
                _pageSizeText = value;
                OnPropertyChanged(() => PageSizeText);
            }
        }

        public int TotalPage
        {
            get { return _TotalPage; }
            set
            {
                _TotalPage = value;
                OnPropertyChanged(() => TotalPage);
                // Also pushes the total to the pagination control.
                win.pagination.TotalPage = TotalPage;
            }
        }




        public CommandBase Window_LoadedCommand { get; set; }
        public CommandBase Window_ClosingCommand { get; set; }

        public CommandBase PreviousPageCmd { get; set; }
        public CommandBase NextPageCmd { get; set; }
        public CommandBase SelectPageSizeCmd { get; set; }

        private ObservableCollection<PatrolMgr.PatrolItem> m_PatrolLists = new ObservableCollection<PatrolMgr.PatrolItem>();
        private int _pageIndex = 1;
        private int _pageSize = 20;
        private String _pageSizeText = "每页20条";
        public PatrolReportSummaryVM(PatrolReportSummaryWindow obj)
        {
            this.win = obj;
            Window_LoadedCommand = new CommandBase(Window_Loaded);
            Window_ClosingCommand = new CommandBase(Window_Closing);
            PreviousPageCmd = new CommandBase(PreviousPage);
            NextPageCmd = new CommandBase(NextPage);
            SelectPageSizeCmd = new CommandBase(SelectPageSize);
        }

        void Window_Loaded(object obj)
        {
            // The first refresh uses the defaults, page 1 at 20 rows. The total is then rounded up
            // using the control's page size; e.g. 45 items at 20 per page gives 45/20 = 2, plus 1
            // for the remainder, so 3 pages. With no items the control's index is set to 0 and
            // TotalPage keeps its previous value.
            RefreshExcute(null);
            win.pagination.PageSizeText = "每页20条";
            win.pagination.TotalPageEnble = true;

            if (PatrolLists.Count > 0)
            {
                win.pagination.PageIndex = 1;
                int _restAddPage = (PatrolMgr.PatrolLists.Count % win.pagination.PageSize) == 0 ? 0 : 1;
                TotalPage = PatrolMgr.PatrolLists.Count / win.pagination.PageSize + _restAddPage;
                PageIndex = 1;
            }
            else
            {
                win.pagination.PageIndex = 0;
            }
        }

        void Window_Closing(object obj)
        {
        }

        //上一页
        void PreviousPage(object obj)
        {
            // Page 1 is the floor; decrementing through the property updates the buttons before
            // the rows reload.
            if (PageIndex == 1)
            {
                return;
            }
            --PageIndex;
            RefreshExcute(null);
        }

        public void NextPage(object obj)
        {
            // No upper limit is checked here; past the last page the slice loop adds nothing and
            // PatrolLists ends up empty.
            ++PageIndex;
            m_IsPageLarger = true;
            RefreshExcute(null);
        }

        void SelectPageSize(object obj)
        {
            // The new size comes from the control, the total is recomputed with the same rounding
            // as on load, and the view returns to page 1.
            PageSize = win.pagination.PageSize;
            PageSizeText = win.pagination.PageSizeText;

            int _restAddPage = (PatrolMgr.PatrolLists.Count % win.pagination.PageSize) == 0 ? 0 : 1;
            TotalPage = PatrolMgr.PatrolLists.Count / win.pagination.PageSize + _restAddPage;
            PageIndex = 1;
            RefreshExcute(null);
        }

        public void RefreshExcute(object obj)
        {
            // Cleared first so pages don't accumulate. The loop walks indices
            // (PageIndex−1)·PageSize through PageIndex·PageSize−1 and skips any past the end; e.g.
            // page 3 of 45 items at 20 per page adds items 40 to 44.
            PatrolLists.Clear();

            for (var i = (PageIndex - 1) * PageSize; i < PageIndex * PageSize; i++)
            {
                if (PatrolMgr.PatrolLists.Count >= i + 1)
                    PatrolLists.Add(PatrolMgr.PatrolLists[i]);
            }
        }
    }
}
