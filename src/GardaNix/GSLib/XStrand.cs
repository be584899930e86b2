/*
 * Three-way strand label whose zero default is Neutral.
 */
namespace GardaNix.GSLib
{
    public enum XStrand
    {
        Neutral = 0,
        Lesser = 1,
        Greater = 2,
    }
}
