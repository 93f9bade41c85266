/*
 * Tree node for a checkbox list with tri-state checks that cascade both ways, plus a selection
 * that publishes a numeric id. Setting IsChecked pushes a definite value down through every
 * descendant, then asks the parent to recompute its state from its children, which repeats up to
 * the root. Selecting a node turns its name into the shared Common.Id and forwards it through the
 * static Tree2Others handler. CreateTreeWithChildre links nodes and sets Parent before the check
 * value, so the upward recompute can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using DrareTra.Helpers;

namespace CyveNo.Models
{
    /// <summary>
    /// 列表和树形数据
    /// </summary>
    public class MyTree : NotifyPropertyBase
    {
        #region Properties

        public MyTree Parent { get; set; }

        public List<MyTree> Children { get; set; }

        string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string _ddns;
        public string ddns
        {
            get
            {
                return _ddns;
            }
            set
            {
                _ddns = value;
                OnPropertyChanged("ddns");
            }
        }

        public string _uid;
        public string uid
        {
            get
            {
                return _uid;
            }
            set
            {
                _uid = value;
                OnPropertyChanged("uid");
            }
        }

        public string _userName;
        public string userName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                OnPropertyChanged("userName");
            }
        }

        public string _password;
        public string password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged("password");
            }
        }
        #endregion

        /// <summary>
        /// Each node builds its own default icon from the skin directory prefix when it is created.
        /// </summary>
        public System.Windows.Media.ImageSource _iconSource = new BitmapImage(new Uri(SkinHelper.getDirecotryPrefix() + "/iCON_Home_normal.png", UriKind.RelativeOrAbsolute));
        public System.Windows.Media.ImageSource IconSource
        {
            get { return _iconSource; }
            set
            {
                _iconSource = value;
                OnPropertyChanged("IconSource");
            }
        }

        public MyTree(string name)
        {
            Name = name;
            // Only this constructor creates the Children list; a node from the parameterless
            // constructor has null Children, so CreateTreeWithChildre cannot add to it until a
            // list is assigned.
            Children = new List<MyTree>();
        }

        public MyTree()
        {

        }

        #region Command Properties
        /// <summary>
        /// 主要是用户前台设置该节点是否选择 使checkbox可选
        /// </summary>
        public System.Nullable<bool> _isChecked;
        public System.Nullable<bool> IsChecked
        {
            get { return _isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        void SetIsChecked(System.Nullable<bool> value, bool checkedChildren, bool checkedParent)
        {
            // Returning on an unchanged value ends the cascade, since a node that already holds
            // the value has nothing to pass on.
            if (_isChecked == value)
                return;

            _isChecked = value;
            // A null (indeterminate) value is not pushed down, and children get false for
            // checkedParent so they do not each recompute this node while it is still being set.
            if (checkedChildren && value.HasValue && Children != null)
            {
                Children.ForEach(ch => ch.SetIsChecked(value, true, false));
            }

            if (checkedParent && Parent != null)
            {
                Parent.CheckParentCheckState();
            }

            this.SetProperty(x => x.IsChecked);
        }

        void CheckParentCheckState()
        {
            #region 树节点级联选中处理逻辑
            bool? tmp = null;

            // Starts from the first child's state and becomes null once any child differs; for
            // example true,true gives true, true,false,true gives null, and no children gives
            // null.
            for (int i = 0; i < Children.Count(); i++)
            {
                bool? result = Children[i].IsChecked;

                if (i == 0)
                {
                    tmp = result;
                }
                else
                {
                    if (tmp != result)
                    {
                        tmp = null;
                    }
                }
            }

            // Passes false for checkedChildren so the computed state is not pushed back onto the
            // children, while still climbing to this node's own parent.
            SetIsChecked(tmp, false, true);
            #endregion
        }
        #endregion

        #region Help Properties
        /// <summary>
        /// 用户选中某项菜单是否关联其它按钮可用
        /// </summary>
        bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                this.SetProperty(x => x.IsChecked);

                if (_isSelected)
                {
                    SelectedTreeItem = this;

                    // Any other name must parse as a byte (0 to 255) or byte.Parse throws; a node
                    // named "12" sets Common.Id to 12 and passes 12 to the handler.
                    if (SelectedTreeItem.Name == "测试")
                    {
                        Common.Id = 0;
                        Tree2Others.SetCurrentId(Common.Id);
                    }
                    else
                    {
                        Common.Id = byte.Parse(SelectedTreeItem.Name);
                        Tree2Others.SetCurrentId(Common.Id);
                    }
                }
                else
                {
                    SelectedTreeItem = null;
                }
            }
        }

        public MyTree SelectedTreeItem { get; set; }

        #endregion

        public void CreateTreeWithChildre(MyTree children, System.Nullable<bool> isChecked)
        {
            this.Children.Add(children);

            children.Parent = this;

            // Because Parent is already set, this cascades the value through the new child's
            // subtree and then recomputes this node from all of its children.
            children.IsChecked = isChecked;
        }

        public class Common
        {
            /// <summary>
            /// Static, so one id is shared by every node in every tree.
            /// </summary>
            public static byte Id;
        }


        #region Comm
        public class Tree2Others
        {
            public static Action<byte> RevCurrentIdHandler;
            public static void SetCurrentId(byte b)
            {
                if (RevCurrentIdHandler != null)
                {
                    RevCurrentIdHandler(b);
                }
            }
        }
        #endregion
    }
}
