/*
 * Two static doubles, width and height, readable and writable from anywhere.
 */
namespace CyveNo.SaveData
{
    static public class SquaredData
    {
        static public double width;
        static public double height;
    }
}
