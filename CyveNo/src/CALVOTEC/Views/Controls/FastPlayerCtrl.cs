/*
 * Layers a grid of players with a matching set of overlay elements of type T. Init creates an
 * AirControl as this control's child, puts a PlayerHost in its background and takes the host's
 * block tool as Players. Layers is a grid tool for T built from delegates that create items and
 * read or write their Grid row, column and spans. Each created T is handed to the AirControl's
 * Front, which replaces any earlier one. Release stops the players in Players' list, and GetPlayer
 * returns a player's VLC interface by id.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DrareTra;
using TELNERIO.VLCPlayerForm;
using DrareTra.Utilities;
using DrareTra.Contracts;
using Airhack;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// 管理UI弹幕
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class FastPlayerCtrl<T> : UserControl where T : UIElement, IBlockGridItem, new()
    {
        /// <summary>
        /// 播放器调度
        /// </summary>
        public SingleBlocksGridTool<VlcPlayerFromCtl> Players;

        /// <summary>
        /// 弹幕UI
        /// </summary>
        public SingleBlocksGridTool<T> Layers;

        /// <summary>
        /// Back holds the player host, and Front holds the T created most recently.
        /// </summary>
        private Airhack.AirControl _ctrl;

        public FastPlayerCtrl()
        {
            Init();
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Release()
        {
            // Players are stopped only; the lists and the overlay stay in place.
            foreach(VlcPlayerFromCtl item in Players.BlockItemList)
            {
                item.Stop();
            }
        }

        /// <summary>
        /// 获取播放器
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public IVlcPlayer GetPlayer(int id = -1)
        {
            // The default id of -1 and the true flag go straight to the tool's GetVlcPlayerCtl,
            // which decides what they mean.
            return Players.GetVlcPlayerCtl(id,true).VlcPlayer;
        }

        private void Init()
        {
            _ctrl = new Airhack.AirControl();
            this.AddChild(_ctrl);
            PlayerHost host = new PlayerHost();
            _ctrl.Back = host;
            Players = host.CloudVlcPlayersFormCtl.SingleBlocksTool;
            // These seven delegates let the generic tool create and place T items without knowing
            // about Grid.
            Layers = new SingleBlocksGridTool<T>(CreateHandler, SetPositionOfGridHandler, SetRowSpanHandler,
                            SetColumnSpanHander, GetPositionOfGridHandler, GetRowSpanHandler, GetColumnSpanHander);

            //这里ID都是-1，防止使用越界
            Layers.InitViewBlock(-1);
            Players.InitViewBlock(-1);

        }

        private void SetPositionOfGridHandler(T item, int column, int row)
        {
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
        }

        private void SetRowSpanHandler(T item, int rowSpan)
        {
            Grid.SetRowSpan(item, rowSpan);
        }

        private void SetColumnSpanHander(T item, int columnSpan)
        {
            Grid.SetColumnSpan(item, columnSpan);
        }

        private Tuple<int, int> GetPositionOfGridHandler(T item)
        {
            var column = Grid.GetColumn(item);
            var row = Grid.GetRow(item);
            // Item1 is the column and Item2 the row, in the same order as
            // SetPositionOfGridHandler's arguments.
            return new Tuple<int, int>(column, row);
        }

        private int GetRowSpanHandler(T item)
        {
            return Grid.GetRowSpan(item);
        }

        private int GetColumnSpanHander(T item)
        {
            return Grid.GetColumnSpan(item);
        }

        /// <summary>
        /// 先创建对应屏幕数的弹幕UI，其中index标识来一一对应
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private T CreateHandler(int id)
        {
            // Front holds one element, so each call replaces the visible overlay; creating ids 0
            // and then 1 leaves only the id 1 layer shown.
            T handler = new T() { Id = id };
            _ctrl.Front = handler;
            return handler;
        }

        /// <summary>
        /// 根据输入创建对应行列的布局，和播放器布局相同
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public static void CreateDynamicLayout(Grid grid, int row, int col)
        {
            // Every row and column gets the same 100* weight, so row 2 and col 3 give six equal
            // cells; 0 leaves no definitions and the grid acts as one cell.
            grid.RowDefinitions.Clear();
            for (int i = 0; i < row; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition()
                {
                    Height = new GridLength(100, GridUnitType.Star)
                });
            }
            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < col; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition()
                {
                    Width = new GridLength(100, GridUnitType.Star)
                });
            }
        }
    }

    /// <summary>
    /// 空白弹幕，方便不是所有的播放器都需要弹幕，获取弹幕时会创建一个空的弹幕
    /// </summary>
    public partial class BlankLayer : UserControl,IBlockGridItem
    {
        public BlankLayer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plain auto properties for IBlockGridItem; nothing in this class reacts to them.
        /// </summary>
        public bool Visible { get; set; }

        public int Id { get; set; }
    }
}
