namespace IModelDataHandle
{
    /// <summary>
    /// Values the client's views share.
    /// </summary>
    public class PublicParam
    {
        /// <summary>
        /// Live-view layouts by their number of tiles, as the multi-player control's Mode holds
        /// them.
        /// </summary>
        public static class PlayMode
        {
            public const int mode25 = 25;
            public const int mode36 = 36;
        }
    }
}
