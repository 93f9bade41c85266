/*
 * Wraps the native push client JpushDll as a process-wide singleton. It initializes the client,
 * keeps its message loop running, manages the user's alias and turns incoming push messages into
 * app events. CallBackNotifyConnectJpushReleaseMsg runs one-time init on a background task, starts
 * runLoop on its own thread, waits for isRunLoopDone, clears the alias and then sets
 * isDeleteOtherName. JpushSubscribeMsg polls that flag for about ten seconds at most before it
 * sets the user's alias, so the alias is set only after the clearing step or after the wait runs
 * out. Native callbacks arrive in MsgProcCallBackFunc, which moves to the UI thread, parses the
 * JSON and raises EventMgr events or opens an IoT popup.
 */
using IModelDataHandle;
using IModelDataHandle.NetData.CloudEyes.AlertInfo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DrareTra;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using TELNERIO.Jpush;
using CyveNo.Function;
using CyveNo.Models.DataModel.MsgCenter.MsgMove;
using CyveNo.Views;
using CyveNo.Views.IOT;
using static CyveNo.Views.MessageSend.VM.MessageBoxBarVM;
using CyveNo.Event;

namespace CyveNo.JPush
{
    public class JPushMgr
    {

        /// <summary>
        /// Delegates handed to native code are kept in fields so the garbage collector does not
        /// reclaim them while JpushDll may still call them. Both are created in the constructor and
        /// registered in runLoop.
        /// </summary>
        private JpushDll.MsgProcCallBackFunc JpushMsgCallBack;


        private JpushDll.TagAliasCallBackFunc JpushTagaliasCallBack;

        /// <summary>
        /// volatile plus the lock in Instance gives double-checked creation. The first check skips
        /// locking once the instance exists, and the second stops two threads that both saw null
        /// from each creating one.
        /// </summary>
        private static volatile JPushMgr _instance = null;


        private static readonly object InstanceLock = new object();

        /// <summary>
        /// These flags are written and read from different background threads. isRunLoopDone is set
        /// by runLoop, isDeleteOtherName is set after the alias is cleared, and isInit guards
        /// one-time init. createData records whether the jpush folder was created, and it also
        /// decides which setAlias result counts as done in JpushSubscribeMsg.
        /// </summary>
        private bool isRunLoopDone = false;
        private bool isDeleteOtherName = false;
        private bool isInit = false;
        private bool createData = false;
        public JPushMgr()
        {
            // The constructor only wraps the two instance methods in delegates. Nothing is
            // registered with JpushDll until runLoop runs.
            JpushMsgCallBack = new JpushDll.MsgProcCallBackFunc(MsgProcCallBackFunc);
            JpushTagaliasCallBack = new JpushDll.TagAliasCallBackFunc(TagAliasCallBackFunc);
        }

