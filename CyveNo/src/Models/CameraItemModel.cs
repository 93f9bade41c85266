
namespace CyveNo.Models
{
    /// <summary>
    /// Has no members, so instances carry no data of their own.
    /// </summary>
    public partial class CameraItemModel
    {
    }
}
