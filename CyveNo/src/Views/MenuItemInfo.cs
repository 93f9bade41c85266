/*
 * A node in a selectable menu tree, with key, text, level, parent link and children.
 */
using System.Collections.Generic;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    public class MenuItemInfo : ViewModelBase
    {
        private bool _selected;

        public string Key { get; set; }
        public string Desc { get; set; }

        public string AlternativeDesc { get; set; }

        public string TreeType { get; set; }
        public int Level { get; set; }
        public bool IsSelected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                // Only IsSelected raises change notification, so bound views refresh on selection
                // but not on other edits.
                OnPropertyChanged(() => IsSelected);
            }
        }

        public MenuItemInfo Parent { get; set; }

        public bool setSelect = true;

        /// <summary>
        /// A field initialized to an empty list, so it is never null unless reassigned.
        /// </summary>
        public List<MenuItemInfo> Children = new List<MenuItemInfo>();
    }
}
