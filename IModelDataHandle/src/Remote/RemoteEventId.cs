namespace IModelDataHandle.Remote
{
    /// <summary>
    /// EventMgr ids of the big-screen link between the main client and the big-screen player.
    /// They lie in their own range (9000x), clear of CyveNo's EventId values.
    /// </summary>
    public static class RemoteEventId
    {
        /// <summary>
        /// The big-screen player asks to be brought to the front / reports it is active.
        /// </summary>
        public static int BigScreenNotifyToActived = 90001;

        /// <summary>
        /// The big-screen player has exited.
        /// </summary>
        public static int BigScreenNotifyToExit = 90002;
    }
}
