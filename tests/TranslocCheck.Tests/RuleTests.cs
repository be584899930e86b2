/*
 * Unit tests that call the library directly rather than running the program: the rules of
 * ChimericContig, error tolerance, reading transloc and contig files and counting pairs in
 * TlckIndexing, the stored-data option, base tallies, CompactString ordering and codes, overlap
 * output and SNP calls, and SVG number formatting. The Contig and Indexing helpers build the
 * objects with default EbarParas and a DataHouse sharing them, which is the setup most of these
 * tests rely on.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using GardaNix.GSLib;
using Xunit;

namespace GardaNix.TranslocCheck.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// A 200-base contig whose left part is its first 100 bases, with the given reads stored
        /// under IDs 1, 2, ...; a positive read ID reads the stored bases reverse complemented.
        /// </summary>
        private static ChimericContig Contig(params string[] storedReads)
        {
            // Default parameters; the DataHouse, and the contig below, are built on the same
            // instance.
            EbarParas paras = new EbarParas();
            DataHouse dh = new DataHouse(paras);
            // Read IDs start at 1, so read id is stored at index id - 1 of the arguments.
            ReadSetMem readSet = new ReadSetMem(storedReads.Length);
            for (int id = 1; id <= storedReads.Length; id++)
                readSet.PutRead(id, new CompactString(storedReads[id - 1]));
            dh.readSet = readSet;
            // The left part covers 1..100 and the right part 101..200; the bases are all A, so
            // only positions matter.
            TranslocInfo tlci = new TranslocInfo { ContigName = ">c", Path1To = 100, Path2From = 101, Path2To = 200 };
            return new ChimericContig(dh, paras, tlci, new Sequence { caption = ">c", bases = new string('A', 200) });
        }

        /// <summary>
        /// A contig whose left part is 100 bases, with 20-base reads paired at the given
        /// positions (position1, position2, position1, position2, ...).
        /// </summary>
        [Theory]
        [InlineData(true, 10, 50, 80, 110, 70, 120, 120, 160)]
        [InlineData(false, 10, 50, 80, 110, 120, 160)]
        [InlineData(false, 80, 110, 70, 120, 120, 160)]
        [InlineData(false, 10, 50, 80, 110, 70, 120)]
        [InlineData(false, 10, 50, 98, 178, 97, 177, 120, 160)]
        [InlineData(false, 10, 50, 98, 178, 2, 82, 120, 160)]
        public void CheckChimericNeedsCrossingLeftAndRightPairsInBalance(bool expected, params int[] positions)
        {
            // One 20-base read per position, so the IDs i + 1 and i + 2 given below name stored
            // reads.
            ChimericContig ctg = Contig(Enumerable.Repeat(new string('A', 20), positions.Length).ToArray());
            // In the first row (10,50) lies in the left part, (80,110) and (70,120) cross the
            // junction, and (120,160) lies in the right part; each false row drops a group or
            // swaps the crossing pairs for ones whose first read itself overlaps position 100,
            // such as 98..117.
            for (int i = 0; i < positions.Length; i += 2)
                ctg.listFoundPairs.Add(new ReadPairPosition(i + 1, i + 2, 1, positions[i], positions[i + 1], 20, 20));

            Assert.Equal(expected, ctg.CheckChimeric());
        }

        [Fact]
        public void ToleranceOfTwoEqualLengthsIsThatOfOneLength()
        {
            // Forty bases at the rate 10 give 4 errors, and the two-length overload with equal
            // lengths gives the same.
            Assert.Equal(4, Matching.ToleranceErrors(40, 10));
            Assert.Equal(4, Matching.ToleranceErrors(40, 40, 10));
        }

        /// <summary>
        /// Read 1 crosses the junction at L 100 and read 2 starts at L, so read 2 follows the "*".
        /// </summary>
        [Fact]
        public void PairSequencePutsReadTwoStartingAtTheJunctionAfterTheMark()
        {
            // Read 1 is 20 C and read 2 is 10 C then 10 A; both IDs are positive, so both are read
            // reverse complemented.
            ChimericContig ctg = Contig(new string('C', 20), "CCCCCCCCCCAAAAAAAAAA");

            string pair = ctg.GetChimericPairSequence(new ReadPairPosition(1, 2, 1, 90, 100, 20, 20));

            // Ten G from read 1, which starts at 90 and crosses 100, precede the mark, and the
            // whole reverse complement of read 2, which starts at 100, follows it.
            Assert.Equal(new string('G', 10) + "*TTTTTTTTTTGGGGGGGGGG", pair);
        }

        /// <summary>
        /// Writes the transloc text to a temporary file and passes its path through paras; no third
        /// argument is given to TlckIndexing.
        /// </summary>
        private static TlckIndexing Indexing(string translocText, out EbarParas paras, out DataHouse dh)
        {
            paras = new EbarParas();
            paras.strTranslocFile = Path.GetTempFileName();
            File.WriteAllText(paras.strTranslocFile, translocText);
            dh = new DataHouse(paras);
            return new TlckIndexing(paras, dh, null);
        }

        [Fact]
        public void ReadTranslocFileOrdersPathsByQueryAndSkipsOnePathRecords()
        {
            // ctgA lists the query range 301..600 first, so the check below shows that Path1 ends
            // up as the lower range 1..300 with its chr2 mapping.
            string twoPaths = ">ctgA len=600\nPaths (2): *** Possible translocation ***\n"
                + "  Path 1: query 301..600 (300 bp) => chr chr7:1..300 (300 bp)\n"
                + "  Path 2: query 1..300 (300 bp) => chr chr2:5..304 (300 bp)\n\n";
            string onePath = ">ctgB len=300\nPaths (1):\n  Path 1: query 1..300 (300 bp) => chr chr3:1..300 (300 bp)\n\n";

            // The one-path records before and after ctgA are skipped, leaving it as the only
            // stored record.
            TlckIndexing indexing = Indexing(onePath + twoPaths + onePath, out EbarParas paras, out DataHouse dh);
            Assert.True(indexing.ReadTranslocFile());
            TranslocInfo tlci = Assert.Single(dh.listTransloc);
            Assert.Equal(">ctgA len=600", tlci.ContigName);
            Assert.StartsWith("Paths (2)", tlci.PathsInfo);
            Assert.Equal(new object[] { 1, 300, "chr chr2:5..304 (300 bp)", 301, 600, "chr chr7:1..300 (300 bp)" },
                new object[] { tlci.Path1From, tlci.Path1To, tlci.Path1ChrMap, tlci.Path2From, tlci.Path2To, tlci.Path2ChrMap });

            // A file holding only one-path records makes ReadTranslocFile return false.
            Assert.False(Indexing(onePath, out paras, out dh).ReadTranslocFile());
        }

        [Fact]
        public void ReadContigFileFailsWhenAPathRunsPastTheContig()
        {
            // Path 2 ends at 601 while the contig has 600 bases.
            TlckIndexing indexing = Indexing(">ctg1 len=600\nPaths (2):\n  Path 1: query 1..300 (300 bp) => a\n  Path 2: query 301..601 (301 bp) => b\n",
                out EbarParas paras, out DataHouse dh);
            paras.strContigFile = Path.GetTempFileName();
            File.WriteAllText(paras.strContigFile, ">ctg1 len=600\n" + new string('A', 600) + "\n");

            Assert.True(indexing.ReadTranslocFile());
            // Reading the transloc file succeeds; only the contig check against the contig's
            // length fails.
            Assert.False(indexing.ReadContigFile());
        }

        [Theory]
        [InlineData(3, true)]
        [InlineData(2, false)]
        public void StoredDataZipCountsOnlyWithThreeEntries(int entries, bool valid)
        {
            // The zip is made in the current directory and named by -d without its extension.
            string name = "stored" + entries;
            string zipPath = Path.Combine(Directory.GetCurrentDirectory(), name + ".zip");
            using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                for (int i = 0; i < entries; i++)
                    zip.CreateEntry("part" + i);
            EbarParas paras = new EbarParas();

            paras.Config(new[] { "-d", name });

            // Deleted before the assertion, so a failed check leaves no zip behind.
            File.Delete(zipPath);
            Assert.Equal(valid, paras.bValidStoredZipFile);
        }

        /// <summary>
        /// The same read pair is seen in both orders: one pair unless the data are strand-specific.
        /// </summary>
        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 2)]
        public void BuildCountsAPairSeenInBothOrdersOnceUnlessDirectional(bool directional, int pairs)
        {
            TlckIndexing indexing = Indexing("", out EbarParas paras, out DataHouse dh);
            paras.bDirectional = directional;
            // File 1 holds read1 then read2 and file 2 holds read2 then read1, so line by line the
            // pairs are (read1, read2) and (read2, read1): one pair in both orders.
            string read1 = "ACGTTGCAACGTTGCAGG", read2 = "TTGACCATGGTCAACCTA";
            ReadSource source = new ReadSource { fileName1 = Path.GetTempFileName(), fileName2 = Path.GetTempFileName() };
            File.WriteAllText(source.fileName1, read1 + "\n" + read2 + "\n");
            File.WriteAllText(source.fileName2, read2 + "\n" + read1 + "\n");
            paras.listReadSource = new List<ReadSource> { source };

            Assert.True(indexing.Build());
            Assert.Equal(pairs, dh.pairCount);
        }

        /// <summary>
        /// A full rescan (here through Join) that finds G or T level with the leader marks a tie.
        /// </summary>
        [Theory]
        [InlineData('G')]
        [InlineData('T')]
        public void RescanMarksATieWithTheLeader(char other)
        {
            // A and the joined base both have count 5, a tie for the lead.
            Base tally = new Base('A', 5);
            tally.Join(new Base(other, 5));

            Assert.False(tally.Monochroic());
        }

        [Fact]
        public void CompactStringsOfDifferentLengthsAreOrderedAndNeverEqual()
        {
            // The shorter string is a prefix of the longer one, so only length can order them; it
            // orders first, and strings of different lengths are never equal.
            CompactString shorter = new CompactString("ACGTAC"), longer = new CompactString("ACGTACA");
            CompactComparer order = new CompactComparer();
            CompactEqualityComparer equality = new CompactEqualityComparer();

            Assert.Equal(new[] { -1, 1 }, new[] { order.Compare(shorter, longer), order.Compare(longer, shorter) });
            Assert.False(equality.Equals(longer, shorter));
            Assert.False(equality.Equals(new CompactString("A"), new CompactString("AA")));
        }

        [Fact]
        public void IntCodeFromHeadSkipsAnNBeforeTheWindow()
        {
            // Starting at index 1 skips the N and gives 27 for ACGT; starting at 0 puts the N in
            // the window and gives -1.
            Assert.Equal(27, new CompactString("NACGT").ToIntCodeFromHead(1, 4));
            Assert.Equal(-1, new CompactString("NACGT").ToIntCodeFromHead(0, 4));
        }

        [Fact]
        public void OutputOfAnOverlapWithNoBoldPositionIsEmpty()
        {
            Assert.Equal("", new OverlapString("ACGT", 1).Output());
        }

        [Fact]
        public void CoverageSvgPathUsesPointDecimalsUnderACommaLocale()
        {
            // German formatting writes decimals with a comma; the saved culture is restored in
            // finally even if writing fails.
            CultureInfo saved = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            string path = Path.GetTempFileName();
            try
            {
                SimpleSVGWriter svg = new SimpleSVGWriter(path);
                svg.WriteContigCoverage("a", "c", 1, new[] { 4, 8 }, 6, 0, 8, 1, 0);
                svg.Close();
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }

            // The path must use point decimals; carriage returns are removed so the expected line
            // ends match on any platform.
            Assert.Contains("d=\"M10,220.00\n L 410.00  0.00\"/>", File.ReadAllText(path).Replace("\r", ""));
        }

        [Fact]
        public void SNPLociListTheBaseThatReadsDisagreeOn()
        {
            // The consensus has weight 10; the read differs only at its fourth base, A instead of
            // T, with weight 4.
            OverlapString overlap = new OverlapString("ACGTACGT", 10);
            overlap.InsertRead(0, "ACGAACGT", 4);

            SNPLocus snp = Assert.Single(overlap.GetSNPLociFromLeft());
            // The SNP is at position 4, the fourth base, called T with count 10 against the
            // alternative A with count 4.
            Assert.Equal(new object[] { 4, 'T', 'A', 10, 4 },
                new object[] { snp.position, snp.baseCalled, snp.baseAlternative, snp.countCalled, snp.countAlternative });
        }
    }
}
