/*
 * Stand-in for the zip library's Ionic.BZip2.BZip2InputStream: it decompresses through
 * SharpZipLib's BZip2InputStream.
 */
using System.IO;

namespace Ionic.BZip2
{
    public class BZip2InputStream : ICSharpCode.SharpZipLib.BZip2.BZip2InputStream
    {
        public BZip2InputStream(Stream input, bool leaveOpen) : base(input)
        {
            IsStreamOwner = !leaveOpen;
        }
    }
}
