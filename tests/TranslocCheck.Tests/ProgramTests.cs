/*
 * End-to-end tests that run the built program as its own process inside a fresh Workspace folder
 * holding the example reads, contigs and transloc file, then check the console text and the files
 * it writes. Each test builds an argument list, mostly the Example list plus options through With,
 * passes it to Run, then reads the text report and the ACE files back. AssertAce checks each ACE
 * file's counts and returns its read total, so tests can compare totals between runs: strand
 * options against all pairs, altered reads against fixed totals, and compressed input against
 * plain input.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GardaNix.TranslocCheck.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Appends the options after the six example arguments (two read files, -c contigs, -t
        /// transloc), so every run reads the same example inputs.
        /// </summary>
        private static string[] With(params string[] extra)
        {
            return Workspace.Example.Concat(extra).ToArray();
        }

        [Fact]
        public void PairModeReportsOnlyTheFusionThatPairsSpan()
        {
            using Workspace ws = new Workspace();
            // With only the example arguments, the run writes the pair ACE file as well as the
            // read and tloc ones, as the loop below checks.
            string console = ws.Run(Workspace.Example);

            foreach (string step in new[] { "Step 1:", "Step 2:", "Step 3:", "Step 4:", "Filtered 1 candidates from 3 translocated contigs" })
                Assert.Contains(step, console);
            string report = ws.Read("contigs.txt");
            Assert.Contains(";>ctg1 len=600", report);
            Assert.DoesNotContain("ctg2", report);
            Assert.DoesNotContain("ctg3", report);
            // Pulls the three insert counts out of the report; the left and right counts must be
            // nonzero and the pairs crossing the junction must number at least two.
            Match counts = Regex.Match(report, @"left insert \((\d+)\) cross insert \((\d+)\) right insert \((\d+)\)");
            Assert.True(int.Parse(counts.Groups[1].Value) > 0);
            Assert.True(int.Parse(counts.Groups[2].Value) >= 2);
            Assert.True(int.Parse(counts.Groups[3].Value) > 0);
            // Skips the FASTA header of ctg1 and joins its next ten lines, which must give at
            // least 600 bases: the first 300 are reported against chr1 and the next 300 against
            // chr5.
            string ctg1 = string.Concat(File.ReadLines(Path.Combine(ws.Dir, "contigs.fa")).Skip(1).Take(10));
            Assert.Contains(">chr chr1:1,000,001..1,000,300 (300 bp)\n" + ctg1.Substring(0, 300) + "\n", report);
            Assert.Contains(">chr chr5:2,000,001..2,000,300 (300 bp)\n" + ctg1.Substring(300, 300) + "\n", report);
            foreach (string ace in new[] { "contigs_read.ace", "contigs_tloc.ace", "contigs_pair.ace" })
                Assert.True(ws.AssertAce(ace, 1) > 0, ace);
            // Each run writes exactly one log named after the contig file.
            Assert.Single(Directory.GetFiles(ws.Dir, "contigs-*.log"));
        }

        [Theory]
        [InlineData("contigs.fa", "-S")]
        [InlineData("contigs-chimera.fa")]
        public void SingleModeWritesReadAndTlocFilesWhoseTotalsCountCopies(string contigFile, params string[] options)
        {
            using Workspace ws = new Workspace();
            // The second case passes no -S, yet the test expects the same single-mode outputs as
            // the first, with only the file name, and so the output prefix, differing.
            File.Copy(Path.Combine(ws.Dir, "contigs.fa"), Path.Combine(ws.Dir, "contigs-chimera.fa"), true);
            string prefix = Path.GetFileNameWithoutExtension(contigFile);
            ws.Run(new[] { "reads_1.fq", "reads_2.fq", "-c", contigFile, "-t", "contigs.transloc" }.Concat(options).ToArray());

            string report = ws.Read(prefix + ".txt");
            Assert.Contains(";>ctg1", report);
            Assert.DoesNotContain("ctg2", report);
            ws.AssertAce(prefix + "_read.ace", 1);
            // For the example data the tloc ACE file holds 31 reads.
            Assert.Equal(31, ws.AssertAce(prefix + "_tloc.ace", 1));
            Assert.False(ws.Has(prefix + "_pair.ace"));
        }

        [Fact]
        public void FilteringOffReportsEveryContigAndKeywordPicksOne()
        {
            using Workspace all = new Workspace();
            // -F turns filtering off, so all three contigs reach the report and the pair ACE file
            // holds three contigs.
            all.Run(With("-F"));
            string report = all.Read("contigs.txt");
            foreach (string ctg in new[] { ";>ctg1", ";>ctg2", ";>ctg3" })
                Assert.Contains(ctg, report);
            all.AssertAce("contigs_pair.ace", 3);

            using Workspace chr9 = new Workspace();
            // -K chr9 adds the keyword to every output name and keeps only the contig whose
            // mapping mentions it, ctg2.
            chr9.Run(With("-K", "chr9", "-F"));
            report = chr9.Read("contigs_chr9.txt");
            Assert.Contains(";>ctg2", report);
            Assert.DoesNotContain("ctg1", report);
            Assert.DoesNotContain("ctg3", report);
            chr9.AssertAce("contigs_chr9_read.ace", 1);
        }

        [Fact]
        public void OutputOptionNamesTheReport()
        {
            using Workspace ws = new Workspace();
            // -o replaces the report name that is otherwise taken from the contig file.
            ws.Run(With("-o", "chosen.txt"));

            Assert.Contains(";>ctg1", ws.Read("chosen.txt"));
            Assert.False(ws.Has("contigs.txt"));
        }

        [Theory]
        [InlineData("No inputfile.", "-c", "contigs.fa", "-t", "contigs.transloc")]
        [InlineData("Odd inputfiles(1)", "reads_1.fq", "-c", "contigs.fa", "-t", "contigs.transloc")]
        [InlineData("The inputfiles are the same: reads_1.fq.", "reads_1.fq", "reads_1.fq", "-c", "contigs.fa", "-t", "contigs.transloc")]
        [InlineData("The inputfile nothere.fq is missing.", "reads_1.fq", "nothere.fq", "-c", "contigs.fa", "-t", "contigs.transloc")]
        [InlineData("No contig inputfile.", "reads_1.fq", "reads_2.fq", "-t", "contigs.transloc")]
        [InlineData("No transloc file (gmap output).", "reads_1.fq", "reads_2.fq", "-c", "contigs.fa")]
        [InlineData("ex: TranslocCheck inputfile1 inputfile2", "reads_1.fq", "reads_2.fq", "-x", "-c", "contigs.fa", "-t", "contigs.transloc")]
        [InlineData("(1) Basic IO parameters", "-h")]
        [InlineData("TranslockCheck(Beta):V0.0.1", "-?")]
        public void BadInputOrHelpPrintsAMessageAndRunsNothing(string message, params string[] args)
        {
            using Workspace ws = new Workspace();
            // Each case fails argument checks or asks for help, so the expected message must
            // appear and no processing step may start.
            string console = ws.Run(args);

            Assert.Contains(message, console);
            Assert.DoesNotContain("Step 1", console);
            // The workspace starts with four copied inputs, so four files means no report, ACE or
            // log file was written.
            Assert.Equal(4, Directory.GetFiles(ws.Dir).Length);
        }

        [Fact]
        public void TranslocRecordWithoutItsContigStopsAtReadContigFile()
        {
            using Workspace ws = new Workspace();
            // Renaming ctg2 to ctg9 leaves a transloc record with no matching contig in
            // contigs.fa.
            File.WriteAllText(Path.Combine(ws.Dir, "contigs.transloc"), ws.Read("contigs.transloc").Replace(">ctg2", ">ctg9"));

            string console = ws.Run(Workspace.Example);

            Assert.Contains("Failed@ReadContigFile", console);
            Assert.DoesNotContain("Step 3", console);
        }

        /// <summary>
        /// Reuses the workspace, so each call overwrites the previous run's outputs before its pair
        /// ACE total is read.
        /// </summary>
        private static int PairTotal(Workspace ws, params string[] options)
        {
            string console = ws.Run(With(options));
            Assert.Contains("Filtered 1 candidates", console);
            Assert.Contains(";>ctg1", ws.Read("contigs.txt"));
            return ws.AssertAce("contigs_pair.ace", 1);
        }

        [Fact]
        public void StrandSpecificRunsUseTheirPartOfThePairs()
        {
            using Workspace ws = new Workspace();
            int all = PairTotal(ws);
            int sense1 = PairTotal(ws, "-1");
            int sense2 = PairTotal(ws, "-2");

            // Each strand option must keep some pairs and drop at least one, compared with the run
            // that uses both strands.
            Assert.InRange(sense1, 1, all - 1);
            Assert.InRange(sense2, 1, all - 1);
        }

        /// <summary>
        /// Every third read 1 gets its 4th base changed, one difference each, well within the
        /// error tolerance: the forward and backward lookups must still place those reads.
        /// </summary>
        [Fact]
        public void ReadsWithOneErrorAreStillPlaced()
        {
            using Workspace ws = new Workspace();
            int sense1 = PairTotal(ws, "-1");
            string[] lines = ws.Read("reads_1.fq").Split('\n');
            for (int r = 0; 4 * r + 1 < lines.Length; r += 3)
            {
                char[] bases = lines[4 * r + 1].ToCharArray();
                // Rotates A to C, C to G, G to T and T to A; any other character, such as N, stays
                // unchanged.
                bases[3] = bases[3] switch { 'A' => 'C', 'C' => 'G', 'G' => 'T', 'T' => 'A', _ => bases[3] };
                lines[4 * r + 1] = new string(bases);
            }
            File.WriteAllText(Path.Combine(ws.Dir, "reads_1.fq"), string.Join("\n", lines));

            // For the example with these changes, the pair total is 118 and the read ACE total in
            // single mode is 238; the strand 1 total must match the run on unchanged reads.
            Assert.Equal(118, PairTotal(ws));
            Assert.Equal(sense1, PairTotal(ws, "-1"));
            ws.Run(With("-S"));
            Assert.Equal(238, ws.AssertAce("contigs_read.ace", 1));
        }

        [Fact]
        public void SingleModeOnStrandSpecificDataReportsTheFusion()
        {
            using Workspace ws = new Workspace();
            string console = ws.Run(With("-S", "-1"));

            Assert.Contains("Filtered 1 candidates", console);
            Assert.Contains(";>ctg1", ws.Read("contigs.txt"));
            ws.AssertAce("contigs_tloc.ace", 1);
        }
    
        [Fact]
        public void CompressedReadFilesGiveTheSameResultsAsPlainOnes()
        {
            // Each ending gets its own workspace; the first run's four outputs become the expected
            // ones, and later runs must match them exactly.
            string[] outputs = { "contigs.txt", "contigs_read.ace", "contigs_tloc.ace", "contigs_pair.ace" };
            string[] expected = null;
            foreach (string ending in new[] { "", ".gz", ".bz2" })
            {
                using Workspace ws = new Workspace();
                // The using declarations end with each mate iteration, so each big file is flushed
                // and closed before the program reads it.
                foreach (string mate in new[] { "reads_1.fq", "reads_2.fq" })
                {
                    string text = ws.Read(mate);
                    using Stream file = File.Create(Path.Combine(ws.Dir, "big_" + mate + ending));
                    using Stream stream = ending == ".gz" ? new System.IO.Compression.GZipStream(file, System.IO.Compression.CompressionMode.Compress)
                        : ending == ".bz2" ? new ICSharpCode.SharpZipLib.BZip2.BZip2OutputStream(file) : file;
                    using StreamWriter writer = new StreamWriter(stream);
                    // Forty copies of each read file give a larger input in which every read pair
                    // repeats.
                    for (int k = 0; k < 40; k++)
                        writer.Write(text);
                }
                ws.Run("big_reads_1.fq" + ending, "big_reads_2.fq" + ending, "-c", "contigs.fa", "-t", "contigs.transloc");
                string[] results = outputs.Select(ws.Read).ToArray();
                Assert.Contains(";>ctg1", results[0]);
                if (expected == null)
                    expected = results;
                Assert.Equal(expected, results);
            }
        }
    }
}
