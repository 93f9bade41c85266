namespace CyveNo.Views.MultiLivePlay
{
    /// <summary>
    /// Layouts of the live players, by their number of tiles (the mode MultiBlocksGridTool takes).
    /// </summary>
    public enum BlockMode
    {
        OneBlocksMode = 1,
        FourBlocksMode = 4,
        TwelveBlocksMode = 12,
        SixteenBlocksMode = 16,
        TwentyFiveBlocksMode = 25,
        ThirtySixBlocksMode = 36
    }
}
