/*
 * Stand-in for the zip library's Ionic.Zlib.CompressionLevel, which src/Ionic names as a type.
 */
namespace Ionic.Zlib
{
    public enum CompressionLevel
    {
        Default = 6,
    }
}
