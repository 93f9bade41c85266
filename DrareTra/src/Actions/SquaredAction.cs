/*
 * Static delegate fields form a broadcast hub between the playback grid, its controls and the left
 * device list. A component subscribes by adding to a handler field, and any other component raises
 * the event through the matching static method. That method checks for null, so an event with no
 * subscriber is silently dropped. Payloads are a UserInfor for per-camera commands, an int for a
 * frame or window index, and strings for device codes or ids. Subscribers run synchronously on the
 * raising thread in the order they were added. An exception from one subscriber skips the rest and
 * reaches the caller.
 */
using System;
using System.Collections.Generic;
using DrareTra.UserInfors;

namespace DrareTra.Actions
{
    public class SquaredAction
    {
        /// <summary>
        /// 播放双击 
        /// </summary>
        public enum SquareDoubleClickState
        {
            /// <summary>
            /// Default single-window state; as the first member it is 0, the value an unset field
            /// of this type holds.
            /// </summary>
            SingeSquare,//默认一
            /// <summary>
            /// A single window enlarged to full screen; NotifyChangeSquaredState carries one of
            /// these three states to subscribers.
            /// </summary>
            FullSquare,//一的全屏
            MulSauare//多屏
        }

        /// <summary>
        /// 播放摄像头信息
        /// </summary>
        public static Action<UserInfor, int, bool> UserToMultiPlayHandler;
        /// <summary>
        /// isSetResolution defaults to false, so callers that omit it pass false through to
        /// subscribers; frame is forwarded unchanged and not range-checked.
        /// </summary>
        public static void UserToMultiPlay(UserInfor userInfor, int frame, bool isSetResolution = false)
        {
            if (UserToMultiPlayHandler != null) UserToMultiPlayHandler(userInfor, frame, isSetResolution);
        }

        /// <summary>
        /// 分享视频倒放速度小于16倍
        /// </summary>
        public static Action<UserInfor, int> UserToMultiFastPlayHandler;

        /// <summary>
        /// Unlike UserToMultiPlay, this carries no resolution flag; subscribers receive only the
        /// camera and the frame.
        /// </summary>
        public static void UserToMultiFastPlay(UserInfor userInfor, int frame)
        {
            if (UserToMultiFastPlayHandler != null) UserToMultiFastPlayHandler(userInfor, frame);
        }

