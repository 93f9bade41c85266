using CyveNo.ViewModels;
using DrareTra;
using Xunit;

namespace CyveNo.Tests
{
    /// <summary>
    /// The main window's page state (which tab shows which page).
    /// </summary>
    public class MainWindowStateTests
    {
        [Fact]
        public void MainTabs_SetThePage_TheTvWallIsTheLivePagesWall()
        {
            CommonBase _base = new CommonBase();
            _base.SelectMainTab(0, false);
            Assert.Equal("WorkBenchCtl", PageHelper.CurrentPage);

            _base.SelectMainTab(5, true);
            Assert.Equal(new object[] { 1, "TvWallCtrl", 0 }, new object[] { _base.SelectedTab, PageHelper.CurrentPage, _base.OldSelectedTab });

            // Back from the wall to live video: the tab index stays 1, the page changes.
            _base.SelectMainTab(1, false);
            Assert.Equal(new object[] { 1, "PreViewCtl" }, new object[] { _base.SelectedTab, _base.CurrentPage });

            // The tab a page switch in code already selected does not switch the page again.
            _base.SelectedTab = 4;
            _base.SelectMainTab(4, false);
            Assert.Equal(new object[] { "MessagesCenterCtrl", 1 }, new object[] { _base.CurrentPage, _base.OldSelectedTab });
        }
    }
}
