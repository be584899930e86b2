/*
 * Five outcomes for a path step, with Stopped as the zero default.
 */
namespace GardaNix.GSLib
{
    public enum Ways
    {
        Stopped = 0,
        Enlongated = 1,
        Broken = 2,
        Branching = 3,
        Crossing = 4,
    }
}
