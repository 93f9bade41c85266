/*
 * Prunes nodes from CameraItemVM trees held in ObservableCollections and supplies the node
 * predicates used to choose which nodes to remove. RemoveDataOneByOne walks the tree depth-first
 * and prunes each node's children before deciding about the node itself. It collects the matches
 * first and then hands each removal to AsyncExecuteUIHelper. The Extensions class adds key-based
 * de-duplication and an eager filter over any sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DrareTra.Helpers;
using CyveNo.ViewModels;
using System.Windows;

namespace CyveNo.Function
{
    public class TreeThreadHelper
    {

        /// <summary>
        /// 设备树用来单独删除树节点下的子数据，父节点保留
        /// </summary>
        /// <param name="cameraItemVMs">父节点</param>
        /// <param name="inputFunc">筛选条件</param>
        /// <param name="isClearAll">是否全清,这个参数优先</param>
        public void RemoveDataOneByOne(ObservableCollection<CameraItemVM> cameraItemVMs, Func<CameraItemVM, bool> inputFunc, bool isClearAll = false)
        {
            try
            {
                // Matches are gathered first because removing from cameraItemVMs inside its own
                // foreach would make the enumerator throw.
                List<CameraItemVM> cameraItemVMsChild = new List<CameraItemVM>();
                foreach (CameraItemVM cameraItemVM in cameraItemVMs)
                {
                    if (cameraItemVM.Children != null && cameraItemVM.Children.Count > 0)
                    {
                        // A node that has children is removed only when inputFunc matches it,
                        // because isClearAll affects leaves only. For example, with isClearAll
                        // set, a parent with two leaf children loses both leaves but stays itself
                        // unless inputFunc is true for it.
                        RemoveDataOneByOne(cameraItemVM.Children, inputFunc, isClearAll);
                        if (inputFunc(cameraItemVM))
                        {
                            cameraItemVMsChild.Add(cameraItemVM);
                        }
                    }
                    else if (isClearAll)
                    {
                        cameraItemVMsChild.Add(cameraItemVM);
                    }
                    else if (inputFunc(cameraItemVM))
                    {
                        cameraItemVMsChild.Add(cameraItemVM);
                    }
                }

                if (cameraItemVMsChild != null && cameraItemVMsChild.Count > 0)
                {
                    foreach (CameraItemVM item in cameraItemVMsChild.ToList())
                    {
                        // Each removal is passed separately to the UI helper under the same label
                        // instead of being done inline.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空业务树子节点数据", () =>
                        {
                            cameraItemVMs.Remove(item);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged and not rethrown, so the caller gets no sign that
                // pruning stopped partway.
                LogHelper.WriteLog(string.Format("清空业务树子节点数据异常：{0}", ex.ToString()), DrareTra.Helpers.LogType.ERROR);
            }
        }

        /// <summary>
        /// 判断一级节点
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsFirstLevel(CameraItemVM item)
        {
            return item.TreeNodeLevel == 1;
        }

        /// <summary>
        /// 判断是否要区域节点
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsContrainRegionType(CameraItemVM item)
        {
            // Value 99 is in both this set and the device set, so a node of that type passes both
            // filters.
            return new List<int>() { 1, 2, 99 }.Contains(item.TreeNodeType);
        }

        /// <summary>
        /// 判断是否需要设备节点
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsContrainDeviceType(CameraItemVM item)
        {
            return new List<int>() { 3, 99, 100 }.Contains(item.TreeNodeType);
        }

        /// <summary>
        /// 判断是否是设备且是选中状态
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsDeviceAndChecked(CameraItemVM item)
        {
            return item.TreeNodeType == 3 && item.IsChecked == true;
        }
    }
    public static class Extensions
    {
        /// <summary>
        /// Groups by the key f and keeps one element per group, the first one by default. Groups
        /// come out in order of first appearance, so [a1, b1, a2] keyed by letter gives a1, b1.
        /// </summary>
        public static IEnumerable<T> MyDistinct<T, V>(this IEnumerable<T> query, Func<T, V> f, Func<IGrouping<V, T>, T> h = null)
        {
            if (h == null)
            {
                h = x => x.First();
            }
            return query.GroupBy(f).Select(h);
        }

        public static IEnumerable<T> MyDistinct2<T, V>(this IEnumerable<T> query, Func<T, V> f, Func<T, bool> h = null)
        {
            if (h == null)
            {
                h = y => true;
            }
            // Groups where no element satisfies h yield default(T), which is null for reference
            // types, so the result still has one entry per key.
            return query.GroupBy(f).Select(x => x.FirstOrDefault(h));
        }

        public static List<T> GetList<T, V>(this IEnumerable<T> query, Func<T, bool> f)
        {
            // Filtering runs right away and the results are copied into a new list, so later
            // changes to the source don't affect it.
            return query.Where(f).ToList();
        }
    }
}
