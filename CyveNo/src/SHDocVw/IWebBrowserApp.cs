/*
 * Declares a COM interface, identified by its GUID, whose only member here is the read-only Name
 * string at dispatch ID 0, marshalled as a BSTR; IWebBrowser2 extends it.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xaml;
using CefSharp;

namespace SHDocVw
{
    [Guid("0002DF05-0000-0000-C000-000000000046"), ComImport, TypeIdentifier, DefaultMember("Name")]
    public interface IWebBrowserApp : IWebBrowser
    {
        [DispId(0)]
        string Name { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] get; }
    }
}
