/*
 * Declares an empty public class in the DrareTra namespace, with no members.
 */
namespace DrareTra
{
    public class Class1
    {
    }
}
