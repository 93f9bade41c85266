/*
 * Depth-first helpers over the WPF visual tree. Each one walks with VisualTreeHelper, starting
 * from the children of the element it is given (or its parent, when searching upward), so that
 * element itself is never part of the result. Two kinds of search are offered: a collector that
 * gathers the first matches on every branch, and single-result lookups by name or by ancestor type
 * that return null when nothing matches.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace CyveNo.Views
{
    /// <summary>
    /// 可视树查找
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// 收集 parent 下各分支遇到的第一层 T 类型元素（不再进入已找到元素的内部）
        /// </summary>
        public static List<T> GetVisualChildCollection<T>(this object parent) where T : Visual
        {
            List<T> visualCollection = new List<T>();
            // A parent that is not a DependencyObject becomes null here, so the result is an empty
            // list rather than an exception.
            GetVisualChildCollection(parent as DependencyObject, visualCollection);
            return visualCollection;
        }

        public static void GetVisualChildCollection<T>(this DependencyObject parent, List<T> visualCollection) where T : Visual
        {
            if (parent == null)
            {
                return;
            }
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A match is added and its subtree is skipped; only non-matching children are
                // searched deeper. For example, with T as Button and a Grid holding a Border that
                // holds a Button, only that Button is collected, and any Button nested inside it
                // is never reached.
                if (child is T visual)
                {
                    visualCollection.Add(visual);
                }
                else
                {
                    GetVisualChildCollection(child, visualCollection);
                }
            }
        }

        /// <summary>
        /// 按名称查找 parent 下的第一个元素，找不到返回 null
        /// </summary>
        public static FrameworkElement GetVisualChildByName(this DependencyObject parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // Pre-order search: each child is checked before its own subtree, and a child's
                // whole subtree is searched before the next sibling, so the first hit in that
                // order wins.
                if (child is FrameworkElement element && element.Name == name)
                {
                    return element;
                }
                FrameworkElement result = GetVisualChildByName(child, name);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// 向上查找 child 的第一个 T 类型父元素，找不到返回 null
        /// </summary>
        public static T GetVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            // The search begins at the direct parent, so the child is never returned even when it
            // is itself of type T; a null child gives null.
            DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
