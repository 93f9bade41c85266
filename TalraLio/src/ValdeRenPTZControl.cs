/*
 * Wraps one native PTZ control object. The constructor creates it for a device and keeps the
 * handle in m_handle. Each command method forwards the handle and its arguments to one native
 * export, and Dispose destroys the object and zeroes the handle. Every method except Dispose first
 * checks for a zero handle and returns silently. Calls after Dispose, or after creation returned
 * zero, therefore do nothing.
 */
using System;
using System.Runtime.InteropServices;
using TalraLio.Shared;

namespace TalraLio
{
    public class ValdeRenPTZControl : IDisposable
    {
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_create_PTZ_control", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr c_ValdeRen_create_PTZControl(String deviceUid, VALDEREN_GET_MODE mode);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_PTZ_control_set_user_delagate", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_PTZControl_set_user_delagate(IntPtr Handle, IntPtr userdata, VALDEREN_USER_DELEGATE getParamsGelegate);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_PTZ_control_set_eventcallback", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_PTZControl_set_eventcallback(IntPtr Handle, IntPtr userdata, VALDEREN_EVENT_CALLBACK eventCallBack);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_send_PTZ_control_command", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_send_PTZ_control_command(IntPtr Handle, VALDEREN_PTZ_CONTROL control, int speed, int step);

        /// <summary>
        /// name goes through the UTF-8 custom marshaler, while deviceUid in the create import uses
        /// CharSet.Ansi.
        /// </summary>
        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_preset_position_command", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_preset_position_command(IntPtr Handle, int preset_id, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "TalraLio.Shared.UTF8Marshaler")] String name);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_move_to_preset_pos_command", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_move_to_preset_pos_command(IntPtr Handle, int preset_id);

        [DllImport("libValdeRen-pc-wrapper", EntryPoint = "ValdeRen_destroy_PTZ_Control", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void c_ValdeRen_destroy_PTZ_Control(IntPtr Handle);

        /// <summary>
        /// Zero means there is no native object. The command methods test for it; Dispose does not.
        /// </summary>
        public IntPtr m_handle = IntPtr.Zero;

        public ValdeRenPTZControl(String deviceUid, VALDEREN_GET_MODE mode)
        {
            m_handle = c_ValdeRen_create_PTZControl(deviceUid, mode);
        }

        public void setDelegate(IntPtr userdata, VALDEREN_USER_DELEGATE kjdelegate)
        {
            // The early return is silent: the delegate is not registered and nothing reports that
            // it was skipped.
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_ValdeRen_PTZControl_set_user_delagate(m_handle, userdata, kjdelegate);
        }

        public void setEventCallBack(IntPtr userdata, VALDEREN_EVENT_CALLBACK kjeventcallback)
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_ValdeRen_PTZControl_set_eventcallback(m_handle, userdata, kjeventcallback);
        }

        /// <summary>
        /// speed and step are forwarded as is, with no range check here.
        /// </summary>
        public void send_PTZ_control_command(VALDEREN_PTZ_CONTROL control, int speed, int step)
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_ValdeRen_send_PTZ_control_command(m_handle, control, speed, step);
        }

        /// <summary>
        /// An empty or non-ASCII name is not filtered here; it reaches the native export as the
        /// marshaler encodes it.
        /// </summary>
        public void preset_position_command(int preset_id, string name)
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_ValdeRen_preset_position_command(m_handle, preset_id, name);
        }

        public void move_to_preset_pos_command(int preset_id)
        {
            if (IntPtr.Zero == m_handle)
            {
                return;
            }
            c_ValdeRen_move_to_preset_pos_command(m_handle, preset_id);
        }

        /// <summary>
        /// destroy is called even when the handle is already zero, so a repeated Dispose reaches
        /// the native export with IntPtr.Zero. The class has no finalizer, so an object that is
        /// never disposed is not destroyed automatically.
        /// </summary>
        public void Dispose()
        {
            c_ValdeRen_destroy_PTZ_Control(m_handle);
            m_handle = IntPtr.Zero;
        }
    }
}
