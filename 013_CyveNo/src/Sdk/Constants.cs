namespace CyveNo.Sdk
{
    static class Constants
    {
        /// <summary>
        /// Native library name used by the SDK import declarations; it must match the shipped
        /// binary.
        /// </summary>
        internal const string LibraryName = "libKJuni-pc-wrapper";
    }
}
