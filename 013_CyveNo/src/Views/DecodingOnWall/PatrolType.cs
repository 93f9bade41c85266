namespace CyveNo.Views.DecodingOnWall
{
    /// <summary>
    /// How a patrol fills the TV wall (LivePatrol.PatrolType): any free square of the wall, or only
    /// the squares of the patrol window.
    /// </summary>
    public enum PatrolType
    {
        OneWindow = 0,
        MultiWindow = 1,
    }
}
