/*
 * Loads the signed-in user's roles for role selection. The singleton's constructor subscribes
 * CallBackRoleList to the S_GetUserRoles event and sends the GET request, and the callback
 * rebuilds RoleList from the response. Each entry becomes a RoleModel with its type normalized,
 * its current-role flag set against LoginUserModel.roleId, and any company phone masked for
 * display. DisposeInstance unsubscribes and clears the instance, so the next GetInstance sends a
 * fresh request.
 */
using IModelDataHandle.NetData.CloudEyes;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using DrareTra;
using DrareTra.Event;
using DrareTra.Net;
using CyveNo.ViewModels;

namespace CyveNo.ViewModels
{
    public class RoleModel : ViewModelBase
    {
        /// <summary>
        /// 角色 根据后台返回信息确定
        /// </summary>
        public long RoleId { get; set; }
        /// <summary>
        /// 角色名称（显示用）
        /// </summary>
        public string RoleName { get; set; }
        /// <summary>
        /// 角色类型：0-通用角色  1-企业用户(需要显示企业名)  2-测试用户(需要显示公司名)  4同镜企业用户
        /// </summary>
        public int RoleType { get; set; }
        /// <summary>
        /// 企业公司名
        /// </summary>
        public string EntPhone { get; set; }
        /// <summary>
        /// True only when the role came back with a non-empty company phone to show.
        /// </summary>
        public bool IsShow { get; set; }
        private bool _isCurrentRole;
        /// <summary>
        /// 当前选择角色
        /// </summary>
        public bool IsCurrentRole
        {
            get => _isCurrentRole;
            set { _isCurrentRole = value; OnPropertyChanged(() => this.IsCurrentRole); }
        }
    }
    public class MultiRoleVM : ViewModelBase
    {
        private static MultiRoleVM instance;
        /// <summary>
        /// 角色集合
        /// </summary>
        public ObservableCollection<RoleModel> RoleList
        {
            get
            {
                return _roleList;
            }
            set
            {
                _roleList = value;OnPropertyChanged(() => this.RoleList);
            }
        }

        /// <summary>
        /// Read each time the list is rebuilt; when false, no role is marked as current.
        /// </summary>
        public bool isShowCurrentRole = true;
        /// <summary>
        /// 进行登录按钮是否设置为可用，操作人员需要选择角色以后才可以点击登录按钮进入平台
        /// </summary>
        private bool isLoginEnabled;
        public bool IsLoginEnabled
        {
            get
            {
                return isLoginEnabled;
            }
            set
            {
                isLoginEnabled = value;
                OnPropertyChanged(() => this.IsLoginEnabled);
            }
        }

        private ObservableCollection<RoleModel> _roleList = new ObservableCollection<RoleModel>();
        private MultiRoleVM()
        { 
            EventMgr.AddListener(S_GetUserRoles._ID, CallBackRoleList);
            HttpMgr.SendGet(S_GetUserRoles._ID, S_GetUserRoles._URL);
        }
        public static MultiRoleVM GetInstance()
        {
            if (MultiRoleVM.instance == null)
            {
                MultiRoleVM.instance = new MultiRoleVM();
            }
            return MultiRoleVM.instance;
        }
        public static void DisposeInstance()
        {
            if (MultiRoleVM.instance == null)
            {
                return;
            }
            // The listener is removed before disposal, so later responses are not routed to the
            // discarded instance.
            EventMgr.RemoveListener(S_GetUserRoles._ID, MultiRoleVM.instance.CallBackRoleList);
            MultiRoleVM.instance.Dispose();
            MultiRoleVM.instance = null;
        }
        private void CallBackRoleList(object pArg)
        {
            // A null response, one of the wrong type or one with null data is ignored. A nonzero
            // code only shows the server message through NetDataCommon and leaves the list as it
            // was.
            if (pArg == null)
                return;
            S_GetUserRoles datas = (pArg as S_GetUserRoles);
            if (datas == null)
                return;
            if (datas.code != 0)
            {
                NetDataCommon.ShowNetMsg(datas);
                return;
            }
            if (datas.data == null)
                return;
            
            // 角色列表增加"所属企业"功能。
            
            AsyncExecuteUIHelper.AsyncExecuteAppUIInvoke("展示用户角色列表", () =>
            {
                // Cleared first, so each response replaces the list instead of adding to it.
                RoleList.Clear();
                foreach (var item in datas.data)
                {
                    // Roles of type 6 are left out entirely.
                    if (item.roleType == 6)
                    {
                        continue;
                    }
                    RoleModel rm = new RoleModel
                    {
                        RoleName = item.roleName,
                        RoleId = item.roleId,
                        RoleType = item.roleType,
                        EntPhone = null,
                        IsShow = false
                    };
                    // Types 1, 2 and 4 are kept; any other type, such as 3 or 5, is shown as the
                    // general type 0.
                    if(rm.RoleType != 1 && rm.RoleType != 2 && rm.RoleType != 4)
                    {
                        rm.RoleType = 0;
                    }
                   
                    // Marks the role matching LoginUserModel.roleId, but only while
                    // isShowCurrentRole is true.
                    rm.IsCurrentRole = item.roleId == LoginUserModel.roleId && isShowCurrentRole == true ? true : false;
                    if(item.entPhone != null && item.entPhone != "")  // 如果对方企业注册时，填写了企业信息，才会有这个值
                    {
                        // The regex masks the middle four digits of any run of eleven: 12345678901
                        // becomes 123****8901, and then a fixed suffix is appended. Text with no
                        // run of eleven digits passes through unmasked. The same value is written
                        // to LoginUserModel.entPhone, so when several roles carry a phone, the
                        // last one processed wins.
                        LoginUserModel.entPhone= rm.EntPhone = Regex.Replace(item.entPhone,@"(\d{3})\d{4}(\d{4})","$1****$2")+"的企业";
                        rm.IsShow = true;
                    }
                    RoleList.Add(rm);
                }
            });
        }

    }
}
