namespace DrareTra.Enums
{
    /// <summary>
    /// playCode of a live play request: 1 opens the device in its tile (0 pauses, -1 closes).
    /// </summary>
    public enum LivePlayEnum
    {
        firstPlay = 1
    }
}
