namespace CyveNo.Views.DecodingOnWall
{
    /// <summary>
    /// Patrol type (LivePatrol.PatrolType) under which a running patrol holds the whole TV wall:
    /// type 0 stops and marks every wall block (LivePatrol.StopAllPlayingTv / SetPatrolStatusTv),
    /// so a device cannot be put on the wall by hand meanwhile.
    /// </summary>
    public static class WallType
    {
        public const int LiveDevice = 0;
    }
}
