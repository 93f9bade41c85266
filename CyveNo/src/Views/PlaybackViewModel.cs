/*
 * Single lazily created instance (its constructor is private) over the collection of tile view
 * models that the playback grid binds. Selecting and closing both walk that collection and match
 * tiles by their Id.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CyveNo.ViewModels;

namespace CyveNo.Views.CloudVideoPlay.VM
{
    /// <summary>
    /// 云回看多画面的视图模型：保存每个宫格的 PlaybackBlockItemViewModel，负责宫格的选中与关闭。
    /// </summary>
    public class PlaybackViewModel : ViewModelBase
    {
        private static PlaybackViewModel _instance;

        /// <summary>
        /// 全局唯一实例
        /// </summary>
        public static PlaybackViewModel Instance
        {
            get { return _instance ?? (_instance = new PlaybackViewModel()); }
        }

        private ObservableCollection<PlaybackBlockItemViewModel> _blockVMs = new ObservableCollection<PlaybackBlockItemViewModel>();

        /// <summary>
        /// 各宫格的视图模型
        /// </summary>
        public ObservableCollection<PlaybackBlockItemViewModel> BlockVMs
        {
            get { return _blockVMs; }
        }

        private PlaybackViewModel()
        {
        }

        /// <summary>
        /// 选中指定宫格，其余宫格取消选中
        /// </summary>
        public void SelectItem(int id)
        {
            foreach (var item in BlockVMs)
            {
                // Every tile is assigned, so the previous selection is cleared in the same pass;
                // an id that no tile has leaves none selected.
                item.IsSelected = item.Id == id;
            }
        }

        /// <summary>
        /// 关闭除 exceptId 之外的所有宫格；-1 表示全部关闭
        /// </summary>
        public void CloseAll(int exceptId)
        {
            // A copy is iterated so that a CloseView which changes BlockVMs does not invalidate
            // the enumeration.
            foreach (var item in BlockVMs.ToList())
            {
                if (item.Id != exceptId)
                {
                    item.CloseView();
                }
            }
        }
    }
}