        public static JPushMgr Instance()
        {
            if (_instance == null)
            {
                lock (InstanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new JPushMgr();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Runs on the thread started by CallBackNotifyConnectJpushReleaseMsg. Both callbacks are
        /// registered before JpushDll.runLoop is entered, so the handlers are in place for anything
        /// the loop delivers.
        /// </summary>
        public void runLoop()
        {


            JpushDll.setTagAliasCallback(JpushTagaliasCallBack);
            JpushDll.setMsgCallback(JpushMsgCallBack);


            //需注册的回调函数

            TELNERIO.Jpush.JpushDll.runLoop();
            System.Threading.Thread.Sleep(100);
            // Set only after JpushDll.runLoop has returned and a further 100 ms sleep. The wait
            // loop in CallBackNotifyConnectJpushReleaseMsg polls this flag and does not continue
            // until it is true.
            isRunLoopDone = true;

        }

        /// <summary>
        /// Receives tag and alias results from JpushDll. The data is not read, and 0 is always
        /// returned.
        /// </summary>
        public int TagAliasCallBackFunc([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] data, int size)
        {

            return 0;

        }


        //订阅
        public void JpushSubscribeMsg()
        {
            
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("消息通知内容订阅", () =>
            {
                int count = 1;
                // Waits for CallBackNotifyConnectJpushReleaseMsg to clear the old alias, polling
                // every 500 ms. count is tested after it is incremented, so the loop gives up
                // after 20 sleeps (about 10 s) with count at 21, even if the flag never turns
                // true.
                while(!isDeleteOtherName)
                {
                    System.Threading.Thread.Sleep(500);
                    LogHelper.WriteLog("消息通知内容正在尝试解订阅！【" + count + "】", LogType.ErrorPush);
                    count++;
                    if (count > 20)
                        break;
                }

                // A tracking record with behaviorId 10002 is sent after the first setAlias call
                // and again after every retry. Each record carries the latest result in aliasCode.
                JpushAliasTalleVia jpushAliasTalleVia = new JpushAliasTalleVia();
                jpushAliasTalleVia.behaviorId = "10002";
                jpushAliasTalleVia.behaviorName = "设置极光别名";
                // The alias is vcp_alert_ followed by the user id, encoded as UTF-8 with a
                // trailing zero byte so the native side gets a terminated string. For user id 42
                // the bytes spell vcp_alert_42 and then a 0.
                int rt = JpushDll.setAlias(Encoding.UTF8.GetBytes("vcp_alert_" + LoginUserModel.userId + "\0"));
                LogHelper.WriteLog("消息通知内容初次订阅的状态：" + rt, LogType.ErrorPush);
                jpushAliasTalleVia.alias = "vcp_alert_" + LoginUserModel.userId;
                jpushAliasTalleVia.aliasCode = rt;
                TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpushAliasTalleVia));
                int errorCount = 5;
                // Which result ends the retries depends on createData. If the jpush folder was
                // created, only 0 does; otherwise only -899 does. errorCount allows 5 retries 1 s
                // apart, so setAlias runs at most 6 times in all.
                while (createData ? rt != 0 : rt != -899)
                {
                    if (errorCount < 1)
                        break;
                    errorCount--;
                    System.Threading.Thread.Sleep(1000);
                    rt = JpushDll.setAlias(Encoding.UTF8.GetBytes("vcp_alert_" + LoginUserModel.userId + "\0"));
                    jpushAliasTalleVia.alias = "vcp_alert_" + LoginUserModel.userId;
                    jpushAliasTalleVia.aliasCode = rt;
                    TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpushAliasTalleVia));
                    // count carries on from the wait loop above, so the retry number in this log
                    // starts where the polling stopped.
                    LogHelper.WriteLog("消息通知内容订阅的错误状态：【" + rt + "】 开始重试：" + count, LogType.ErrorPush);
                    count++;
                }
                LogHelper.WriteLog("消息通知内容订阅的状态：" + rt, LogType.ErrorPush);
                // Success is logged only for 0. When the loop stops on -899 or after the last
                // retry, only the status line above is written.
                if (0 == rt)
                {
                    LogHelper.WriteLog("消息通知内容订阅成功", LogType.ErrorPush);
                }

            }, 1000);
            // Written as soon as the work is handed to AsyncExecuteHelper, not after setAlias has
            // succeeded.
            LogHelper.WriteLog("消息通知内容订阅的id：vcp_alert_" + LoginUserModel.userId, LogType.ErrorPush);


        }

