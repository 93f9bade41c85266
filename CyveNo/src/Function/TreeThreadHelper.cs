/*
 * Prunes camera view-model trees, with a set of node predicates that decide which nodes go.
 * RemoveDataOneByOne walks a collection depth first, selects nodes with a caller-supplied
 * predicate such as IsFirstLevel or IsDeviceAndChecked, and removes them through the UI helper.
 * Extensions adds LINQ helpers that keep one item per key or filter into a list.
 */
using IModelDataHandle.ResponseModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using CyveNo.ViewModels;

namespace CyveNo.Function
{
    public class TreeThreadHelper
    {
        /// <summary>
        /// 用于清除未勾选的数据
        /// </summary>
        /// <param name="cameraItemVMs"></param>
        /// <param name="inputFunc"></param>
        /// <param name="isClearAll"></param>
        public void RemoveDataOneByOne(ObservableCollection<CyveNo.ViewModels.CameraItemVM> cameraItemVMs, Func<CyveNo.ViewModels.CameraItemVM , bool> inputFunc, bool isClearAll = false)
        {
            // Children are pruned before their parent is tested, so the parent's predicate sees
            // its reduced Children. A node that still has children is removed only when inputFunc
            // matches; isClearAll applies only to leaves, which it removes regardless of
            // inputFunc.
            try
            {
                // Removals are collected first, because changing cameraItemVMs inside the foreach
                // would break the enumeration.
                List<CyveNo.ViewModels.CameraItemVM> removeItems = new List<CyveNo.ViewModels.CameraItemVM>();
                foreach (var item in cameraItemVMs)
                {
                    // A node whose children were all removed is still tested here, because Count
                    // is read before the recursive call.
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        // 移除子节点
                        RemoveDataOneByOne(item.Children, inputFunc, isClearAll);

                        if (inputFunc(item))
                        {
                            removeItems.Add(item);
                        }
                    }
                    else
                    {
                        if (isClearAll)
                        {
                            removeItems.Add(item);
                        }
                        else if (inputFunc(item))
                        {
                            removeItems.Add(item);
                        }
                    }                    
                }

                if (removeItems != null && removeItems.Count > 0)
                {
                    foreach (CyveNo.ViewModels.CameraItemVM item in removeItems)
                    {
                        // Nodes whose id equals their parentId are kept even when selected.
                        if(item.id == item.parentId)
                        {
                            continue;
                        }
                        // Each removal goes through the app UI invoke helper as its own action.
                        AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("清空业务树子节点数据", () =>
                        {
                            cameraItemVMs.Remove(item);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Each recursion level has its own try, so an exception in a child collection is
                // logged there and the parent level carries on.
                LogHelper.WriteLog("清空业务树子节点数据异常：" + ex.ToString(), LogType.Info);
            }
        }

        public bool IsFirstLevel(CyveNo.ViewModels.CameraItemVM item)
        {
            return item.TreeNodeLevel == 1;
        }

        public bool IsFirstOrSecondLevel(CyveNo.ViewModels.CameraItemVM item)
        {
            return item.TreeNodeLevel == 1 || item.TreeNodeLevel == 2;
        }

        public bool IsContrainRegionType(CyveNo.ViewModels.CameraItemVM item)
        {
            // OrganBackCtrl appears in both this set and the one in IsContrainDeviceType, so such
            // nodes match both predicates.
            List<int> types = new List<int>{ TreeNodeType.MyGroup, TreeNodeType.ReginBack, TreeNodeType.OrganBackCtrl };
            return types.Contains(item.TreeNodeType);
        }

        public bool IsContrainDeviceType(CyveNo.ViewModels.CameraItemVM item)
        {
            List<int> types = new List<int> { TreeNodeType.Device, TreeNodeType.OrganBackCtrl, TreeNodeType.ReginBackCtrl };
            return types.Contains(item.TreeNodeType);
        }

        public bool IsDeviceAndChecked(CyveNo.ViewModels.CameraItemVM item)
        {
            List<int> types = new List<int>();
            types.Add(TreeNodeType.Device);
            types.Add(TreeNodeType.OrganBackCtrl);
            types.Add(TreeNodeType.ReginBackCtrl);
            // Matches only Device nodes whose IsChecked equals true.
            return item.TreeNodeType == TreeNodeType.Device && item.IsChecked == true;
        }
    }

    // carried over from TreeThreadHelper.2.cs, left out of the build
    public static class Extensions
    {
        /// <summary>
        /// Keeps one item per key of f, chosen from each group by h, which defaults to the first
        /// item. For example, keys 1, 2, 1 give the items at positions 0 and 1, in first-seen key
        /// order.
        /// </summary>
        public static IEnumerable<T> MyDistinct<T, V>(this IEnumerable<T> query, Func<T, V> f, Func<IGrouping<V, T>, T> h = null)
        {
            if (h == null)
            {
                h = x => x.First();
            }
            return query.GroupBy(f).Select(h);
        }

        /// <summary>
        /// Picks the first item in each key group that passes h. A group with no passing item
        /// yields default(T), which is null for reference types.
        /// </summary>
        public static IEnumerable<T> MyDistinct2<T, V>(this IEnumerable<T> query, Func<T, V> f, Func<T, bool> h = null)
        {
            if (h == null)
            {
                h = y => true;
            }
            return query.GroupBy(f).Select(x => x.FirstOrDefault(h));
        }

        /// <summary>
        /// Filters with f and builds a new list at once, rather than returning a deferred query.
        /// </summary>
        public static List<T> GetList<T, V>(this IEnumerable<T> query, Func<T, bool> f)
        {
            return query.Where(f).ToList();
        }
    }
}