        /// <summary>
        /// 只关闭摄像头
        /// </summary>
        public static Action<UserInfor> RevCloseCameraHandler;
        /// <summary>
        /// The method and field names differ: CloseCamera raises RevCloseCameraHandler.
        /// </summary>
        public static void CloseCamera(UserInfor userInfor)
        {
            if (RevCloseCameraHandler != null) RevCloseCameraHandler(userInfor);
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public static Action<UserInfor> PauseCameraHandler;
        public static void PauseCamera(UserInfor userInfor)
        {
            if (PauseCameraHandler != null) PauseCameraHandler(userInfor);
        }


        /// <summary>
        /// 分方格窗口发生切换
        /// </summary>
        public static Action<int> SelectCameraBackMsgHandler;
        /// <summary>
        /// pIndex is passed as is; this method does no bounds check on the window index.
        /// </summary>
        public static void SelectCameraBackMsg(int pIndex)
        {
            if (SelectCameraBackMsgHandler != null) SelectCameraBackMsgHandler(pIndex);
        }

        /// <summary>
        /// 选择回调
        /// </summary>
        public static Action<bool> CameraReturnMsgHandler;
        public static void CameraReturnMsg(bool r)
        {
            if (CameraReturnMsgHandler != null) CameraReturnMsgHandler(r);
        }

        /// <summary>
        /// 1宫格
        /// </summary>
        public static Action<bool> NotifySquared1FullHandler;

        public static void NotifySquared1Full(bool isFull)
        { 
            if (NotifySquared1FullHandler != null) NotifySquared1FullHandler(isFull);
        }

        //截屏
        public static Action NotifyScreenCaptureHandler;
        /// <summary>
        /// Screen capture and video recording carry no camera argument, so the subscriber, not the
        /// caller, decides which window they act on.
        /// </summary>
        public static void NotifyScreenCapture() {
            if (NotifyScreenCaptureHandler != null) NotifyScreenCaptureHandler();
        }


        //视频录制
        public static Action NotifyVideoRecordHandler;
        public static void NotifyVideoRecord() {
            if (NotifyVideoRecordHandler != null) NotifyVideoRecordHandler();
        }



        /// <summary>
        /// 是否静音
        /// </summary>
        public static Action<bool> NotifyIsSoundCheckedHandler;
        public static void NotifyIsSoundChecked(bool isChecked) {
            if (NotifyIsSoundCheckedHandler != null) NotifyIsSoundCheckedHandler(isChecked);
        }

        //设置音量
        public static Action<int> NotifySetVolumeHandler;
        /// <summary>
        /// The volume is forwarded as is, with no clamping here.
        /// </summary>
        public static void NotifySetVolume(int volume) {
            if (NotifySetVolumeHandler != null) NotifySetVolumeHandler(volume);
        }

        //设置分辨率
        public static Action<int> NotifyResolutionHandler;
        /// <summary>
        /// Resolution arrives as a plain int rather than ResolutionTypeEnum and is relayed
        /// unchanged.
        /// </summary>
        public static void NotifyResolution(int resolution) {
            if (NotifyResolutionHandler != null) NotifyResolutionHandler(resolution);
        }


        /// <summary>
        /// 摄像机控制
        /// </summary>
        public static Action<int> NotifyDeviceControlHandler;
        /// <summary>
        /// action is an int code that this method only relays.
        /// </summary>
        public static void NotifyDeviceControl(int action) {
            if (NotifyDeviceControlHandler != null) NotifyDeviceControlHandler(action);
        }

        //设置焦距
        public static Action<int, string> NotifyFocusControlHandler;
        /// <summary>
        /// Focus and zoom both take an int action plus a uid string, and both values are relayed
        /// unchanged.
        /// </summary>
        public static void NotifyFocusControl(int action, string uid) {
            if (NotifyFocusControlHandler != null) NotifyFocusControlHandler(action, uid);
        }

        //设置变焦
        public static Action<int, string> NotifyZoomControlHandler;
        public static void NotifyZoomControl(int action, string uid) {
            if (NotifyZoomControlHandler != null) NotifyZoomControlHandler(action, uid);
        }

        /// <summary>
        /// 语音开关
        /// </summary>
        public static Action<bool, string> NotifyStartVoicelHandler;
        /// <summary>
        /// Raises NotifyStartVoicelHandler, whose name differs from the method's; isOpen and
        /// message reach subscribers together.
        /// </summary>
        public static void NotifyStartVoice(bool isOpen, string message) {
            if (NotifyStartVoicelHandler != null) NotifyStartVoicelHandler(isOpen, message);
        }

        /// <summary>
        /// 删除设备播放
        /// </summary>
        public static Action<string> NoticeRemoveDevicePlayHandler;
        /// <summary>
        /// Relays the device string r; RemoveDevicePlay below relays an int frame instead.
        /// </summary>
        public static void NoticeRemoveDevicePlay(string r)
        { 
            if (NoticeRemoveDevicePlayHandler != null) NoticeRemoveDevicePlayHandler(r);
        }

        /// <summary>
        /// 通知要左侧是否初始化状态
        /// </summary>
        public static Action<bool> NotifyLeftListToInitHandler;
        public static void NotifyLeftListToInit(bool r)
        { 
            if (NotifyLeftListToInitHandler != null) NotifyLeftListToInitHandler(r);
        }

        /// <summary>
        /// 通知扩展树节点
        /// </summary>
        public static Action<string> NotifyLeftListToExpandTreeHandler;
        public static void NotifyLeftListToExpandTree(string deviceCode)
        { 
            if (NotifyLeftListToExpandTreeHandler != null) NotifyLeftListToExpandTreeHandler(deviceCode);
        }

        /// <summary>
        /// 注意针对搜索条件的正对性
        /// </summary>
        public static Action<string> NotifyLeftListToExpandTreeBySearchNameHandler;
        /// <summary>
        /// Counterpart of NotifyLeftListToExpandTree that takes a search name instead of a device
        /// code.
        /// </summary>
        public static void NotifyLeftListToExpandTreeBySearchName(string searchName) {
            if (NotifyLeftListToExpandTreeBySearchNameHandler != null) NotifyLeftListToExpandTreeBySearchNameHandler(searchName);
        }

        public static Action<bool> Squared4LoadedNoticeHandler;
        public static void Squared4LoadedNotice(bool r) {
            if (Squared4LoadedNoticeHandler != null) Squared4LoadedNoticeHandler(r);
        }

        //通知全屏和非全屏状态
        public static Action<bool> FullSquaredStateHD;
        /// <summary>
        /// The field FullSquaredStateHD has no Handler suffix but is subscribed to in the same way.
        /// </summary>
        public static void OnFullSquaredStateHD(bool pIsFullSquared) {
            if (FullSquaredStateHD != null) FullSquaredStateHD(pIsFullSquared);
        }

        #region 多屏幕播放

        /// <summary>
        /// One signal per multi-window layout: 4, 5, 6, 8, 9 and 16. These match SquaredMode apart
        /// from Squared1 and SquaredMul, and each carries that layout's full-screen flag.
        /// </summary>
        public static Action<bool> FullSquared4LoadedHandler;
        public static void FullSquared4Loaded(bool pIsFullSquared) {
            if (FullSquared4LoadedHandler != null) FullSquared4LoadedHandler(pIsFullSquared);
        }

        public static Action<bool> FullSquared5LoadedHandler;
        public static void FullSquared5Loaded(bool pIsFullSquared) { 
            if (FullSquared5LoadedHandler != null) FullSquared5LoadedHandler(pIsFullSquared);
        }

        public static Action<bool> FullSquared6LoadedHandler;
        public static void FullSquared6Loaded(bool pIsFullSquared) { 
            if (FullSquared6LoadedHandler != null) FullSquared6LoadedHandler(pIsFullSquared);
        }

        public static Action<bool> FullSquared8LoadedHandler;
        public static void FullSquared8Loaded(bool pIsFullSquared) { 
            if (FullSquared8LoadedHandler != null) FullSquared8LoadedHandler(pIsFullSquared);
        }

        public static Action<bool> FullSquared9LoadedHandler;
        public static void FullSquared9Loaded(bool pIsFullSquared) { 
            if (FullSquared9LoadedHandler != null) FullSquared9LoadedHandler(pIsFullSquared);
        }

        public static Action<bool> FullSquared16LoadedHandler;
        public static void FullSquared16Loaded(bool pIsFullSquared) { 
            if (FullSquared16LoadedHandler != null) FullSquared16LoadedHandler(pIsFullSquared);
        }


        public static Action<int> RemoveDevicePlayHandler;

        public static void RemoveDevicePlay(int frame)
        {
            if (RemoveDevicePlayHandler != null) RemoveDevicePlayHandler(frame);
        }



        public static Action<int> PauseDevicePlayHandler;

        public static void PauseDevicePlay(int frame)
        {
            if (PauseDevicePlayHandler != null) PauseDevicePlayHandler(frame);
        }

        public static Action<List<string>> NotifyPlayingDeviceListHandler;

        /// <summary>
        /// The list is passed by reference, so every subscriber sees, and can alter, the same List
        /// instance the caller holds.
        /// </summary>
        public static void NotifyPlayingDeviceList(List<string> devicelist)
        {
            if (NotifyPlayingDeviceListHandler != null) NotifyPlayingDeviceListHandler(devicelist);
        }

        public static Action GetPlayingDeviceListHandler;

        /// <summary>
        /// Raises a parameterless event and returns nothing, so the call itself produces no list.
        /// </summary>
        public static void GetPlayingDeviceList()
        {
            if (GetPlayingDeviceListHandler != null) GetPlayingDeviceListHandler();
        }

        public static Action<string, int> NotifyPlayingStatusHandler;
        /// <summary>
        /// status is a raw int, not PlayerStateTypeEnum, and is relayed unchanged together with the
        /// device code.
        /// </summary>
        public static void NotifyPlayingStatus(string deviceCode, int status)
        { 
            if (NotifyPlayingStatusHandler != null)NotifyPlayingStatusHandler(deviceCode, status);
        }


        #endregion

        //通知窗口模式单双击切换
        public static Action<SquareDoubleClickState> NotifyChangeSquaredStateHandler;

        /// <summary>
        /// Carries one of the three SquareDoubleClickState values to subscribers.
        /// </summary>
        public static void NotifyChangeSquaredState(SquareDoubleClickState state)
        {
            if (NotifyChangeSquaredStateHandler != null) NotifyChangeSquaredStateHandler(state);
        }
    }
}
