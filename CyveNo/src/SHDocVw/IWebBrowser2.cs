/*
 * Declares a COM interface for a hosted browser object under its interface GUID, exposing Name at
 * dispatch ID 0 and ExecWB at dispatch ID 502, which runs an OLE command with an execution option
 * and optional input and output arguments.
 */
using System;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xaml;

namespace SHDocVw
{
    [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), DefaultMember("Name"), ComImport, TypeIdentifier]
    public interface IWebBrowser2 : IWebBrowserApp
    {
        [DispId(0)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] get; }
        /// <summary>
        /// pvaIn and pvaOut are marshalled by reference as VARIANTs, and pvaOut carries any result
        /// of the command back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(502)]
        void ExecWB([In] OLECMDID cmdID, [In] OLECMDEXECOPT cmdexecopt, [MarshalAs(UnmanagedType.Struct), Optional, In] ref object pvaIn, [MarshalAs(UnmanagedType.Struct), Optional, In, Out] ref object pvaOut);
    }


}
