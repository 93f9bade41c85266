/*
 * Keeps one TvWallWindow per tree item. Show brings an existing window forward, or else creates
 * and shows one and records it in a static map. The window's Closed handler removes that entry, so
 * a later Show opens a fresh window.
 */
using System;
using System.Collections.Concurrent;

using System.Windows;

using CyveNo.Function;

namespace CyveNo.Views.DecodingOnWall.TvWall
{
    public class TvWallWindowHelper
    {
        /// <summary>
        /// Shared by all calls and keyed by the tree item, so a match depends on how TvWallTreeItem
        /// defines equality.
        /// </summary>
        private static ConcurrentDictionary<TvWallTreeItem, TvWallWindow> _forms = new ConcurrentDictionary<TvWallTreeItem, TvWallWindow>();

        /// <summary>
        /// 显示电视墙窗体
        /// </summary>
        /// <param name="tvWallTreeItem"></param>
        public static void Show(TvWallTreeItem tvWallTreeItem)
        {
            if (_forms.TryGetValue(tvWallTreeItem, out var form))
            {
                // Restores the existing window (SW_SHOWNORMAL) before passing its handle to SetF.
                FreeSignOnManager.ShowWindow(form.WindowHandle(), (int)WindowShowStyle.SW_SHOWNORMAL);
                FreeSignOnManager.SetF(form.WindowHandle());
            }
            else
            {
                try
                {
                    form = new TvWallWindow(tvWallTreeItem);
                    form.Closed += (s, e) =>
                    {
                        _forms.TryRemove(tvWallTreeItem, out var window);
                    };
                    form.Show();
                    // Recorded only after Show returns, and TryAdd leaves any entry already
                    // present for the same item unchanged.
                    _forms.TryAdd(tvWallTreeItem, form);
                }
                catch (Exception)
                {
                    form = new TvWallWindow(tvWallTreeItem);
                    form.Closed += (s, e) =>
                    {
                        _forms.TryRemove(tvWallTreeItem, out var window);
                    };
                    form.Show();
                    _forms.TryAdd(tvWallTreeItem, form);
                }

            }
        }

    }
}
