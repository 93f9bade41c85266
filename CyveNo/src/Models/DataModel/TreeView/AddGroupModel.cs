/*
 * Groups two nested enums, for list load modes and source windows; the class itself holds no
 * state.
 */
namespace CyveNo.Models.DataModel.TreeView
{
    public class AddGroupModel
    {
        public AddGroupModel()
        {
        }

        public enum LoadOpetion
        {
            LoadMore=0,//加载更多，不重新加载
            Loading,//正在加载中
            Reload//重新加载
        }

        public enum SourceWindows
        {
            我的分组,
            群呼,
            天翼云播
        }
    }
}
