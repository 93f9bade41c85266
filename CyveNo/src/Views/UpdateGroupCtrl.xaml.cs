/*
 * Window that renames a group. It checks the typed name, then posts either a cloud-radio group
 * update or a save-group request, depending on the source passed in. The matching response
 * handlers are registered only between Loaded and Unloaded. On success, each handler writes the
 * new name into the shared group dictionary held by its data manager, raises a notify event with
 * that dictionary and closes the window through the UI helper. The starting name and id sit in
 * static fields, so every open instance shares them.
 */
using IModelDataHandle.NetData.CloudEyes;
using System.Collections.Generic;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using CyveNo.Device;
using CyveNo.Function;
using CyveNo.Models.DataModel.TreeView;
using static CyveNo.Models.DataModel.TreeView.AddGroupModel;
using CyveNo.ViewModels;

namespace CyveNo.Views
{
    /// <summary>
    /// UpdateGroupCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateGroupCtrl : System.Windows.Window
    {

        /// <summary>
        /// Static, so each constructor call overwrites it for every open instance; it is also the
        /// value the "unchanged" check compares against.
        /// </summary>
        private static string m_inputGroupName = string.Empty;

        private static string m_inputGroupId = string.Empty;

        /// <summary>
        /// Set only by the three-argument constructor; otherwise it keeps the enum's default, which
        /// sends the click down the save-group path.
        /// </summary>
        private SourceWindows m_SourceWindows;

        /// <summary>
        /// Keeps the name sent with the cloud-radio request, because its response handler receives
        /// only the server response.
        /// </summary>
        private string m_pendingCloudGroupName = string.Empty;
        public UpdateGroupCtrl(string groupName, string groupId)
        {
            InitializeComponent();
            m_inputGroupName = groupName;
            m_inputGroupId = groupId;
            GroupNameTxtBox.Text = m_inputGroupName;
        }

        public UpdateGroupCtrl(string groupName, string groupId, SourceWindows sourceWindows)
        {
            InitializeComponent();
            m_inputGroupName = groupName;
            m_inputGroupId = groupId;
            GroupNameTxtBox.Text = m_inputGroupName;
            m_SourceWindows = sourceWindows;
        }

        /// <summary>
        /// Button 修改按钮
        /// </summary> 
        private void UpdateBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Trimmed, so input that is only whitespace counts as empty and is rejected.
            string inputGroupName = GroupNameTxtBox.Text.Trim();
            if (string.IsNullOrEmpty(inputGroupName))
            {
                MessageBox_Ext.Show("请输入组名");
                return;
            }

            // With an empty stored name, any non-empty input passes this check.
            if (!string.IsNullOrEmpty(m_inputGroupName) && (m_inputGroupName == inputGroupName))
            {
                MessageBox_Ext.Show("组名未改变");
                return;
            }
            //检查特定字符
            if (DeviceTreeFunction.IsContainsSpecailWord(inputGroupName))
            {
                MessageBox_Ext.Show("不能包含特殊字符，请重新输入");
                return;
            }
            var parameters = new Dictionary<string, string>();
            parameters.Add("groupName", inputGroupName);
            // Cloud-radio groups send the id under "id" and keep the name in a field. Other groups
            // send it under "groupId" and pass the name as an extra argument.
            if (m_SourceWindows == SourceWindows.天翼云播)
            {
                parameters.Add("id", m_inputGroupId);
                m_pendingCloudGroupName = inputGroupName;
                HttpMgr.SendPost(S_CloudRadioUpdateGroupInfo._ID, S_CloudRadioUpdateGroupInfo._URL, parameters);

            }
            else
            {
                parameters.Add("groupId", m_inputGroupId);
                // UpdateGroup expects its event argument to be an object array, with the response
                // first and the new name second.
                HttpMgr.SendPost(S_SaveGroup._ID, S_SaveGroup._URL, parameters, inputGroupName);
            }

        }

