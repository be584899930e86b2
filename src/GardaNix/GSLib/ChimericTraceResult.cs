/*
 * Outcomes of a chimeric trace, with Not as the zero default.
 */
namespace GardaNix.GSLib
{
    public enum ChimericTraceResult
    {
        Not = 0,
        BiChimeric = 1,
        RCChimeric = 2,
    }
}
