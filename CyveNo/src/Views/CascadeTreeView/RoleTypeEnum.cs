namespace CyveNo.Views.CascadeTreeView
{
    /// <summary>
    /// Role types of LoginUserModel.roleType; the tree menus test only the role that gets
    /// 设备权限 instead of 设备级联权限, roleType 4 as DeviceListView and Sh_CascadeListView test it.
    /// </summary>
    public enum RoleTypeEnum
    {
        DeviceAdministrator = 4
    }
}
