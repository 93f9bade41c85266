namespace CyveNo.Sdk
{
    static class Constants
    {
        /// <summary>
        /// Native library name used by the SDK import declarations; it must match the shipped
        /// binary.
        /// </summary>
        internal const string LibraryName = "libKJuni-pc-wrapper";

        /// <summary>
        /// The states a live tile's player rises through, in order; a tile below buffering has not
        /// yet reached its stream (the patrol waits the same way for "below 3").
        /// </summary>
        internal enum PlayerState
        {
            buffering = 3
        }
    }
}
