/*
 * Contract for block grid items that carry a settable integer Id and a visibility flag.
 */
namespace DrareTra.Utilities
{
    public interface IBlockGridItem
    {
        int Id { get; set; }
        bool Visible { get; set; }
    }
}
