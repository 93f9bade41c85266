/*
 * Grid layouts of camera windows, named by window count, plus a multi-window layout.
 */
namespace DrareTra.Enums
{
    /// <summary>
    /// 摄像头方格
    /// </summary>
    public enum SquaredMode
    {
        Squared1,
        Squared4,
        Squared5,
        Squared6,
        Squared8,
        Squared9,
        Squared16,
        SquaredMul,
    }
}
