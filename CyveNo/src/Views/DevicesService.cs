/*
 * Serves device filter data and keeps a list of export requests. The two fetch methods run on the
 * thread pool and each holds a single-slot semaphore while it builds its result, so at most one
 * runs at a time; each returns a new empty list. ExportDatas appends an entry to the shared list
 * under a lock on that list, and GetExportData returns a read-only view of the same list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace CyveNo.Views
{
    internal class DevicesService
    {
        /// <summary>
        /// Initial count 1 makes this an async mutex shared by GetFilterDatas and LoadMore.
        /// </summary>
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1);
        private List<ExportDataItem> _exportDataItems = new List<ExportDataItem>();
        public Task<List<DeviceFilterWindowViewModel.FilterData>> GetFilterDatas()
        {
            return Task.Run(async () =>
            {
                await _semaphore.WaitAsync();

                try
                {
                    return new List<DeviceFilterWindowViewModel.FilterData>();
                }
                finally
                {
                    _semaphore.Release();
                }
            });
        }
        public Task<List<DeviceFilterWindowViewModel.FilterData>> LoadMore()
        {
            return Task.Run(async () =>
            {
                await _semaphore.WaitAsync();

                try
                {
                    return new List<DeviceFilterWindowViewModel.FilterData>();
                }
                finally
                {
                    _semaphore.Release();
                }
            });
        }

        public IReadOnlyList<ExportDataItem> GetExportData()
        {
            // The wrapper is a live view, not a copy: entries added later by ExportDatas show
            // through, and reads through it take no lock.
            return new ReadOnlyCollection<ExportDataItem>(_exportDataItems);
        }


        public void ExportDatas(List<DeviceFilterWindowViewModel.FilterData> filterDatas, string fileName)
        {
            lock (_exportDataItems)
            {
                // The new item takes its ExportTime and StorePath defaults at this moment.
                _exportDataItems.Add(new ExportDataItem
                {
                    FileName = fileName,
                    Status = "下载中",
                });

            }
        }
    }
}