        public void CallBackNotifyConnectJpushReleaseMsg()
        {
            LogHelper.WriteLog("订阅 消息推送isInit:" + isInit, LogType.ErrorPush);
            AsyncExecuteHelper.AsyncExecuteWaitForSeconds("消息通知注册", () =>
            {
                int count = 1;
                // The init block runs only while isInit is false. Later calls go straight to
                // waiting for runLoop and clearing the alias.
                if (!isInit)
                {

                    LogHelper.WriteLog("初始化jpush", LogType.ErrorPush);
                    
                    try
                    {
                        // Only IOException is caught. createData records the outcome, and that
                        // outcome later changes the success test in JpushSubscribeMsg.
                        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "/jpush");
                        createData = true;
                    }
                    catch (IOException e)
                    {
                        createData = false;
                        LogHelper.WriteLog("消息通知创建文件夹错误：" + e, LogType.Error);
                    }
                    // isInit is set before init is attempted, so a later call made while this one
                    // is still running skips the init branch.
                    isInit = true;
                    //J-PUSH初始化
                    if (System.Configuration.ConfigurationManager.AppSettings["BASEURL"].ToString() != "service.example")
                    {
                        // The connect address is chosen from the BASEURL app setting. Like every
                        // string passed to JpushDll in this class, it is a UTF-8 byte array ending
                        // in a zero byte.
                        JpushDll.addConnectAddress(System.Text.Encoding.UTF8.GetBytes("push-test.example\0"), 3000);
                    }
                    else
                    {
                        JpushDll.addConnectAddress(System.Text.Encoding.UTF8.GetBytes("push.example\0"), 3000);
                    }
                    // The value comes from NetConfig and is converted into a zero-terminated UTF-8
                    // array, like the other init arguments.
                    string APPSECRET = NetConfig.jpushDecryptAppsecret;
                    byte[] appKeyByte = System.Text.Encoding.UTF8.GetBytes(APPSECRET + "\0");
                    byte[] packageName = System.Text.Encoding.UTF8.GetBytes("com.example.app.pro\0");
                    // clientdb is the startup folder plus jpush with a trailing separator, passed
                    // to init as a zero-terminated path.
                    String DirVcbDb = System.Windows.Forms.Application.StartupPath + "\\jpush\\";
                    Console.WriteLine(DirVcbDb);
                    byte[] clientdb = System.Text.Encoding.UTF8.GetBytes(DirVcbDb + "\0");

                    JpushInitTalleVia jpushInit = new JpushInitTalleVia();
                    jpushInit.behaviorId = "10001";
                    jpushInit.behaviorName = "极光初始化";
                    // A result of 0 counts as success. Any other value starts up to 5 more init
                    // calls with no delay between them. Before each call, a tracking record with
                    // connectStatus 2 and an empty registrationId is sent and isInit is cleared.
                    int v = JpushDll.init(appKeyByte, packageName, clientdb);
                    if (v == 0)
                    {
                        jpushInit.connectStatus = 1;
                    }
                    else
                    {
                        int initErrorCount = 5;
                        while (v != 0)
                        {
                            if (initErrorCount < 1)
                                break;
                            initErrorCount--;
                            jpushInit.connectStatus = 2;
                            jpushInit.registrationId = "";
                            isInit = false;
                            TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpushInit));
                            v = JpushDll.init(appKeyByte, packageName, clientdb);
                        }
                        jpushInit.connectStatus = 1;
                    }

                    // getRegistrationID writes into a 32-byte buffer that is decoded in full. On a
                    // non-zero result the call is retried up to 5 more times, with the same buffer
                    // and no delay.
                    byte[] buf = new byte[32];
                    v = JpushDll.getRegistrationID(buf);
                    string reg = System.Text.Encoding.UTF8.GetString(buf);
                    if (v == 0)
                    {
                        jpushInit.registrationId = reg;
                    }
                    else
                    {
                        int regErrorCount = 5;
                        while (v != 0)
                        {
                            if (regErrorCount < 1)
                                break;
                            regErrorCount--;
                            jpushInit.registrationId = "";
                            TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpushInit));
                            v = JpushDll.getRegistrationID(buf);
                            reg = System.Text.Encoding.UTF8.GetString(buf);
                        }
                        jpushInit.registrationId = reg;

                    }
                    // One final tracking record carries the init status and the registration id
                    // that was read last.
                    TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpushInit));
                    Console.WriteLine("regid:" + reg);

                    LogHelper.WriteLog("regid:" + reg, LogType.ErrorPush);



                    // Started only on the first pass, when isInit was false. Later calls just wait
                    // for isRunLoopDone.
                    Thread thread = new Thread(runLoop);

                    //启动线程

                    thread.Start();

                }

                //等待runLoop做回调后，说明初始化完成
                while (!isRunLoopDone)
                {
                    // First and later calls both wait here. The poll runs every 200 ms with no
                    // limit and writes a log line on each pass.
                    System.Threading.Thread.Sleep(200);
                    LogHelper.WriteLog("消息通知内容正在执行runLoop！", LogType.ErrorPush);
                }

                JpushAliasTalleVia jpushAliasTalleVia = new JpushAliasTalleVia();
                jpushAliasTalleVia.behaviorId = "10003";
                jpushAliasTalleVia.behaviorName = "删除极光别名";
                jpushAliasTalleVia.alias = "";
                // The tracking record labels this call as alias deletion (behaviorId 10003). The
                // call passes only a zero byte and is retried up to 5 more times, 1 s apart, until
                // it returns 0.
                int rt = JpushDll.setAlias(Encoding.UTF8.GetBytes("\0"));
                jpushAliasTalleVia.aliasCode = rt;
                LogHelper.WriteLog("消息通知内容初次解订阅的状态：" + rt, LogType.ErrorPush);
                TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpushAliasTalleVia));
                int errorCount = 5;
                while (rt != 0)
                {
                    if (errorCount < 1)
                        break;
                    errorCount--;
                    LogHelper.WriteLog("消息通知解订阅JpushDll.setAlias失败【" + rt + "】重试：" + count + "次", LogType.ErrorPush);
                    System.Threading.Thread.Sleep(1000);

                    rt = JpushDll.setAlias(Encoding.UTF8.GetBytes("\0"));
                    jpushAliasTalleVia.aliasCode = rt;
                    TalleViaLogHelper.SendJpushTalleViaLog(JsonHelper.JsonSerializerByObj(jpushAliasTalleVia));

                }

                // Set after the retries whatever rt ended as. This releases the wait loop in
                // JpushSubscribeMsg.
                isDeleteOtherName = true;
                LogHelper.WriteLog("消息通知内容解订阅成功", LogType.ErrorPush);
            }
            , 10);

        }




        /// <summary>
        /// 异步接收消息 透传，必须重写 不会弹窗 消息接收事件
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public int MsgProcCallBackFunc([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] msg, int size)
        {
            try
            {
                string messageText = System.Text.Encoding.UTF8.GetString(msg);


                // Off the UI thread, the method re-runs itself synchronously on the dispatcher
                // with the same bytes and returns 0 once that run finishes. The text decoded above
                // on this thread is then not used.
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        MsgProcCallBackFunc(msg, size);
                    });
                    return 0;
                }

                Console.WriteLine("消息通知内容：" + messageText);
                LogHelper.WriteLog("消息通知内容：" + messageText, LogType.ErrorPush);

                // The JSON has two shapes. The top-level extras drives the first two branches,
                // while ordinary alerts are read from m_content.n_extras.
                jpushMsg jpushmsg = JsonHelper.JsonDeserializeByObj<jpushMsg>(messageText);

                // alertType -1 raises NotifyUploadLog with no payload and returns before
                // videoWindow is looked at.
                if (jpushmsg.extras.alertType == -1)//更改标签或者别名的消息推送 消息推送 退出登录
                {
                    EventMgr.TriggerEvent(EventId.NotifyUploadLog, null);

                    return 0;
                }
                else if (jpushmsg.extras.videoWindow)
                {

                    //弹出视频窗口观看
                    MsgMoveModel msgModel = new MsgMoveModel();
                    // Video alerts are mapped from the top-level extras, including the play URL
                    // and the IoT device fields. IsVideoWindow is copied from a flag that is true
                    // on this branch.
                    msgModel.msgId = jpushmsg.extras.alertId;
                    msgModel.MsgType = jpushmsg.extras.alertType;
                    msgModel.DateTime = jpushmsg.extras.alertTime;
                    msgModel.createTime = jpushmsg.extras.alertTime;
                    msgModel.MsgTypeName = jpushmsg.extras.detailMsg;
                    msgModel.DeviceCode = jpushmsg.extras.deviceCode;
                    msgModel.IotDeviceCode = jpushmsg.extras.iotDeviceCode;
                    msgModel.IotDeviceName = jpushmsg.extras.iotDeviceName;
                    msgModel.Content = jpushmsg.extras.content;
                    msgModel.PlayUrl = jpushmsg.extras.playUrl;
                    msgModel.IsEmphasize = false;
                    msgModel.IsVideoWindow = jpushmsg.extras.videoWindow;
                    msgModel.DeviceTreeLocation = jpushmsg.extras.deviceTreeLocation;
                    if (!string.IsNullOrWhiteSpace(jpushmsg.extras.iotIcon))
                    {
                        // iotIcon must be an absolute URI. A relative or malformed value makes the
                        // Uri constructor throw, which lands in the catch below and drops the
                        // whole message.
                        msgModel.IconImageUrl = new BitmapImage(new Uri(jpushmsg.extras.iotIcon));
                    }

                    // Video alerts of type 136 do not open the live box. They go to
                    // ShowBullyPopup, which fetches more data before opening a window.
                    if (136 == jpushmsg.extras.alertType)
                    {
                        ShowBullyPopup(msgModel);
                        return 0;
                    }

                    EventMgr.TriggerEvent(EventId.NotifyOpenMsgLiveBox, msgModel);

                    return 0;
                }
                else
                {
                    // BgImageUrl starts as the default IoT icon, and every branch of the switch
                    // below overwrites it, including the default case.
                    MsgMoveModel msgModel = new MsgMoveModel();
                    msgModel.BgImageUrl = Application.Current.Resources["IotDeviceDefaultIcon"] as System.Windows.Media.ImageSource;
                    msgModel.MsgType = jpushmsg.m_content.n_extras.alertType;
                    msgModel.DateTime = jpushmsg.m_content.n_extras.alertTime;
                    msgModel.createTime = jpushmsg.m_content.n_extras.alertTime;
                    msgModel.MsgTypeName = jpushmsg.m_content.n_extras.detailMsg;
                    msgModel.DeviceCode = jpushmsg.m_content.n_extras.deviceCode;
                    msgModel.DeviceName = jpushmsg.m_content.n_extras.deviceName;
                    msgModel.msgId = jpushmsg.m_content.n_extras.alertId;
                    msgModel.featureId = jpushmsg.m_content.n_extras.featureId;
                    msgModel.searchImageId = jpushmsg.m_content.n_extras.searchImageId;
                    msgModel.IsEmphasize = false;

                    // Picks the icon resource for each alert type. Types 3, 5, 14, 17, 20, 21 and
                    // 23 also set IsEmphasize to true. For example, type 14 gets SmokeIcon with
                    // emphasis, while type 15 gets MaskIcon without.
                    switch (msgModel.MsgType)
                    {
                        case 1:
                            msgModel.BgImageUrl = Application.Current.Resources["OfflineIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 2:
                            msgModel.BgImageUrl = Application.Current.Resources["ScreenChangeIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 3:
                            msgModel.BgImageUrl = Application.Current.Resources["PictureAbnormalIcon"] as System.Windows.Media.ImageSource;
                            msgModel.IsEmphasize = true;
                            break;
                        case 4:
                            msgModel.BgImageUrl = Application.Current.Resources["EpitomeOfTimeIcon"] as System.Windows.Media.ImageSource;
                            break;
                        //区域入侵
                        case 5:
                            msgModel.BgImageUrl = Application.Current.Resources["RegionalIntrusionMaskAiIcon"] as System.Windows.Media.ImageSource;
                            msgModel.IsEmphasize = true;
                            break;
                        case 6:
                            msgModel.BgImageUrl = Application.Current.Resources["CarAiIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 7:
                            msgModel.BgImageUrl = Application.Current.Resources["FaceIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 10:
                            msgModel.BgImageUrl = Application.Current.Resources["OnLineIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 11:
                            msgModel.BgImageUrl = Application.Current.Resources["SomeoneMovesIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 12:
                            msgModel.BgImageUrl = Application.Current.Resources["PassengerFlowStatisticsIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 13:
                            msgModel.BgImageUrl = Application.Current.Resources["KitchenIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 14:
                            msgModel.BgImageUrl = Application.Current.Resources["SmokeIcon"] as System.Windows.Media.ImageSource;
                            msgModel.IsEmphasize = true;
                            break;
                        case 15:
                            msgModel.BgImageUrl = Application.Current.Resources["MaskIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 16:
                            msgModel.BgImageUrl = Application.Current.Resources["PhoneIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 17:
                            msgModel.BgImageUrl = Application.Current.Resources["FireIcon"] as System.Windows.Media.ImageSource;
                            msgModel.IsEmphasize = true;
                            break;
                        //面容比，对比
                        case 18:
                            msgModel.BgImageUrl = Application.Current.Resources["FacePinganIcon"] as System.Windows.Media.ImageSource;
                            break;

                        //车辆比，对比
                        case 19:
                            msgModel.BgImageUrl = Application.Current.Resources["CarPinganIcon"] as System.Windows.Media.ImageSource;
                            break;
                        //区域入侵，栅栏
                        case 20:
                            msgModel.BgImageUrl = Application.Current.Resources["RegionalIntrusionMaskPinganIcon"] as System.Windows.Media.ImageSource;
                            msgModel.IsEmphasize = true;
                            break;
                        //大象
                        case 21:
                            msgModel.BgImageUrl = Application.Current.Resources["ElephantIcon"] as System.Windows.Media.ImageSource;
                            msgModel.IsEmphasize = true;
                            break;
                        //电动车
                        case 22:
                            msgModel.BgImageUrl = Application.Current.Resources["ElectricVehicleIcon"] as System.Windows.Media.ImageSource;
                            break;
                        //区域入侵-虚拟水域
                        case 23:
                            msgModel.BgImageUrl = Application.Current.Resources["RegionalIntrusionMaskWaterIcon"] as System.Windows.Media.ImageSource;
                            msgModel.IsEmphasize = true;
                            break;
                        //滞留检测
                        case 24:
                            msgModel.BgImageUrl = Application.Current.Resources["DetentionAlarmIcon"] as System.Windows.Media.ImageSource;
                            break;
                        //人员聚集
                        case 25:
                            msgModel.BgImageUrl = Application.Current.Resources["CrowdGatheringIcon"] as System.Windows.Media.ImageSource;
                            break;
                        //工作服
                        case 26:
                            msgModel.BgImageUrl = Application.Current.Resources["ProtectiveClothingIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 27:
                            msgModel.BgImageUrl = Application.Current.Resources["ParabolaIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 28:
                            msgModel.BgImageUrl = Application.Current.Resources["AI_xiaofangzhandaoIcon"] as System.Windows.Media.ImageSource;
                            break;
                        //系统消息
                        case 29:
                            // Type 29 takes its icon from the small type and also copies both
                            // system type fields, which no other case sets.
                            msgModel.BgImageUrl = PushSystemMessageHelper.ConvertToIcon(jpushmsg.m_content.n_extras.sysSmallType);
                            msgModel.sysBigType = jpushmsg.m_content.n_extras.sysBigType;
                            msgModel.sysSmallType = jpushmsg.m_content.n_extras.sysSmallType;
                            break;
                        //设备离线
                        case 30:
                            msgModel.BgImageUrl = Application.Current.Resources["DeviceOffsetIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 31:
                            msgModel.BgImageUrl = Application.Current.Resources["AI_AIBox_zhandaojingyingIcon"] as System.Windows.Media.ImageSource;
                            break;
                        //垃圾检测
                        case 32:
                            msgModel.BgImageUrl = Application.Current.Resources["AI_AIBox_lajijianceIcon"] as System.Windows.Media.ImageSource;
                            break;
                        //人脸识别
                        case 33:
                            msgModel.BgImageUrl = Application.Current.Resources["AI_AIBox_renlianshibieIcon"] as System.Windows.Media.ImageSource;
                            break;
                        //人流量统计
                        case 34:
                            msgModel.BgImageUrl = Application.Current.Resources["AI_AIBox_renliuliangtongjiIcon"] as System.Windows.Media.ImageSource;
                            break;
                        // Types 90 to 95 and 149 share the default IoT icon.
                        case 90:
                        case 91:
                        case 92:
                        case 93:
                        case 94:
                        case 95:
                        case 149:
                            msgModel.BgImageUrl = Application.Current.Resources["IotDeviceDefaultIcon"] as System.Windows.Media.ImageSource;
                            break;
                        case 136:
                            msgModel.BgImageUrl = Application.Current.Resources["IotShiyinqigaojingtIcon"] as System.Windows.Media.ImageSource;
                            break;
                        // Type 140 and any unlisted type both end up with AI_normalIcon.
                        case 140:
                            msgModel.BgImageUrl = Application.Current.Resources["AI_normalIcon"] as System.Windows.Media.ImageSource;
                            break;
                        default:
                            msgModel.BgImageUrl = Application.Current.Resources["AI_normalIcon"] as System.Windows.Media.ImageSource;
                            break;
                    }
                    // Every ordinary alert, whatever its type, ends in NotifySetMsgWindowsShowMsg
                    // with the built model.
                    EventMgr.TriggerEvent(EventId.NotifySetMsgWindowsShowMsg, msgModel);

                    return 0;
                }

            }
            catch (Exception e)
            {
                // Errors from parsing or from building the model are logged by message only. The
                // callback still returns 0, as every path in it does.
                LogHelper.WriteLog("消息通知错误：" + e.Message, LogType.ErrorPush);
            }
            return 0;
        }

        /// <summary>
        /// Static flag shared by every instance. It is true from the moment a popup is requested
        /// until the request fails or the popup window closes, and it is read and written on the UI
        /// thread only.
        /// </summary>
        private static bool _IsShowBullyPopup = false;
        private void ShowBullyPopup(MsgMoveModel model)
        {
            // The call moves to the UI thread first so the flag check and the flag set both happen
            // there.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    ShowBullyPopup(model);
                });
                return;
            }
            //如果已经在弹窗，则不弹了，避免造成弹窗轰炸
            if (_IsShowBullyPopup)
                return;
            _IsShowBullyPopup = true;

            // The handler is registered before SendPost so it is in place when the reply arrives.
            // It clears the listener for this ID first, so it handles a single reply.
            EventMgr.AddListener(S_GetIotAlertInfoForPopup._ID, (obj) =>
            {
                EventMgr.ClearListener(S_GetIotAlertInfoForPopup._ID);

                var resp_obj = obj as S_GetIotAlertInfoForPopup;
                // A missing response, a non-zero code or missing data only writes a log line and
                // clears the flag on the UI thread. No window is shown.
                if (resp_obj == null || resp_obj.code != 0 || resp_obj.data == null)
                {
                    LogHelper.WriteLog($"获取IOT信息失败!", LogType.Info);
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        _IsShowBullyPopup = false;
                    });
                    return;
                }
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    var view = new IOTAlarmDetailWindow(resp_obj.data, model);
                    // The flag is cleared only when the window closes, so further type 136 alerts
                    // are ignored while it is open.
                    view.Closed += (s, e) =>
                    {
                        _IsShowBullyPopup = false;
                    };
                    view.Show();
                });

            });
            // The request body carries the alert's msgId under the key id.
            var dics = new Dictionary<string, string>();
            dics.Add("id", model.msgId);
            HttpMgr.SendPost(S_GetIotAlertInfoForPopup._ID, S_GetIotAlertInfoForPopup._URL, dics);
            return;
        }
    }
}
