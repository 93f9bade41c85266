/*
 * Base class for playback strategies that keeps the player control and the three result callbacks.
 * Its virtual request methods do nothing by default, so a subclass overrides only the requests its
 * source supports.
 */
using System;
using System.Collections.ObjectModel;
using DrareTra.Contracts;
using TELNERIO.VLCPlayerForm;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay.Strategy
{
    public class PlaybackStrategy
    {
        public Action<RegionItem, int, string> OnGetMediaAddressResult;
        /// <summary>
        /// List results are typed as object; the cloud strategy passes a list of NetDataVideoCloud
        /// or null.
        /// </summary>
        public Action<object> OnGetMediaListResult;
        public Action<ObservableCollection<DateTime>> OnGetLastestRecordsResult;
        internal IVlcPlayerCtl _player;
        internal PlaybackStrategy(IVlcPlayerCtl vlcPlayer)
        {
            _player = vlcPlayer;
        }
        internal virtual void GetRecordList(string deviceCode, string treeType, DateTime begin, DateTime end,int size)
        {
        }

        internal virtual void GetMediaUrl(string deviceCode, string treeType, RegionItem item)
        {
            // By default the item is reported back at once with code 0 and an empty message,
            // without any lookup.
            OnGetMediaAddressResult?.Invoke(item, 0, "");
        }

        internal virtual void GetLastestRecord(string deviceCode)
        {
        }

        internal virtual void Seek(string deviceCode, RegionItem region, double seekTo)
        {
        }

        internal virtual void Cancel()
        {
        }
    }
}
