/*
 * Command-line entry point that runs the check in four timed steps: read the transloc file, read
 * the contig file, build read indices, then inspect and output the contigs. One parameter object,
 * one data store and one writer are shared by the indexer and the inspector. Each step writes its
 * label with the value returned when its timer record begins. The run stops at the first failed
 * step.
 */
using GardaNix.GSLib;

namespace GardaNix.TranslocCheck
{
    class Program
    {
        /// <summary>
        /// Field initializers run before Main, so dataHouse is built with paras before Config has
        /// parsed the arguments.
        /// </summary>
        static EbarParas paras = new EbarParas();
        static DataHouse dataHouse = new DataHouse(paras);
        static TlckStatistics statistics;
        static TlckWriter writer;
        static EbarTimer timer;

        static void Main(string[] args)
        {
            // A false return from Config ends the run before the timer and writer are created.
            if (!paras.Config(args)) return;

            timer = new EbarTimer();
            // create a writer and a timer
            writer = new TlckWriter(paras);
            // record the command line
            writer.WriteCommand(args);

            string msg;

            // write header line
            msg = "==============================================================================";
            writer.WriteLine(msg);
            msg = " TranslocCHECK(beta): check chimeric acontigs from paired-end RNA-Seq assembly";
            writer.WriteLine(msg);
            msg = "                                                     V0.0.1 (A1) @2015/01/15";
            writer.WriteLine(msg);
            msg = "                                by Alex Doe (alex.doe@mail.example), Taiwan";
            writer.WriteLine(msg);
            msg = "==============================================================================";
            writer.WriteLine(msg);

            TlckIndexing indexer = new TlckIndexing(paras, dataHouse, writer);
            msg = string.Format("Step 1: read transloc file   ...{0}", timer.BeginRecord("1:ReadTransloc"));
            writer.WriteLine(msg);
            // Each read step writes a failure line and returns without ending its timer record.
            if (!indexer.ReadTranslocFile())
            {
                writer.WriteLine("Failed@ReadTranslocFile");
                return;
            }
            timer.EndRecord("1:ReadTransloc");

            msg = string.Format("Step 2: read contig file     ...{0}", timer.BeginRecord("2:ReadContig"));
            writer.WriteLine(msg);

            if (!indexer.ReadContigFile())
            {
                writer.WriteLine("Failed@ReadContigFile: may be inconsistent with the Transloc file");
                return;
            }
            timer.EndRecord("2:ReadContig");

            msg = string.Format("Step 3: Build read indices   ...{0}", timer.BeginRecord("3:indexing"));
            writer.WriteLine(msg);
            // A failed build returns without a failure line, and Close and the step 3 EndRecord
            // are skipped.
            if (!indexer.Build()) return;


            indexer.Close();
            timer.EndRecord("3:indexing");

            // The counts are read after indexing is closed. nSerials becomes the distinct read
            // total, and nPairs is passed both as the pair count and as the distinct pair total.
            int nSpots = dataHouse.spotCount;
            int nPairs = dataHouse.pairCount;
            int nSerials = dataHouse.serialCount;

            statistics = new TlckStatistics(nSpots, nPairs, paras.readLen, nSerials, nPairs, paras.insertLength);

            // Runs after the statistics object exists, so the inspector below gets both the
            // finished indices and those statistics.
            indexer.FinishIndexingAndMapping();

            msg = string.Format("Step 4: Check transloc contigs       ...{0}", timer.BeginRecord("4:Check"));
            writer.WriteLine(msg);

            TlckInspector inspector = new TlckInspector(dataHouse, paras, writer, statistics);
            inspector.FusionInspect();
            inspector.Output();

            msg = "==============================================================================";
            writer.WriteLine(msg);
            msg = string.Format("Check: Finished at    ...{0}", timer.EndRecord("4:Check"));
            writer.WriteLine(msg);

            writer.Finished();

        }// Main() method

    } // class Program
}// namespace
