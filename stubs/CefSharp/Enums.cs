// Stand-in for CefSharp (CefSharp.dll): the enums in the signatures of CyveNo's handlers. CyveNo
// names none of their members.
using System;

namespace CefSharp
{
    public enum CefErrorCode
    {
    }

    public enum WindowOpenDisposition
    {
    }

    public enum CefTerminationStatus
    {
    }

    public enum CefMenuCommand
    {
    }

    [Flags]
    public enum CefEventFlags : uint
    {
    }

    public enum KeyType
    {
    }
}

namespace CefSharp.Enums
{
    [Flags]
    public enum DragOperationsMask : uint
    {
    }
}
