/*
 * Models a node of a tri-state check tree that also reports which node the user selected. Setting
 * IsChecked pushes a definite value down to every descendant; then each ancestor recomputes its
 * state from its children, taking true or false when they all agree and null otherwise. Selecting
 * a node turns its name into a byte id, stores it in the shared Common.Id and passes it to the
 * handler set in Tree2Others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrareTra.Helpers;

namespace CyveNo.Models
{
    public class MyTree : NotifyPropertyBase
    {
        public ImageSource IconSource
        {
            get { return _iconSource; }
            set { _iconSource = value; OnPropertyChanged("IconSource"); }
        }

        public MyTree Parent { get; set; }

        public List<MyTree> Children { get; set; }

        private string _name;

        public string Name { get { return _name; } set { _name = value; OnPropertyChanged("Name"); } }
        public string _ddns;
        public string ddns { get { return _ddns; } set { _ddns = value; OnPropertyChanged("ddns"); } }
        public string _uid;
        public string uid { get { return _uid; } set { _uid = value; OnPropertyChanged("uid"); } }
        public string _userName;
        public string userName { get { return _userName; } set { _userName = value; OnPropertyChanged("userName"); } }
        public string _password;
        public string password { get { return _password; } set { _password = value; OnPropertyChanged("password"); } }


        /// <summary>
        /// Every instance, from either constructor, starts with the same home icon loaded under the
        /// skin folder prefix.
        /// </summary>
        public ImageSource _iconSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_Home_normal.png", UriKind.RelativeOrAbsolute));

        public MyTree(string name)
        {
            this.Name = name;
            this.Children = new List<MyTree>();
        }

        /// <summary>
        /// Leaves Children null. CreateTreeWithChildre and CheckParentCheckState both need a list,
        /// so parent nodes must come from the name constructor or have Children assigned.
        /// </summary>
        public MyTree()
        {
        }

        public Nullable<bool> _isChecked;

        /// <summary>
        /// The setter starts a full update, down to the children and then up through the parents.
        /// Children are updated with checkedParent false, so only the node set here triggers one
        /// upward pass. Assigning null changes this node and its ancestors but leaves the children
        /// as they are, because only definite values are pushed down.
        /// </summary>
        public Nullable<bool> IsChecked
        {
            // Get 返回当前节点的CheckState
            get { return this._isChecked; }

            // Set
            set { this.SetIsChecked(value, true, true); }
        }

        /// <summary>
        /// 设置CheckState
        /// </summary>
        /// <param name="value">当前节点的CheckState</param>
        /// <param name="checkedChildren">是否也更改Children的checkState</param>
        /// <param name="checkedParent">是否更改父节点的checkState</param>
        private void SetIsChecked(Nullable<bool> value, bool checkedChildren, bool checkedParent)
        {
            //只有在checkState改变的情况下才会继续，否则会陷入死循环（例如改变子节点，会影响父节点，会影响子节点，依次继续……）
            if (this._isChecked == value)
                return;

            // 为checkState赋值
            this._isChecked = value;

            // 如果checkedChildren为true，则更改其某节点的所有Children的checkState为value
            if (checkedChildren && value.HasValue && this.Children != null)
                this.Children.ForEach(ch => ch.SetIsChecked(value, true, false));

            // 如果checkedParent为true，则更改父节点的checkState
            if (checkedParent && this.Parent != null)
                this.Parent.CheckParentCheckState();

            // 为了触发checkState的raisePropertyChanged
            this.SetProperty<MyTree, Nullable<bool>>(x => x.IsChecked);
        }

        /// <summary>
        /// 判断更改父节点的checkState
        /// </summary>
        private void CheckParentCheckState()
        {
            // 父节点的checkState取决于最先出现的三个值
            /* 1: Checked 判断为选中状态 
             * 
             * 2: null（包含Indeterminate） 判断为清空或中间状态
             *  
             * 3: Unchecked 判断为未选中状态
             * 
             * 当所有子项的条件：check 时，父节点为check。当所有子项的条件：uncheck 时，父节点为uncheck。
             *               如果以上这两个情况都不成立，父节点为null */

            // 循环判断Children的CheckState
            Nullable<bool> childrenState = null;
            // Example: for children true, true, false, i = 0 takes true, i = 1 matches, and i = 2
            // differs, so the result becomes null. With no children the loop never runs and the
            // node is set to null.
            for (int i = 0; i < this.Children.Count(); i++)
            {
                // 取出Children节点的checkState赋值给currentState
                Nullable<bool> currentState = Children[i].IsChecked;


                if (i == 0)
                {
                    childrenState = currentState;
                    continue;
                }
                else
                {

                    if (childrenState != currentState)
                    {
                        childrenState = null;
                        break;
                    }
                    else
                    {
                        childrenState = currentState;
                    }
                }
            }

            // 为节点的checkState赋值，其Children不会被更改，但会继续更新其Parent
            this.SetIsChecked(childrenState, false, true);
        }

        #region 继续处理触发事件（ListView的选中）

        /// <summary>  
        /// 原本的属性是选中就代表了选中状态和模板状态,现在这里就剥离了二个，这样方便权限处理  
        /// </summary>  
        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                this.SetProperty<MyTree, Nullable<bool>>(x => x.IsChecked);
                if (_isSelected)
                {
                    SelectedTreeItem = this;
                    // The name 测试 maps to id 0. Any other name must parse as a byte from 0 to 255;
                    // otherwise Byte.Parse throws FormatException or OverflowException out of this
                    // setter, after _isSelected and SelectedTreeItem have already been set.
                    if (SelectedTreeItem.Name == "测试")
                    {
                        Common.Id = 0;
                        Tree2Others.SetCurrentId(Common.Id);
                    }
                    else
                    {
                        Common.Id = Byte.Parse(SelectedTreeItem.Name);
                        Tree2Others.SetCurrentId(Common.Id);
                    }
                    return;
                }
                // SelectedTreeItem belongs to each node and only ever points at the node itself or
                // null; it is not shared across the tree.
                SelectedTreeItem = null;
            }
        }

        /// <summary>  
        /// 选中的项目  
        /// </summary>  
        public MyTree SelectedTreeItem { get; set; }

        /// <summary>  
        /// 事件会往上冒泡  
        /// </summary>  
        /// <param name="children"></param>  
        public void CreateTreeWithChildre(MyTree children, bool? isChecked)
        {
            // Parent must be set before IsChecked so the assignment can recompute this node's
            // state. If isChecked equals the child's current value, the early return in
            // SetIsChecked skips that recompute; for example, adding a new child with null changes
            // nothing.
            Children.Add(children);
            children.Parent = this;
            children.IsChecked = isChecked;
        }
        #endregion

        public class Common
        {
            /// <summary>
            /// Static, so the last selected id is shared by every tree in the process.
            /// </summary>
            public static byte Id;
        }

        public class Tree2Others
        {
            /// <summary>
            /// A single static delegate slot; SetCurrentId does nothing while it is null.
            /// </summary>
            public static Action<byte> RevCurrentIdHandler;

            public static void SetCurrentId(byte b)
            {
                if (RevCurrentIdHandler != null)
                { RevCurrentIdHandler(b); }
            }
        }
    }
}
