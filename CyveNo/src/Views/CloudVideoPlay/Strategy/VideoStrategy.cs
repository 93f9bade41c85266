/*
 * Declares the steps each recording source supplies: start a list request, start a play-address
 * request, turn a list response into clips raised on an event, turn an address response into a
 * string, and drop listeners.
 */
using System;
using System.Threading.Tasks;
using DrareTra.Event;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{
    public abstract class VideoStrategy
    {
        public abstract Task RefreshVideo(string pDeviceCode, DateTime BeginDateTime, DateTime EndDateTime, DateTime RealDate, EventCallBack handleNetRawData);

        public abstract Task RefreshVideoURL(string pDeviceCode, object obj, EventCallBack handleNetRawData, bool isgain);

        public abstract void HandleNetDataVideoList(string deviceCode, DateTime BeginDateTime, DateTime EndDateTime, DateTime RealDate, int EventId, object obj);

        public abstract string HandleNetDataVideoURL(object obj);

        public abstract void ClearListener();
    }
}
