namespace CyveNo.Live
{
    /// <summary>
    /// 直播播放数据
    /// </summary>
    public class LivePlayData
    {
        /// <summary>
        /// Carries one play request to the live view; isPatrol is always true when built by
        /// LivePatrol.
        /// </summary>
        public ViewModels.CameraItemVM deviceItem;
        public int squaredIndex;
        public int playCode;//-1 直接关闭 ，1 直接开启 ,0 开启或关闭
        public bool isPatrol;
        
    }
}
