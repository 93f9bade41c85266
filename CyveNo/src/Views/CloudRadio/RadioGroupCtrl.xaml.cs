/*
 * Hosts a paged radio-group list. The constructor binds a new RadioGroupVM as DataContext,
 * registers it with AddListen, and wires five page-size buttons whose choice sets VM.PageSize and
 * reloads through RefreshOpenNode. GroupNameTxtBox is limited to characters that
 * NetDataCommon.ValidateTxtNumBerOrEnglish accepts by rebuilding its text without the rejected
 * ones after each change. The page-size toggle is unchecked after a choice and whenever its popup
 * closes.
 */
using IModelDataHandle;
using IModelDataHandle.ResponseModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyveNo.Models;
using CyveNo.ViewModels;
using CyveNo.Views.CloudRadio.VM;
using CyveNo.Views.LeftDevicesTreeViews;

namespace CyveNo.Views.CloudRadio
{
    /// <summary>
    /// RadioGroupCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class RadioGroupCtrl : UserControl
    {
        #region Property

        public RadioGroupVM VM
        {
            get { return this.DataContext as RadioGroupVM; }
            set { this.DataContext = value; }
        }
        #endregion
        #region Constructor
        public RadioGroupCtrl()
        {
            InitializeComponent();
            // VM must be set before InitPageSizes, because the page-size commands write to it.
            VM = new RadioGroupVM();
            VM.AddListen(null);

            InitPageSizes();
        }
        #endregion
        #region Method

        private void MyBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        //页面大小
        private void InitPageSizes()
        {
            // Children 0 to 4 of grPageSizes must all be Buttons, or the cast yields null and the
            // assignment throws.
            IconTextButtonModel item = new IconTextButtonModel()
            {
                Text = "每页10条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[0] as Button).DataContext = item;
            
            item = new IconTextButtonModel()
            {
                Text = "每页20条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[1] as Button).DataContext = item;

            item = new IconTextButtonModel()
            {
                Text = "每页30条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[2] as Button).DataContext = item;

            item = new IconTextButtonModel()
            {
                Text = "每页50条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[3] as Button).DataContext = item;

            item = new IconTextButtonModel()
            {
                Text = "每页100条",
                Command = new CommandBase(SelectPageSize)
            };
            (this.grPageSizes.Children[4] as Button).DataContext = item;

            //Popup自身关闭的时候，将选择下一页弹框程序置空
            this.CountEveryPage_Popup.Closed += CountEveryPage_Popup_Closed;
        }
        /// <summary>
        /// Unchecks the toggle when the popup closes without a size being picked.
        /// </summary>
        private void CountEveryPage_Popup_Closed(object sender, EventArgs e)
        {
            this.CountEveryPageBtn.IsChecked = false;
        }
        private void SelectPageSize(object obj)
        {
            this.CountEveryPageBtn.IsChecked = false;
            // obj must be the clicked Button, whose DataContext was set in InitPageSizes.
            IconTextButtonModel btnModel = ((obj as Button).DataContext as IconTextButtonModel);
            this.CountEveryPageBtn.Content = btnModel.Text;
            string countEveryPage = btnModel.Text.Replace("每页", "");

            // "每页50条" loses its prefix and then "条", leaving "50", so PageSize becomes 50 before
            // the list is refreshed.
            VM.PageSize = Convert.ToInt32(countEveryPage.Replace("条", ""));
            VM.RefreshOpenNode(null);
        }

        /// <summary>
        /// 限制用户只能输入数字和英文
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDeviceCode_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!NetDataCommon.ValidateTxtNumBerOrEnglish(this.GroupNameTxtBox.Text))
            {
                e.Handled = false;
            }
        }


        /// <summary>
        /// 避免中文输入被删除掉
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtDeviceCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filtering on text change rather than on key presses also catches pasted text and IME
            // input, which arrive only as text changes.
            string value = this.GroupNameTxtBox.Text;
            // Empty or whitespace-only text is left untouched.
            if (!string.IsNullOrWhiteSpace(value))
            {
                if (!NetDataCommon.ValidateTxtNumBerOrEnglish(value))
                {
                    //在可以允许的范围内选择性的删除
                    string newText = "";
                    for (int i = 0; i < value.Length; i++)
                    {
                        // Each character is validated on its own. For "ab中1" with 中 rejected, "a",
                        // "b" and "1" are kept, giving "ab1".
                        if (NetDataCommon.ValidateTxtNumBerOrEnglish(value[i].ToString()))
                        {
                            newText += value[i].ToString();
                        }
                    }
                    //重置
                    this.GroupNameTxtBox.Text = newText;

                }
            }
        }
        // 小于item左上角距离时就不让dataGrid滚动
        private void DataGrid_Documents_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Handling the request keeps the DataGrid from auto-scrolling a row into view when it
            // is focused or clicked.
            e.Handled = true;
        }


        #endregion
    }
}
