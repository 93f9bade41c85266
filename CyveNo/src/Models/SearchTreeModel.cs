/*
 * Holds a search's content, type, tree type and package type as string properties that a bound
 * view can observe.
 */
using CyveNo.ViewModels;

namespace CyveNo.Models
{
    /// <summary>
    /// Bindable search fields that raise change notification through the base's expression
    /// overload. The backing fields are public, and writing them directly skips notification.
    /// </summary>
    public class SearchTreeModel: ViewModelBase
    {
        public string _searchContent;
        /// <summary>
        /// Each setter stores the value and then notifies without comparing it to the old one, so
        /// assigning the same value still raises a change event.
        /// </summary>
        public string searchContent
        {
            get
            {
                return _searchContent;
            }
            set
            {
                _searchContent = value;
                // The lambda refers to the property itself, so a rename of the property carries
                // over to the notified name.
                OnPropertyChanged(() => searchContent);
            }
        }

        public string _searchType;
        public string searchType
        {
            get
            {
                return _searchType;
            }
            set
            {
                _searchType = value;
                OnPropertyChanged(() => searchType);
            }
        }
        public string _treeType;
        /// <summary>
        /// Unlike the first two properties, this one and PackageType are Pascal-cased, and bindings
        /// must use each name exactly as written.
        /// </summary>
        public string TreeType
        {
            get
            {
                return _treeType;
            }
            set
            {
                _treeType = value;
                OnPropertyChanged(() => TreeType);
            }
        }
        public string _packageType;
        public string PackageType
        {
            get
            {
                return _packageType;
            }
            set
            {
                _packageType = value;
                OnPropertyChanged(() => PackageType);
            }
        }


    }
}
