/*
 * Static delegate fields broadcast page-level notifications. The left panel, device tree, group
 * list and playback list each have a load signal and an unload signal, and two more signals carry
 * device codes for camera rename and unbind. A view subscribes by adding to a handler field, and
 * another view raises the signal through the matching static method. Each method checks the field
 * for null first, so raising a signal with no subscriber is a no-op. Assigning a field with =
 * instead of += drops every earlier subscriber.
 */
using System;

namespace DrareTra.Actions
{
    /// <summary>
    /// 页面的Action
    /// </summary>
    public class PageActions
    {
        public static Action NotifyLeftPanelLoadHandler;
        public static Action NotifyLeftPanelUnLoadHandler;
        public static Action NotifyLeftDeviceTreeLoadHandler;
        public static Action NotifyLeftDeviceTreeUnLoadHandler;
        public static Action NotifyLeftMyGroupLoadHandler;
        public static Action NotifyLeftMyGroupUnLoadHandler;
        public static Action NotifyLeftPlayBackLoadHandler;
        public static Action NotifyLeftPlayBackUnLoadHandler;
        /// <summary>
        /// 通知改变摄像头名称
        /// </summary>
        public static Action<string,string> ChangeCameraNameHandler;

        public static void NotifyLeftPanelLoad() {
            if (NotifyLeftPanelLoadHandler != null) NotifyLeftPanelLoadHandler();
        }
        public static void NotifyLeftPanelUnLoad() {
            if (NotifyLeftPanelUnLoadHandler != null) NotifyLeftPanelUnLoadHandler();
        }
        public static void NotifyLeftDeviceTreeLoad() {
            if (NotifyLeftDeviceTreeLoadHandler != null) NotifyLeftDeviceTreeLoadHandler();
        }
        public static void NotifyLeftDeviceTreeUnLoad() {
            if (NotifyLeftDeviceTreeUnLoadHandler != null) NotifyLeftDeviceTreeUnLoadHandler();
        }
        /// <summary>
        /// Raises NotifyLeftMyGroupLoadHandler, the load counterpart of NotifyLeftMyGroupUnLoad
        /// below.
        /// </summary>
        public static void NotifytMyGroupTreeLoad() {
            if (NotifyLeftMyGroupLoadHandler != null) NotifyLeftMyGroupLoadHandler();
        }
        public static void NotifyLeftMyGroupUnLoad()
        {
            if (NotifyLeftMyGroupUnLoadHandler != null) NotifyLeftMyGroupUnLoadHandler();
        }
        public static void NotifyLeftPlayBackLoad()
        {
            if (NotifyLeftPlayBackLoadHandler != null) NotifyLeftPlayBackLoadHandler();
        }
        public static void NotifyLeftPlayBackUnLoad()
        {
            if (NotifyLeftPlayBackUnLoadHandler != null) NotifyLeftPlayBackUnLoadHandler();
        }

        /// <summary>
        /// Passes code and name unchanged to every subscriber; no check is made for null or empty
        /// strings.
        /// </summary>
        public static void ChangeCameraName(string code,string name)
        {
            if (ChangeCameraNameHandler != null)
            {
                ChangeCameraNameHandler(code,name);
            }
        }
        /// <summary>
        /// 解绑摄像头使用
        /// </summary>
        public static Action<string> UnboundCameraHandler;
        public static void UnboundCamera(string code) {
            if (UnboundCameraHandler != null)
            {
                UnboundCameraHandler(code);
            }
        }
    }
}
