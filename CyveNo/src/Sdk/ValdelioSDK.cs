using System;
using System.Runtime.InteropServices;
using System.Windows;
using CyveNo.Net;
using static CyveNo.Views.MultiLivePlay.Addins.AudioIntercomAddin;

namespace CyveNo.Sdk
{
    public class ValdelioSdk
    {
        /// <summary>
        /// 设置自动授权结果回调函数
        /// </summary>
        /// <param name="setSelfAuthStatusHandle"></param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int setSelfAuthStatusCallBackFunc(NetDataSDKLogic.SetSelfAuthStatusCallBack setSelfAuthStatusHandle);

        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int setDevStatusNotifyCallBackFunc(NetDataSDKLogic.P2PInitCallback P2PInitCallbackHandle);
        /// <summary>
        /// 对讲初始化
        /// </summary>
        /// <param name="pcConfPath">UTF-8格式,指向配置文件存放目录路径</param>
        /// <param name="pucCachePath">UTF-8格式,指向设备信息缓存文件路径</param>
        /// <param name="type">记录账号类型：为0表示不是游客登录：为1表示游客登录</param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_common_init(Byte[] pcConfPath, Byte[] pucCachePath, int type);

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_common_logout();

        /// <summary>
        /// API 销毁函数
        /// </summary>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_common_destroy();

        /// <summary>
        /// 登录接口实现函数
        /// </summary>
        /// <param name="enAccoutType">用户账号类型</param>
        /// <param name="pucThirdUid">用户ID或账号</param>
        /// <param name="pucThirdToken">用户密码</param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_common_login_by_third_party(Int32 enAccoutType, Byte[] pucThirdUid, Byte[] pucThirdToken);

        /// <summary>
        /// 登录结果回调
        /// </summary>
        /// <param name="callbackFunc"></param>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void setP2PLoginResultCallBackFunc(NetDataSDKLogic.InternalEventCallback callbackFunc);

        /// <summary>
        /// 初始化设备列表
        /// </summary>
        /// <param name="getstatus"></param>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void api_user_device_list_init(int getstatus);

        /// <summary>
        /// 添加设备回调函数
        /// </summary>
        /// <param name="callbackFunc"></param>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void setAddDeviceByCTEICallBackFunc(SetAddDeviceByCTEIEventCallback callbackFunc);

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="iMicId"></param>
        /// <param name="pucFrame"></param>
        /// <param name="uiFrameLen"></param>
        /// <param name="uiTimeStamp"></param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_write_audio_frame(Int32 iMicId, Byte[] pucFrame, UInt32 uiFrameLen, UInt32 uiTimeStamp);

        /// <summary>
        /// 通过CTEI获取设备ID
        /// </summary>
        /// <param name="CTEI"></param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr api_user_device_get_deviceId_by_CTEI(byte[] CTEI);

        /// <summary>
        /// 获取设备状态
        /// </summary>
        /// <param name="pucDeviceId"></param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_user_device_get_status(byte[] pucDeviceId);

        /// <summary>
        /// 启动音频接收
        /// </summary>
        /// <param name="pucDeviceId"></param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr api_start_rev_audio(byte[] pucDeviceId);

