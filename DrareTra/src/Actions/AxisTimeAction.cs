/*
 * Static delegate fields act as broadcast points for time-axis events. Subscribers attach to a
 * handler field, and any code raises the event through the matching method, which does nothing
 * when no subscriber is attached.
 */
using System;

namespace DrareTra.Actions
{
    public class AxisTimeAction
    {
        /// <summary>
        /// 当时间轴时间改变时执行
        /// </summary>
        public static Action<DateTime> OnAxisTimeChangedHandler;
        public static void OnAxisTimeChanged(DateTime time)
        {
            if (OnAxisTimeChangedHandler != null) OnAxisTimeChangedHandler(time);
        }

        /// <summary>
        /// Broadcasting on AxisRegionClear
        /// </summary>
        public static Action OnAxisRegionClearHandler;
        public static void OnAxisRegionClear()
        {
            if (OnAxisRegionClearHandler != null) OnAxisRegionClearHandler();
        }

        /// <summary>
        /// 当时间轴背景00:00时间前的显示
        /// </summary>
        public static Action<DateTime> OnAxisTime000Handler;
        /// <summary>
        /// Same null-checked pattern as the methods above. A subscriber that throws stops later
        /// subscribers, and the exception reaches the caller.
        /// </summary>
        public static void OnAxisTime000(DateTime time)
        { 
            if (OnAxisTime000Handler != null) OnAxisTime000Handler(time);
        }
    }
}
