/*
 * Paces playback by blocking the calling thread whenever stream timestamps advance faster than the
 * local clock. Timestamps are compared directly with elapsed milliseconds. Each call measures the
 * gap since the previous timestamp against the real time elapsed and sleeps for the shortfall.
 */
using System;

namespace Calnevio.Decoder.StreamNormalized
{
    /// <summary>
    /// 流播放定时器，主要是让码流严格按照帧率播放
    /// </summary>
    public class StreamSchedule
    {
        /// <summary>
        /// 上一次的码流时间戳
        /// </summary>
        private long _prevTs;

        /// <summary>
        /// 上一次的系统时间戳
        /// </summary>
        private DateTime _prevDt;

        /// <summary>
        ///初始化构造函数
        /// </summary>
        public StreamSchedule()
        {
            _prevTs = 0;
        }

        /// <summary>
        /// 调度函数
        /// </summary>
        /// <param name="timeStamp">每一帧带过来的时间戳</param>
        public void Schedule(long timeStamp)
        {
            // A zero timestamp is ignored and leaves the stored baseline unchanged.
            if (timeStamp == 0)
            {
                return;
            }

            var currentNow = DateTime.Now;//此刻的本地时间
            // The first non-zero timestamp only sets the baseline and never sleeps.
            if (_prevTs == 0)
            {
                _prevTs = timeStamp;
                _prevDt = currentNow;
                return;
            }

            var splitSpanTimeStamp = timeStamp - _prevTs;//时间戳分量
            var splitSpanDt = (long)currentNow.Subtract(_prevDt).TotalMilliseconds;//系统时间分量
            if (splitSpanTimeStamp > splitSpanDt)//比较时间差，大于则进行延时处理，小于则不处理
            {
                // Example: timestamps 1000 then 1040 with 15 ms elapsed sleep 25 ms, while a 100
                // ms gap is cut to 20 ms.
                var delayTime = (int)(splitSpanTimeStamp - splitSpanDt);//得出差量
                if (delayTime < 0 || delayTime > 40)//假如时间超过40msd就约等于没有一样
                {
                    delayTime = 20;
                }
                System.Threading.Thread.Sleep(delayTime);
                // Reading the clock again after sleeping counts the sleep as elapsed time for the
                // next call.
                currentNow = DateTime.Now;//重置此刻本地时间
            }

            _prevTs = timeStamp;
            _prevDt = currentNow;
        }
    }
}
