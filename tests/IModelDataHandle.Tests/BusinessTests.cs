/*
 * Calls the business layer through its factories and checks both what comes back, directly or
 * through EventMgr, and the method, path and parameters LocalCloud recorded for the request. Each
 * test runs its body inside Cloud.Run, which passes any inline data as the object array a, and
 * sets the canned answer with LocalCloud.Answer before making the call. The factories are checked
 * by reflection, and NetModelRegister.Init is checked to bind each answer id to its model type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DrareTra;
using DrareTra.Helpers;
using DrareTra.Net;
using IFactory;
using IModelDataHandle.NetData.AlroRen;
using IModelDataHandle.NetData.CloudEyes;
using IModelDataHandle.RequestModel;
using Xunit;

namespace IModelDataHandle.Tests
{
    /// <summary>The business calls through the factories, answered by the local cloud.</summary>
    public class BusinessTests
    {
        /// <summary>
        /// The rows expect a pass for code 0 with result 1 and for code 10521 with result 2, and a
        /// fail for result 0 or code 500.
        /// </summary>
        [Theory]
        [InlineData(0, "1", true)]
        [InlineData(10521, "2", true)]
        [InlineData(0, "0", false)]
        [InlineData(500, "1", false)]
        public void Login_ChecksUserRegistration(int pCode, string pResult, bool pRegistered)
        {
            Cloud.Run(a =>
            {
                // The answer is built from the row, for example {"code":10521,"result":"2"} for
                // the second row.
                LocalCloud.Answer(r => "{\"code\":" + a[0] + ",\"result\":\"" + a[1] + "\"}");
                HttpMgr.accessToken = "token-reg";

                Assert.Equal((bool)a[2], LoginFactory.Create("Pro").checkLoginUserRegister());

                // Single also asserts that exactly one request was made, and that it carried the
                // access token as a parameter.
                var _request = LocalCloud.Requests.Single();
                Assert.Equal("/user/getUserRegister", _request.Path);
                Assert.Equal("token-reg", _request.Params["accessToken"]);
            }, pCode, pResult, pRegistered);
        }

        [Fact]
        public void Main_UserInformationArrivesAsBoundType()
        {
            Cloud.Run(a =>
            {
                LocalCloud.Answer(r => "{\"code\":0,\"userId\":\"u-7\",\"userName\":\"Ann\",\"roleType\":2,\"phone\":\"13800001234\"}");
                HttpMgr.accessToken = "token-info";

                // No extra argument is passed, so Await yields the model itself rather than an
                // object array.
                var _info = Assert.IsType<S_GetUserInformation>(LocalCloud.Await("GetUserInformation", () => MainFactory.Create("Pro").getUserInformation()));

                Assert.Equal("Ann", _info.userName);
                Assert.Equal(2, _info.roleType);
                Assert.Equal("13800001234", _info.phone); // LoginWindow.CheckUserInformation fills the login's phone from it
                var _request = LocalCloud.Requests.Single();
                Assert.Equal("GET", _request.Method);
                Assert.Equal("/user/getUserInformation", _request.Path);
                Assert.Equal("token-info", _request.Params["accessToken"]);
            });
        }

        [Fact]
        public void MsgAlarm_AlarmListIsSentAndParsed()
        {
            Cloud.Run(a =>
            {
                LocalCloud.Answer(r => "{\"code\":0,\"data\":[{\"deviceCode\":\"D9\",\"name\":\"door\",\"time\":\"2024-01-02 03:04:05\"}]}");
                LoginUserModel.phone = "13800000000";

                var _args = (object[])LocalCloud.Await("GetMsgAlarmPageList", () => MsgAlarmFactory.Create("Pro").getMsgAlarmPageList(
                    new ReqGetAlarmAIMessageModel { pageNo = "2", pageSize = "20", deviceCode = "D9", startTime = "2024-01-01", endTime = "2024-01-03", IsHisData = true }));

                var _answer = Assert.IsType<S_GetAlarmMessage_Pro>(_args[0]);
                Assert.Equal("door", _answer.data.Single().name);
                // The second callback argument is the IsHisData value from the request model, true
                // here.
                Assert.Equal(true, _args[1]);
                var _request = LocalCloud.Requests.Single();
                Assert.Equal("POST", _request.Method);
                Assert.Equal("/gw/pushpro/device/getAlarmMessage", _request.Path);
                // The phone comes from LoginUserModel.phone, since the request model sets none.
                Assert.Equal("13800000000", _request.Params["phone"]);
                Assert.Equal("2", _request.Params["pageNo"]);
                Assert.Equal("2024-01-03", _request.Params["endTime"]);
            });
        }

        [Fact]
        public void ListenedForAnswer_ArrivesAsItsModel()
        {
            Cloud.Run(a =>
            {
                LocalCloud.Answer(r => "{\"code\":0,\"data\":[{\"dictValue\":\"Cloud Eye\"}]}");

                // As FreeSignOnManager.GetAppDict asks for the application name.
                var _dict = Assert.IsType<S_GetDict>(LocalCloud.Await(S_GetDict._ID, () => HttpMgr.SendGet(S_GetDict._ID, S_GetDict._URL,
                    new Dictionary<string, string> { { "dictField", "appName" }, { "dictKey", "pc" } })));

                Assert.Equal("Cloud Eye", _dict.data[0].dictValue);
            });
        }

        [Fact]
        public void UploadAndTelemetryAddresses_ComeFromTheSettings()
        {
            Cloud.Run(a =>
            {
                LocalCloud.Answer(r => "{\"code\":0}");
                LoginUserModel.phone = "13800000000";
                string _zip = Path.GetTempFileName();

                // Init runs before logging; the asserted order shows the log action going to
                // /collect and the zip upload to /upload, both on the local cloud.
                TalleViaLogHelper.Init();
                LocalCloud.Await(S_PeltaroPCMsg._ID, () => TalleViaLogHelper.AddTalleViaLogByAction("10001", "login"));
                LocalCloud.Await(S_UploadFile._ID, () => HttpMgr.SendPostByLog(S_UploadFile._ID, S_UploadFile._URL, _zip));

                File.Delete(_zip);
                Assert.Equal(new[] { "/collect", "/upload" }, LocalCloud.Requests.Select(r => r.Path));
            });
        }

        [Fact]
        public void Factories_GiveProClassOnlyForPro()
        {
            var _factories = typeof(LoginFactory).Assembly.GetTypes().Where(t => t.Name.EndsWith("Factory")).ToList();
            // Exactly 17 factory types are expected, so adding or removing a factory means
            // changing this count.
            Assert.Equal(17, _factories.Count);
            foreach (Type _factory in _factories)
            {
                MethodInfo _create = _factory.GetMethod("Create");
                // Each Create must give a Pro class for "Pro" and null for any other name,
                // including "pro", so the match is case-sensitive.
                object _pro = _create.Invoke(null, new object[] { "Pro" });
                Assert.IsAssignableFrom(_create.ReturnType, _pro);
                Assert.StartsWith("IBusinessHandle.ProBusiness.Pro", _pro.GetType().FullName);
                Assert.Null(_create.Invoke(null, new object[] { "Pub" }));
                Assert.Null(_create.Invoke(null, new object[] { "pro" }));
            }
        }

        [Fact]
        public void NetModelRegister_BindsEachIdToItsType()
        {
            Cloud.Run(a =>
            {
                NetModelRegister.Init();

                Assert.Equal(typeof(S_GetUserRegister), HttpMgr.GetEventObjectType(S_GetUserRegister._ID));
                Assert.Equal(typeof(S_GetAlarmMessage_Pro), HttpMgr.GetEventObjectType(S_GetAlarmMessage_Pro._ID));
                // After Init, an id bound nowhere resolves to NetDataBase, the fallback type for
                // unbound ids.
                Assert.Equal(typeof(NetDataBase), HttpMgr.GetEventObjectType("notBoundAnywhere"));
                // The answers CyveNo listens for and casts.
                foreach (Type _model in new[] { typeof(S_GetDict), typeof(S_GetTokenByTokenCode), typeof(S_GetDeviceConfig2), typeof(S_GetNetInfo),
                    typeof(S_GetDeviceAbility2), typeof(S_GetAiProRegionDeviceCount), typeof(S_GetAiProRegions), typeof(S_GetAiProRegionDevices),
                    typeof(S_GetAllCityList), typeof(S_GetCusVoiceAndCurVoice), typeof(S_GetCusVoiceUrl), typeof(S_UpdateCurVoice), typeof(S_GetDevicemediaImg),
                    typeof(S_GetTroopVideoSecurityCode_Pro), typeof(NetData.S_RebootDevice), typeof(NetData.CloudEyes.IOT.S_GetIotSnapImg) })
                {
                    // Each model's static _ID field is read by reflection and must map back to
                    // that same model.
                    Assert.Equal(_model, HttpMgr.GetEventObjectType((string)_model.GetField("_ID").GetValue(null)));
                }
            });
        }
    }
}
