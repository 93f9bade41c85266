namespace CyveNo.Views.DecodingOnWall
{
    /// <summary>
    /// How a patrol fills the TV wall (LivePatrol.PatrolType): any free square of the wall, or only
    /// the squares of the patrol window (patrol type 2, as the wall's patrol window sets it).
    /// </summary>
    public enum PatrolType
    {
        OneWindow = 0,
        MultiWindow = 2,
    }
}
