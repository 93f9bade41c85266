/*
 * Holds one role's id, name, type, phone and visibility as plain auto-properties; only
 * IsCurrentRole raises a change notification, so bound views see its changes but not edits to the
 * others.
 */
namespace CyveNo.ViewModels
{
    public class RoleModel : ViewModelBase
    {
        public long RoleId { get; set; }
        public string RoleName { get; set; }
        public int RoleType { get; set; }
        public string EntPhone { get; set; }
        public bool IsShow { get; set; }

        private bool _isCurrentRole;
        public bool IsCurrentRole
        {
            get { return _isCurrentRole; }
            set
            {
                _isCurrentRole = value;
                this.OnPropertyChanged(() => IsCurrentRole);
            }
        }
    }
}