        /// <summary>
        /// Button 页面关闭按钮
        /// </summary>
        private void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Listeners are tied to Loaded and Unloaded, so a response that arrives after the window
        /// unloads is not handled here.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            EventMgr.AddListener(S_SaveGroup._ID, UpdateGroup);
            EventMgr.AddListener(S_CloudRadioUpdateGroupInfo._ID, CloudRadioUpdateGroup);
        }

        private void Window_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            EventMgr.RemoveListener(S_SaveGroup._ID, UpdateGroup);
            EventMgr.RemoveListener(S_CloudRadioUpdateGroupInfo._ID, CloudRadioUpdateGroup);
        }

        /// <summary>
        /// Returns quietly unless it gets an object array of at least two items holding an
        /// S_SaveGroup and a non-empty name.
        /// </summary>
        private void UpdateGroup(object pArg)
        {
            if (pArg == null)
            {
                return;
            }

            object[] args = pArg as object[];
            if (args != null && args.Length >= 2)
            {
                var data = args[0] as S_SaveGroup;
                var newGroupName = args[1] as string;
                if (data == null || string.IsNullOrEmpty(newGroupName))
                {
                    return;
                }
                data.at = 3;
                TalleViaLogHelper.AddTalleViaLog(data, "70000", S_SaveGroup._URL);
                //url返回错误码处理
                if (data.code != 0)
                {
                    // On a non-zero code the message is shown and the window stays open.
                    CyveNo.ViewModels.NetDataCommon.ShowNetMsg(data);
                    return;
                }
                // Stored before the data check, so a success with no data still makes a repeat
                // click with the same name report "unchanged", while the window stays open.
                m_inputGroupName = newGroupName;
                if (data.data == null)
                {
                    return;
                }
                var groupId = data.data.id.ToString();
                //改变datamgr数据，然后触发改变
                var dicMyGroupItem = GroupDataMgr.GetAllMyGroupDataList();
                // An id missing from the dictionary leaves the data unchanged, but the notify
                // event below still fires with the whole dictionary.
                if (dicMyGroupItem.ContainsKey(groupId))
                {
                    dicMyGroupItem[groupId].groupName = m_inputGroupName;
                }
                //发送通知改变
                EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyMyGroupDataToCtl, dicMyGroupItem);

                // Closing is queued through the UI helper after the notify event has been raised.
                AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更改组名-关闭当前页面", () =>
                 {
                     Close();
                 });
            }
        }

        private void CloudRadioUpdateGroup(object obj)
        {
            var response = obj as S_CloudRadioUpdateGroupInfo;
            response.at = 3;
            TalleViaLogHelper.AddTalleViaLog(response, "70000", S_CloudRadioUpdateGroupInfo._URL);


            // Code -1 shows the server's msg text directly; other non-zero codes go through the
            // shared net-message display.
            if (response.code != 0)
            {
                if (response.code == -1)
                {
                    MessageBox_Ext.Show(response.msg);
                }
                else
                {
                    NetDataCommon.ShowNetMsg(response);
                }

                return;
            }

            // Applied only after a zero code, and always from the name of the latest click.
            m_inputGroupName = m_pendingCloudGroupName;
            if (response.data == null)
            {
                return;
            }


            // The dictionary is keyed by the string form of the returned groupId.
            var groupId = response.data.groupId.ToString();
            //改变datamgr数据，然后触发改变
            var dicMyGroupItem = CloudRadioGroupDataMgr.GetAllMyGroupDataList();
            if (dicMyGroupItem.ContainsKey(response.data.groupId.ToString()))
            {
                // Uses m_inputGroupName, set above to the name sent with this request.
                dicMyGroupItem[response.data.groupId.ToString()].groupName = m_inputGroupName;
            }
            //发送通知改变
            EventMgr.TriggerEvent(CyveNo.Event.EventId.NotifyCloudRadioGroupDataToCtl, dicMyGroupItem);

            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("更新分组", () =>
            {
                // Reloads the cloud-radio group data before closing, which the save-group path
                // does not do.
                CloudRadioGroupDataMgr.RefreshAllMyGroupData();
                Close();

            });
        }

        /// <summary>
        /// 鼠标拖动效果
        /// </summary>
        public void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Holding the left button while moving over the grid drags the borderless window.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
