namespace CyveNo.Views
{
    /// <summary>
    /// 轮巡来源（LivePatrol.PatrolOrigin / PatrolModeWindowVM.m_PatrolOrigin 的取值）
    /// </summary>
    public static class PatrolOriginType
    {
        /// <summary>
        /// 实时视频（摄像头选择器）
        /// </summary>
        public const int Live = 0;
        /// <summary>
        /// 电视墙
        /// </summary>
        public const int TvWall = 1;
    }
}
