/*
 * Runs a short first-run guide overlay: it decides whether the guide may appear, steps through its
 * pages, and at the end asks for a default home page index. The shared instance reads its read
 * flag from SaveSettingData. The public constructor instead takes a caller's flag and a callback
 * that stores it. ShowGuide marks the guide read and shows page 0; the next command advances pages
 * up to maxGuideIndex. Both that end and the skip command hide the guide, open NewlyGuideWindow
 * modally and save its choice, with state changes run through the application dispatcher.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using DrareTra.Event;
using CyveNo.Event;
using CyveNo.SaveData;
using CyveNo.ViewModels;
using CyveNo.Views.Guide;

namespace CyveNo.VM
{
    public class GuideReadAttribute : ViewModelBase
    {
        /// <summary>
        /// Pages 0, 1 and 2 are shown; advancing from 2 to 3 ends the guide.
        /// </summary>
        private const int maxGuideIndex = 3;

        /// <summary>
        /// First access to Instance runs the private constructor and so InitializeGuide, which uses
        /// Application.Current's dispatcher, so the application must exist by then.
        /// </summary>
        private static readonly Lazy<GuideReadAttribute> LazyInstance = new Lazy<GuideReadAttribute>(() => new GuideReadAttribute());

        internal static GuideReadAttribute Instance => LazyInstance.Value;

        private bool _IsGuideRead = true;                   //=true  guide图片只能显示一次
        public bool IsGuideRead
        {
            get => _IsGuideRead;
            set
            {
                _IsGuideRead = value;
                OnPropertyChanged(() => IsGuideRead);
            }
        }

        /// <summary>
        /// -1 means no page is shown. The value is exposed as a string, so the setter parses it and
        /// throws FormatException on non-numeric text.
        /// </summary>
        private int _GuideIndex = -1;
        public string GuideIndex
        {
            get => _GuideIndex.ToString();
            set
            {
                _GuideIndex = int.Parse(value);
                OnPropertyChanged(() => GuideIndex);
            }
        }
        private bool _GuideShow;
        /// <summary>
        /// Hiding also resets GuideIndex to -1, and that change is raised before the GuideShow
        /// change.
        /// </summary>
        public bool GuideShow
        {
            get => _GuideShow;
            set
            {
                _GuideShow = value;

                if (!_GuideShow)
                {
                    GuideIndex = "-1";
                }

                OnPropertyChanged(() => GuideShow);
            }
        }

        public CommandBase GuideNextCmd { get; set; }
        public CommandBase GuideSkipOverCmd { get; set; }

        private GuideReadAttribute()
        {
            InitializeGuide();
            GuideNextCmd = new CommandBase((obj) => GuideNextCmdExcute(obj), null);
            GuideSkipOverCmd = new CommandBase((obj) => GuideSkipOverCmdExcute(obj), null);
        }

        /// <summary>
        /// 由调用方保存"已读"标记的引导(如 2.6.3 版本引导)：isRead 为当前是否已读，
        /// onGuideRead 在引导显示时调用，用来保存已读标记
        /// </summary>
        private readonly Action m_OnGuideRead;

        /// <summary>
        /// Starts hidden with the caller's read flag and does not read SaveSettingData.
        /// </summary>
        public GuideReadAttribute(Action onGuideRead, bool isRead)
        {
            m_OnGuideRead = onGuideRead;
            IsGuideRead = isRead;
            GuideShow = false;
            GuideNextCmd = new CommandBase((obj) => GuideNextCmdExcute(obj), null);
            GuideSkipOverCmd = new CommandBase((obj) => GuideSkipOverCmdExcute(obj), null);
        }

        public void HideGuide()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                GuideIndex = "-1";
                GuideShow = false;
            });
        }


        /// <summary>
        /// 展示引导页
        /// </summary>
        public void ShowGuide()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A guide already read is not shown again, so repeated calls do nothing.
                if (IsGuideRead)
                {
                    return;
                }

                EventMgr.TriggerEvent(EventId.WindowDeactivated, null);

                // The flag is set before the guide appears, so a guide skipped at once still
                // counts as read.
                IsGuideRead = true;
                GuideIndex = "0";
                GuideShow = true;

                //更新设置
                if (m_OnGuideRead != null)
                {
                    m_OnGuideRead();
                    // Returning here leaves the shared SaveSettingData flag untouched for guides
                    // that keep their own flag.
                    return;
                }
                SaveSettingData.IsGuideRead = true;
                SaveSettingData.SaveSetting();
            });
        }

        private void GuideNextCmdExcute(object obj)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Advances one page, e.g. 1 becomes 2; only when the new value equals
                // maxGuideIndex (3) does the guide close and the default-index dialog open.
                GuideIndex = (int.Parse(GuideIndex) + 1).ToString();
                if (maxGuideIndex == int.Parse(GuideIndex))
                {
                    GuideShow = false;
                    //设置默认首页索引
                    NewlyGuideWindow newly = new NewlyGuideWindow();
                    // ShowDialog blocks until the window closes, so DefaultIndex is read only
                    // after the user's choice, then saved with the settings.
                    newly.ShowDialog();
                    SaveSettingData.DefaultIndex = (int)newly.DefaultIndex;
                    SaveSettingData.SaveSetting();
                }
            });
        }

        private void GuideSkipOverCmdExcute(object obj)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Skipping ends the guide from any page and takes the same default-index path as
                // finishing it.
                GuideShow = false;
                //设置默认首页索引
                NewlyGuideWindow newly = new NewlyGuideWindow();
                newly.ShowDialog();
                SaveSettingData.DefaultIndex = (int)newly.DefaultIndex;
                SaveSettingData.SaveSetting();
            });
        }

        /// <summary>
        /// 初始化引导
        /// </summary>
        private void InitializeGuide()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                IsGuideRead = SaveSettingData.IsGuideRead;//获取本地是否之前显示过，
                GuideShow = false;//初始化不显示入门引导命令
                GuideNextCmd = new CommandBase((obj) => GuideNextCmdExcute(obj), null);
                GuideSkipOverCmd = new CommandBase((obj) => GuideSkipOverCmdExcute(obj), null);
            });
        }
    }
}
