/*
 * Wraps a CompactString with a strand tag and passes each string and integer-code query on to it.
 * When the strand is Greater, the head and tail calls are swapped and the R-suffixed variants are
 * used. This lets a caller read the stored read in the other orientation through the same members.
 * Any other strand, including the Neutral strand given to reads built from text, uses the plain
 * forward methods.
 */
namespace GardaNix.GSLib
{
    /// <summary>
    /// Structure used to hold a read sequence from FASTQ file.
    /// </summary>
    public class SeqRead
    {
        private CompactString cs;
        private XStrand strand;

        public SeqRead(CompactString csRef, XStrand strandDir)
        {
            cs = csRef;
            strand = strandDir;
        }

        public SeqRead(string readStr)
        {
            cs = new CompactString(readStr);
            // A read built from text is Neutral, so every query below takes the non-Greater
            // branch.
            strand = XStrand.Neutral;
        }

        public override string ToString()
        {
            if (strand == XStrand.Greater)
                return new string(cs.ToCharArrayR());
            return new string(cs.ToCharArray());
        }

        /// <summary>
        /// For a Greater strand, a code asked for from the head is taken from the stored tail with
        /// the same begin and length. ToIntCodeFromTail below mirrors this.
        /// </summary>
        public int ToIntCodeFromHead(int begin, int nCodeLen)
        {
            if (strand == XStrand.Greater)
                return cs.ToIntCodeFromTail(begin, nCodeLen);
            return cs.ToIntCodeFromHead(begin, nCodeLen);
        }

        public int ToIntCodeFromTail(int begin, int nCodeLen)
        {
            if (strand == XStrand.Greater)
                return cs.ToIntCodeFromHead(begin, nCodeLen);
            return cs.ToIntCodeFromTail(begin, nCodeLen);
        }

        public int HeadCode(int nCodeLen)
        {
            if (strand == XStrand.Greater)
                return cs.HeadCodeR(nCodeLen);
            return cs.HeadCode(nCodeLen);
        }

        public int TailCode(int nCodeLen)
        {
            if (strand == XStrand.Greater)
                return cs.TailCodeR(nCodeLen);
            return cs.TailCode(nCodeLen);
        }

        /// <summary>
        /// Length comes straight from the stored string, whatever the strand.
        /// </summary>
        public int Length
        {
            get
            {
                return cs.Length;
            }
        }
    }
}
