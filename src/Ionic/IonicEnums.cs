/*
 * Option enums for selection criteria: comparison operators, ways to join criteria, and which of a
 * file's three timestamps to test.
 */
using System.ComponentModel;

namespace Ionic
{
    internal enum ComparisonOperator
    {
        /// <summary>
        /// Each Description attribute holds the operator's text symbol, so code can map between the
        /// symbol and the enum value.
        /// </summary>
        [Description(">")]
        GreaterThan = 0,
        [Description(">=")]
        GreaterThanOrEqualTo = 1,
        [Description("<")]
        LesserThan = 2,
        [Description("<=")]
        LesserThanOrEqualTo = 3,
        [Description("=")]
        EqualTo = 4,
        [Description("!=")]
        NotEqualTo = 5,
    }

    internal enum LogicalConjunction
    {
        NONE = 0,
        AND = 1,
        OR = 2,
        XOR = 3,
    }

    internal enum WhichTime
    {
        atime = 0,
        mtime = 1,
        ctime = 2,
    }
}
