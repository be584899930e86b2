/*
 * Reads sequence lines from a file, choosing bzip2 or gzip decompression from the file name and
 * refilling a 4096-byte buffer as lines are used up. Peek finds the next line without using it up,
 * leaving its start in nStartPos and its length in nLineLen; ReadSeqLine and AdvanceLine then move
 * nStartPos past it. Bytes below 20, such as CR and LF, separate lines. Subclasses work directly
 * on the public buffer fields.
 */
using System;
using System.Linq;
using System.IO.Compression;
using System.IO;

namespace GardaNix.GSLib
{
    /// <summary>
    /// Read short sequence from plain text format file.
    /// </summary>
    public class TxtNgsReader : INgsReader
    {
        /// <summary>
        /// TxtNgsReader constructor.
        /// </summary>
        /// <param name="filename">the name of input file.</param>
        ///
        public TxtNgsReader(String filename)
        {
            FileStream fs = System.IO.File.OpenRead(filename);
            // IndexOf(...) > 0 matches the extension anywhere after the first character, so
            // "reads.fq.bz2" is read through bzip2; a ".bz2" name already contains ".bz".
            if ((filename.IndexOf(".bz") > 0) || (filename.IndexOf(".bz2") > 0))
            {
                Ionic.BZip2.BZip2InputStream bzstream = new Ionic.BZip2.BZip2InputStream(fs, false);
                stream = bzstream;
                bUseBzip2 = true;
            }
            else if ((filename.IndexOf(".gz") > 0) || (filename.IndexOf(".rar") > 0))
            {
                // Names containing ".gz" are decompressed with the framework's GZipStream; any
                // other name is read as raw bytes.
                GZipStream gzstream = new GZipStream(fs, CompressionMode.Decompress);
                stream = gzstream;
            }
            else
            {
                stream = fs;
            }

            buff = new byte[bufSize];
            // The first fill happens here, so Peek can inspect buff right after construction.
            nReadLen = stream.ReadAtLeast(buff, bufSize, false);

            // Each fill reads until the buffer is full or the stream ends, so a fill shorter than
            // the buffer marks the end of input, and Peek stops refilling once bEOF is set.
            if (nReadLen < bufSize)
                bEOF = true;
            else
                bEOF = false;

            nStartPos = 0;
        }


        public bool bUseBzip2;

        /// <summary>
        /// Close the file stream, release the resources.
        /// </summary>
        public void Finish()
        {
            stream.Close();
        }
        
        /// <summary>
        /// Keeps the unused bytes from nStartPos on by moving them to the front of a new buffer and
        /// filling the rest from the stream, so a line cut by the buffer end stays contiguous.
        /// Example: nReadLen 4096 and nStartPos 4000 keep 96 bytes and ask for up to 4000 more.
        /// </summary>
        private void RechargeBuf()
        {
            //copy the rest part to a new buff.

            int restLen = nReadLen - nStartPos;

            if (restLen > 0)
            {
                byte[] newBuf = new byte[bufSize];

                System.Array.Copy(buff, nStartPos, newBuf, 0, restLen);

                nReadLen = restLen + stream.ReadAtLeast(newBuf.AsSpan(restLen), bufSize - restLen, false);

                buff = newBuf;
            }
            else
            {
                // Nothing is left to keep, so the existing buffer is refilled in place.
                nReadLen = stream.ReadAtLeast(buff, bufSize, false);
            }

            // bEOF is only set here and never cleared: a fill that stops short of the buffer has
            // reached the end of the stream.
            if (nReadLen < bufSize)
                bEOF = true;

            // Whatever was kept now starts at index 0, which Peek relies on when it turns an
            // absolute offset into an offset from nStartPos.
            nStartPos = 0;
        }

        public bool bEOF;
        public byte[] buff;
        /// <summary>
        /// Number of valid bytes in buff; bytes beyond it are stale.
        /// </summary>
        public int nReadLen;
        /// <summary>
        /// Offset in buff of the first byte not yet used up.
        /// </summary>
        public int nStartPos;
        /// <summary>
        /// Length of the line found by the last successful Peek, measured from nStartPos.
        /// </summary>
        public int nLineLen;
        private Stream stream;

        public int bufSize = 4096;

        /// <summary>
        /// Find the next read for query, do not remove from the input buffer.
        /// </summary>
        /// <returns>if the next read exist return true, otherwise return false.</returns>
        public bool Peek()
        {

            // All buffered bytes are used up and no more can be read, so there is no further line.
            if ((nStartPos == nReadLen) && bEOF == true)
                return false;

            if (nStartPos == nReadLen)
            {
                RechargeBuf();
            }

            //skip the control characters in front of a line
            while ((buff[nStartPos] < 20) && nStartPos < nReadLen)//in case the file only contain empty content or './n'
            {
                nStartPos++;
                if (nStartPos == nReadLen)
                {
                    if (bEOF == true)
                        break;
                    RechargeBuf();

                    if (nReadLen == 0)
                        return false;
                }

            }
            //get the length of one line.
            int ch = nStartPos;
            // Line bytes are those at or above 20. On reaching the buffer end, ch is made relative
            // to nStartPos because RechargeBuf moves the line to index 0, so ch keeps pointing at
            // the same byte.
            while (buff[ch] >= 20 && ch < nReadLen)
            {
                ch++;
                
                if (ch >= nReadLen)
                {
                    if (bEOF == true)
                        break;

                    ch = ch - nStartPos;
                    RechargeBuf();

                    // The refill added nothing past the line, so the line ends at the end of the
                    // data.
                    if (nReadLen <= ch)
                        break;
                }
            }

            // Example: nStartPos 10 and the first control byte at 46 give nLineLen 36.
            nLineLen = ch - nStartPos;

            // Zero means only control bytes were left.
            if (nLineLen > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Move to the next sequence line, go over the rest in current line.
        /// </summary>
        protected void AdvanceLine()
        {
            // Skips the leading control bytes and the whole next line without copying it.
            if (!Peek())
                return;

            nStartPos += nLineLen;
        }

        /// <summary>
        /// Read short sequence from nowhere.
        /// </summary>
        /// <returns>The sequence read.</returns>
        public virtual byte[] ReadSeqLine()
        {
            if (!Peek())
                return null;

            // Returns a copy, so the caller keeps the line after the buffer is refilled; null
            // marks the end of input.
            byte[] line = new byte[nLineLen];
            System.Array.Copy(buff, nStartPos, line, 0, nLineLen);

            nStartPos += nLineLen;
            
            return line;
        }

     
    }

}