        /// <summary>
        /// 停止音频接收
        /// </summary>
        /// <param name="hPlayHandle"></param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_stop_start_rev_audio(IntPtr hPlayHandle);
        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="uid">CTEI</param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_user_device_remove_device_by_CTEI(byte[] uid);
        /// <summary>
        /// 摄像头云台控制接口实现
        /// </summary>
        /// <param name="pucDeviceId">设备ID</param>
        /// <param name="iCamIndex">摄像头索引,当为 NVR 时可区分设备</param>
        /// <param name="enPtzMoveType">
        /// DIRECTION_MOVE = 0,     //CmdType 为0x00 表示上下左右方向移动
        /// ZOOM_MOVE = 1,          //CmdType 为0x01 表示镜头变倍和焦距改变
        /// PRESET_OPERATE = 2,     //CmdType 为0x02 表示 预设点操作
        /// CRUISE_OPERATE = 3,     //CmdType 为0x03 表示 巡航点操作
        /// TRACK_OPERATE = 4,      //CmdType 为0x04 表示 轨迹操作
        /// CORRECTION_OPERATE = 5, //CmdType 为0x05 表示 校正操作
        /// AREA_ZOOM_IN = 6,       //CmdType 为0x06 表示 局部放大
        /// LINE_SCAN = 7,          //CmdType 为0x07 表示 线性扫描
        /// AREA_DIMENSION = 8,     //CmdType 为0x08 表示 区域缩略图定位
        /// HORIZONTAL_ROT = 9,     //CmdType 为0x09 表示 全景水平扫描
        /// OPERATE_3D_LOCATION = 10,//CmdType 为0x0A 表示 3D 定位
        /// OPERATE_IR_MOVE = 11,   //CmdType 为0x0B 表示 红外感应灯开关
        /// OPERATE_LENS_SET = 12,  //CmdType 为0x0C 表示 镜头操作
        /// ALL_MOVE = 13           //CmdType 为0x0D 表示 所有类型混合操作
        /// </param>
        /// <param name="iDirect">CmdType 为0x00 方向，
        /// PTZ_UP = 1,             //上
        /// PTZ_DOWN = 2,           //下
        /// PTZ_LEFT = 3,           //左
        /// PTZ_RIGHT = 4,          //右
        /// PTZ_UP_LEFT = 5,        //左上
        /// PTZ_UP_RIGHT = 6,       //右上
        /// PTZ_DOWN_LEFT = 7,      //左下
        /// PTZ_DOWN_RIGHT = 8,     //右下
        /// PTZ_AUTO_TURN = 9,      //自动转
        /// PTZ_STOP = 10,          //停转
        /// PTZ_CALL_PRESET = 11,   //调用预置点
        /// PTZ_SETUP_PRESET = 12,  //设置预置点
        /// PTZ_CLEAR_PRESET = 13,  //清除预置点
        /// PTZ_CALL_CRUISE = 14,   //调用巡航点
        /// PTZ_SETUP_CRUISE = 15,  //设置巡航点
        /// PTZ_CLEAR_CRUISE = 16,  //清除巡航点
        /// PTZ_RUN_TRACK = 17,     //执行轨迹
        /// PTZ_RECORD_TRACK = 18,  //记录轨迹
        /// PTZ_CLEAR_TRACK = 19,   //清除轨迹
        /// CorrectCamLensBegin = 20,   //开始镜头校正
        /// CORRECT_CAM_LENS_EXECUTE = 21,   //执行镜头校正Direct为2）
        /// CORRECT_CAM_LENS_END = 22,   //结束镜头校正
        /// PTZ_AREA_ZOOMOUT = 23,  //局部缩小
        /// PTZ_LINE_SCAN_LEFT = 24,//线性扫描,左
        /// PTZ_LINE_SCAN_RIGHT = 25,//线性扫描，右
        /// PTZ_STOP_AREA_DIMENSION = 26,//停止区域缩略图定位
        /// PTZ_HORIZONTAL_ROT_BY_ANGLE = 27,//按角度转动
        /// PTZ_HORIZONTAL_ROT_BY_BARREL = 28,//按桶形转动
        /// PTZ_GET_HORIZONTALROT_LOCATION = 29,//获取水平扫描坐标
        /// OPERAT_3D_LOCATION_BY_PIXELS = 30,//按像素点进行 3D 定位
        /// PTZ_TURN_ON_IR_MOVE = 31,//开启红外感应灯
        /// PTZ_TURN_OFF_IR_MOVE = 32,//关闭红外感应灯
        /// PTZ_SETUP_ZOOM = 33,//设置镜头变倍
        /// PTZ_SETUP_FOCUS = 34,//设置镜头焦距
        /// PTZ_SETUP_IRIS = 35,//设置镜头光圈
        /// </param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_cmd_ptz_contrl(byte[] pucDeviceId, int iCamIndex, EN_ZJ_PTZ_CONTROL_TYPE enPtzMoveType, int iDirect);
        /// <summary>
        /// 云台控制接口停止上下左右滑动事件
        /// </summary>
        /// <param name="pucDeviceId"></param>
        /// <returns></returns>
        [DllImport(@"AddIns\VlcPlayerAddin\SDKTalking\PlayerDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int api_cmd_ptz_contrl_stop(byte[] pucDeviceId);
    }
}
