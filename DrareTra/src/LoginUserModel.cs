/*
 * Holds the signed-in user's identity, role, feature flags and settings as static fields shared by
 * the whole program. Init resets them to defaults, and SaveRole records the chosen role in memory,
 * in NetConfig.roleId and in LoginInfo.ini. CreateTable issues the SQL that creates UserTable
 * through the shared SQLite helper.
 */
using System;
using DrareTra.Helpers;

namespace DrareTra
{
    /// <summary>
    /// 用户信息模块
    /// </summary>
    public class LoginUserModel
    {

        /// <summary>
        /// 后台账户id，用于服务器对账共营联网接口调用等使用
        /// </summary>
        public static string userId;

        public static string userName;
        public static string role;
        public static string phone;

        public static bool isManagerRole;//是否企业管理员
        public static int registerRole = 0;// 账号注册来源：0未知，1秒造，2企业云门户，3企业云管理系统',

        /*开通情况*/
        public static int isFaceRecognition;//是否开通人脸识别
        public static int isGroupCall;//是否开通会议
        public static int isCarRecognition;//是否开通车辆识别
        public static int isCarSearch;//是否开通车辆检索
        public static int isInspection;//是否开通巡店
        public static int isKitchen;//是否开通食安厨房
        public static int isRegionalInvasion;//是否开通区域侵入
        public static int isEpitomeTime;//是否开通精华时间
        public static int isCloudRadio;//是否开通云播报
        public static int isFaceSnap;//是否开通快捷抓拍
        public static int isPassengerStatistics;//是否开通客流统计
        /*标签数据*/
        public static int cloudRadio;//是否开通/设置云广播
        public static int authorized;

        /// <summary>
        /// Set by SaveRole together with roleName, and reset to 0 by Init.
        /// </summary>
        public static long roleId = 0;//角色ID
        public static int havMultiRoles = 0;//是否有多角色，0否，1是
        public static int? roleType = null;//权限类型 1:县总 2:财务总监 3:店长/经理 4:运营人员 5:设备主管 6:访客 7:自定义
        public static string roleName;//用户所属角色名称

        public static string entPhone;//企业电话

        public static string ashSetting;//用户配置

        public static long userTableId = 0;


        /// <summary>
        /// Clears identity and role fields to null, 0 or empty, and sets every is* feature flag to
        /// 1. cloudRadio, authorized and ashSetting are not touched, so they keep whatever was set
        /// before.
        /// </summary>
        public  static void Init()
        {
            userId = null;
            userName = null;
            role = null;
            phone = null;
            isManagerRole = false;
            registerRole = 0;
            isFaceRecognition = 1;
            isGroupCall = 1;
            isCarRecognition = 1;
            isCarSearch = 1;
            isInspection = 1;
            isKitchen = 1;
            isRegionalInvasion = 1;
            isEpitomeTime = 1;
            isCloudRadio = 1;
            isFaceSnap = 1;
            isPassengerStatistics = 1;

            roleId = 0;
            havMultiRoles = 0;
            roleType = null;
            roleName = string.Empty;
            entPhone = null;
            userTableId = 0;
        }

        /// <summary>
        /// 登录角色：之后的请求都带上该角色ID(NetConfig.roleId)，并记入 LoginInfo.ini 供下次启动读回
        /// </summary>
        public static void SaveRole(long pRoleId, string pRoleName)
        {
            // Memory is updated first, then the roleId string goes to NetConfig and both values
            // are written to LoginInfo.ini in the application base directory, under sections
            // RoleId and RoleName with keys roleId and roleName.
            roleId = pRoleId;
            roleName = pRoleName;
            Net.NetConfig.roleId = pRoleId.ToString();
            IniHelper ini = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "LoginInfo.ini");
            ini.IniWriteValue("RoleId", "roleId", Net.NetConfig.roleId);
            ini.IniWriteValue("RoleName", "roleName", roleName);
        }

        public static void CreateTable()
        {

            try
            {
                // The statement has no IF NOT EXISTS clause. If ExecuteNonQuery throws, for
                // example because UserTable already exists, the message is only written to the
                // console.
                SQLiteHelper.GetInstance().ExecuteNonQuery("CREATE TABLE  UserTable (Id integer PRIMARY KEY AUTOINCREMENT,phone  varchar(20) ,roleId integer  )");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }


    }
}
