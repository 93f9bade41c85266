/*
 * Searches a WPF visual tree depth-first for the first element of type T whose Name matches, and
 * returns null when nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace CyveNo.Views
{
    /// <summary>
    /// 在可视树中查找控件
    /// </summary>
    public static class ControlsSearchHelper
    {
        /// <summary>
        /// 在 parent 的可视子树中查找名称为 name 的 T 类型控件，找不到返回 null
        /// </summary>
        public static T GetChildObject<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            if (parent == null)
            {
                return null;
            }
            // Each child is tested before its own subtree is searched, and that subtree is
            // searched before the next sibling. So a match deep under the first child wins over a
            // match in the second child.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A null or empty name matches the first T found, whatever its name.
                if (child is T element && (string.IsNullOrEmpty(name) || element.Name == name))
                {
                    return element;
                }
                T result = GetChildObject<T>(child, name);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
