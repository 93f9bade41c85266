/*
 * Holds the user profile from getUserInformation as flat fields on the reply; RuleJson gives a
 * shape for one setting of the ruleJson string, which arrives as text and has to be parsed on its
 * own.
 */
using IModelDataHandle.ResponseModel;
using System;

namespace IModelDataHandle.NetData.CloudEyes
{
    public class S_GetUserInformation : NetDataBase
    {
        public S_GetUserInformation()
        {
        }
        //cmd id
        public static String _ID = "getUserInformation";
        //电信云眼的任务处理请求url
        public static String _URL = _proURLs + "/user/getUserInformation";

        public String result;
        public String userId;       //1用户账户，106用户不存在
        public String userName;     //用户名称
        /// <summary>
        /// Nullable, so a missing value can be told apart from 0.
        /// </summary>
        public int? roleType;       //用户类型 
        public String role;         //用户角色类型缩进参考定义
        public string phone;        //电话号码
        public int? selfDevClient;  //自定义设备标识 所属出入口(1大员工入口)
        public int? userType;       //客户类型 6 行业用户 7 个人客户
        /// <summary>
        /// A plain long, so if never set it stays 0.
        /// </summary>
        public long roleId;
        public int havMultiRoles;   //是否拥有多角色 1是
        public string ruleJson;     //下属权限配置json字符串
        public string logoutFlag;   //logout，“true:有 null:没有”。
    }
    public class RuleJson
    {
        public string ashSetting;
    }
}
