namespace CyveNo.Views.CascadeTreeView
{
    /// <summary>
    /// Role types of LoginUserModel.roleType (1 county head … 5 device supervisor … 7 custom);
    /// the tree menus test only the device supervisor.
    /// </summary>
    public enum RoleTypeEnum
    {
        DeviceAdministrator = 5
    }
}
