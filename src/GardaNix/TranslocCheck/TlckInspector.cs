/*
 * Turns the translocated contigs held in the DataHouse into chimeric-contig candidates and writes
 * them out. FusionInspect rebuilds each contig in single-read or paired mode, filters it, and
 * fills listChimericContig. Output must run afterwards, because it works only from that list. It
 * writes a text summary through the TlckWriter and assembly files through SimpleAceWriter: a read
 * file and a translocation-read file, plus a pair file in paired mode.
 */
using System.Collections.Generic;
using GardaNix.GSLib;

namespace GardaNix.TranslocCheck
{
	public class TlckInspector
	{
		private DataHouse  dh;
		private EbarParas  paras;
		private TlckWriter writer;
		private TlckStatistics statistics;

		/// <summary>
		/// These are defaults that PassParameters overwrites from paras during construction.
		/// </summary>
		private int minFusionDistance = 500;
		private int indexLen = 12;

		private List<ChimericContig> listChimericContig= new List<ChimericContig>();

		#region Constructor

		public TlckInspector(DataHouse dh, EbarParas paras, TlckWriter writer, TlckStatistics statistics)
		{
			this.dh = dh;
			this.paras = paras;
			this.writer = writer;
			this.statistics = statistics;
			PassParameters();
		}

		/// <summary>
		/// Can be called again to copy indexLen and minFusionDistance anew after paras changes.
		/// </summary>
		public void PassParameters()
		{
			indexLen = paras.indexLen;
			minFusionDistance = paras.minFusionDistance;
		}

		#endregion Constructor

		/// <summary>
		/// find fusion genes from translocation events
		/// </summary>
		public void FusionInspect()
		{
			// Cleared so that a second call rebuilds the candidates instead of appending to the
			// previous run.
			listChimericContig.Clear();
			// Loops over listSeqTransloc and takes the same index in listTransloc, so the two
			// lists must be aligned and listTransloc at least as long.
			for (int i=0; i<dh.listSeqTransloc.Count; i++)
			{
				TranslocInfo tlci = dh.listTransloc[i];
				Sequence seq = dh.listSeqTransloc[i];
				
				// The two nested ifs act as one condition. With filtering on, a contig is skipped
				// if either path's chromosome map contains "chrM"; with filtering off, every
				// contig goes on.
				if (!paras.bFiltering || tlci.Path1ChrMap.IndexOf("chrM")<0)		// bypass mitochondria
				if (!paras.bFiltering || tlci.Path2ChrMap.IndexOf("chrM")<0)		// bypass mitochondria
				{
					ChimericContig ctg = new ChimericContig(dh, paras, tlci, seq);
					// Output also branches on paras.bSingle, so the rebuild mode chosen here
					// matches the writer used later.
					if (paras.bSingle)
					{
						ctg.ReconstructContigSingleMode();
					}
					else
					{
						ctg.ReconstructContig();
					}
					if (ctg.CheckKeyword(paras.strKeyword))
					{
						// Without filtering, every contig passing the keyword check is kept. In
						// single mode, a contig is kept only with 1 to 99 junction-crossing reads;
						// in paired mode, only if CheckChimeric accepts it.
						if (!paras.bFiltering) 
							listChimericContig.Add(ctg);
						else if (paras.bSingle)
						{
							int n = ctg.GetReadTranslocCount();
							if (n<100 && n>0) 
								listChimericContig.Add(ctg);
						}
						else if (ctg.CheckChimeric())
						{
							listChimericContig.Add(ctg);
						}
					}
				}
			}
		}

		public void Output()
		{
			// Call after FusionInspect; with an empty list, only the header line and AS records
			// with zero counts are written.
			if (paras.bSingle)
				OutputSingle();
			else
				OutputPair();
		}

		public void OutputSingle()
		{
			writer.WriteLine("Filtered {0} candidates from {1} translocated contigs", listChimericContig.Count, dh.listSeqTransloc.Count);
			// nAssCnt and nTlocCnt sum read copies over all candidates and become the totals in
			// the AS record of each file.
			int nAssCnt = 0, nTlocCnt = 0;
			foreach (ChimericContig ctg in listChimericContig)
			{
				TranslocInfo tlci=ctg.translocInfo;
				string strInfo;
				strInfo = string.Format(";{0}", tlci.ContigName);
				writer.WriteChimericInfo(strInfo);
				strInfo = string.Format("; left insert ({0}) cross insert ({1}) right insert ({2})",
					ctg.readCountLeft, ctg.readCountChimeric, ctg.readCountRight);
				writer.WriteChimericInfo(strInfo);

				string strHeaderLeft = string.Format(">{0}", tlci.Path1ChrMap);
				writer.WriteChimericSequence(strHeaderLeft, ctg.strLeftTranscript);
				string strHeaderRght = string.Format(">{0}", tlci.Path2ChrMap);
				writer.WriteChimericSequence(strHeaderRght, ctg.strRightTranscript);
				writer.WriteChimericSpace();

				nAssCnt += ctg.GetReadCount();
				// The copies of the reads that cross the junction; GetReadTranslocCount also
				// refills listFoundReadsFiltered, whose AF/RD records below are written once per
				// copy, so this must match them.
				nTlocCnt += ctg.GetReadTranslocCount();
			}

			int total=listChimericContig.Count;
			ReadLocCountComparer comparer = new ReadLocCountComparer();
			string tag, strContigName, seq1;
			int numSeq1;
			// The first file holds every found read of each candidate, placed on the sequence from
			// GetChimericContigSequence.
			SimpleAceWriter awriter = new SimpleAceWriter(paras.strAceReadPath);
			awriter.WriteRecordAS(total,nAssCnt);
			for (int i=0; i<total; i++)
			{
				ChimericContig ctg = listChimericContig[i];
				List<ReadLocCount> list = ctg.listFoundReads;
				// Sorting once before both loops keeps the AF and RD records in the same order, so
				// the n-th AF and n-th RD record of a contig carry the same tag.
				list.Sort(comparer);
				// The number after "@" is strLeftTranscript.Length+1, so a 350-base left part
				// gives "_R@351".
				strContigName =  ctg.GetContigName() + "_R@" + (ctg.strLeftTranscript.Length+1).ToString();
				seq1 = ctg.GetChimericContigSequence();
				numSeq1 = ctg.GetReadCount();
				awriter.WriteRecordCO(strContigName, seq1, numSeq1);
				awriter.WriteLine();
				awriter.WriteRecordBQ(seq1.Length);
				awriter.WriteLine();
				foreach (ReadLocCount rlc in list)
				{
					// Positive IDs become P tags and the others M tags with the sign dropped. For
					// the third candidate (i=2), readID -42 gives "C3M42" and readID 0 gives
					// "C3M0".
					if (rlc.readID>0)
						tag = string.Format("C{0}P{1}", i+1, rlc.readID);
					else
						tag = string.Format("C{0}M{1}", i+1, -rlc.readID);
					awriter.WriteRecordAF(tag, ctg.GetChimericReadPos(rlc.readLocation), rlc.readCount);
				}
				awriter.WriteLine();
				foreach (ReadLocCount	rlc in list)
				{
					if (rlc.readID>0)
						tag = string.Format("C{0}P{1}",i+1, rlc.readID);
					else
						tag = string.Format("C{0}M{1}",i+1, -rlc.readID);
					awriter.WriteRecordRD(tag, ctg.GetChimericReadSequence(rlc), rlc.readCount);
				}

			}	
			awriter.Close();

			// The second file holds only the reads in listFoundReadsFiltered, with nTlocCnt as its
			// total.
			awriter = new SimpleAceWriter(paras.strAceTranslocPath);
			awriter.WriteRecordAS(total,nTlocCnt);
			for (int i=0; i<total; i++)
			{
				ChimericContig ctg = listChimericContig[i];
				List<ReadLocCount> list = ctg.listFoundReadsFiltered;
				list.Sort(comparer);
				strContigName =  ctg.GetContigName() + "_T@" + (ctg.strLeftTranscript.Length+1).ToString();
				seq1 = ctg.GetChimericContigSequence();
				numSeq1 = ctg.GetReadTranslocCount();
				awriter.WriteRecordCO(strContigName, seq1, numSeq1);
				awriter.WriteLine();
				awriter.WriteRecordBQ(seq1.Length);
				awriter.WriteLine();
				foreach (ReadLocCount rlc in list)
				{
					if (rlc.readID>0)
						tag = string.Format("C{0}P{1}",i+1, rlc.readID);
					else
						tag = string.Format("C{0}M{1}",i+1, -rlc.readID);
					awriter.WriteRecordAF(tag, ctg.GetChimericReadPos(rlc.readLocation), rlc.readCount);
				}
				awriter.WriteLine();
				foreach (ReadLocCount rlc in list)
				{
					if (rlc.readID>0)
						tag = string.Format("C{0}P{1}",i+1, rlc.readID);
					else
						tag = string.Format("C{0}M{1}",i+1, -rlc.readID);
					awriter.WriteRecordRD(tag, ctg.GetChimericReadSequence(rlc), rlc.readCount);
				}
			}	
			awriter.Close();
			}

		public void OutputPair()
		{
			writer.WriteLine("Filtered {0} candidates from {1} translocated contigs", listChimericContig.Count, dh.listSeqTransloc.Count);
			int nAssCnt = 0, nTlocCnt = 0;
			foreach (ChimericContig ctg in listChimericContig)
			{
				TranslocInfo tlci=ctg.translocInfo;
				string strInfo;
				strInfo = string.Format(";{0}", tlci.ContigName);
				writer.WriteChimericInfo(strInfo);
				strInfo = string.Format("; left insert ({0}) cross insert ({1}) right insert ({2})",
					ctg.readCountLeft, ctg.readCountChimeric, ctg.readCountRight);
				writer.WriteChimericInfo(strInfo);

				string strHeaderLeft = string.Format(">{0}", tlci.Path1ChrMap);
				writer.WriteChimericSequence(strHeaderLeft, ctg.strLeftTranscript);
				string strHeaderRght = string.Format(">{0}", tlci.Path2ChrMap);
				writer.WriteChimericSequence(strHeaderRght, ctg.strRightTranscript);
				writer.WriteChimericSpace();

				nAssCnt += ctg.GetPairCount();
				nTlocCnt += ctg.GetPairTranslocCount();
			}

			int total=listChimericContig.Count;
			ReadLocCountComparer comparer = new ReadLocCountComparer();
			string tag, strContigName, seq1;
			int numSeq1;
			SimpleAceWriter awriter = new SimpleAceWriter(paras.strAceReadPath);
			// Counts here are pairs, so the read-level files double them in the AS and CO records,
			// two reads per pair.
			awriter.WriteRecordAS(total,nAssCnt*2);
			for (int i=0; i<total; i++)
			{
				ChimericContig ctg = listChimericContig[i];
				// The list comes from ToReadList here and from ToChimericReadList in the second
				// file. Each is sorted before its AF and RD loops for the same reason as in
				// OutputSingle.
				List<ReadLocCount> list = ctg.ToReadList();
				list.Sort(comparer);
				strContigName =  ctg.GetContigName() + "_R@" + (ctg.strLeftTranscript.Length+1).ToString();
				seq1 = ctg.GetChimericContigSequence();
				numSeq1 = ctg.GetPairCount();
				awriter.WriteRecordCO(strContigName, seq1, numSeq1*2);
				awriter.WriteLine();
				awriter.WriteRecordBQ(seq1.Length);
				awriter.WriteLine();
				foreach (ReadLocCount rlc in list)
				{
					if (rlc.readID>0)
						tag = string.Format("C{0}P{1}",i+1, rlc.readID);
					else
						tag = string.Format("C{0}M{1}",i+1, -rlc.readID);
					awriter.WriteRecordAF(tag, ctg.GetChimericReadPos(rlc.readLocation), rlc.readCount);
				}
				awriter.WriteLine();
				foreach (ReadLocCount rlc in list)
				{
					if (rlc.readID>0)
						tag = string.Format("C{0}P{1}",i+1, rlc.readID);
					else
						tag = string.Format("C{0}M{1}",i+1, -rlc.readID);
					awriter.WriteRecordRD(tag, ctg.GetChimericReadSequence(rlc), rlc.readCount);
				}

			}	
			awriter.Close();

			awriter = new SimpleAceWriter(paras.strAceTranslocPath);
			awriter.WriteRecordAS(total,nTlocCnt * 2);
			for (int i=0; i<total; i++)
			{
				ChimericContig ctg = listChimericContig[i];
				List<ReadLocCount> list = ctg.ToChimericReadList();
				list.Sort(comparer);
				strContigName =  ctg.GetContigName() + "_T@" + (ctg.strLeftTranscript.Length+1).ToString();
				seq1 = ctg.GetChimericContigSequence();
				numSeq1 = ctg.GetPairTranslocCount();
				awriter.WriteRecordCO(strContigName, seq1, numSeq1*2);
				awriter.WriteLine();
				awriter.WriteRecordBQ(seq1.Length);
				awriter.WriteLine();
				foreach (ReadLocCount rlc in list)
				{
					if (rlc.readID>0)
						tag = string.Format("C{0}P{1}",i+1, rlc.readID);
					else
						tag = string.Format("C{0}M{1}",i+1, -rlc.readID);
					awriter.WriteRecordAF(tag, ctg.GetChimericReadPos(rlc.readLocation), rlc.readCount);
				}
				awriter.WriteLine();
				foreach (ReadLocCount rlc in list)
				{
					if (rlc.readID>0)
						tag = string.Format("C{0}P{1}",i+1, rlc.readID);
					else
						tag = string.Format("C{0}M{1}",i+1, -rlc.readID);
					awriter.WriteRecordRD(tag, ctg.GetChimericReadSequence(rlc), rlc.readCount);
				}
			}	
			awriter.Close();

			// The third file has one entry per pair, so nAssCnt and GetPairCount are used without
			// doubling, and tags come from ReadPairToTag instead of the C/P/M scheme.
			awriter = new SimpleAceWriter(paras.strAcePairPath);
			awriter.WriteRecordAS(total,nAssCnt);
			for (int i=0; i<total; i++)
			{
				ChimericContig ctg = listChimericContig[i];
				ReadPairCenterComparer comparer1 = new ReadPairCenterComparer();
				// listFoundPairs is sorted in place, and both the AF and the RD loop walk it, so
				// their records come out in the same order.
				ctg.listFoundPairs.Sort(comparer1);
				strContigName =  ctg.GetContigName() + "_P@" + (ctg.strLeftTranscript.Length+1).ToString();
				seq1 = ctg.GetChimericContigSequence();
				numSeq1 = ctg.GetPairCount();
				awriter.WriteRecordCO(strContigName, seq1, numSeq1);
				awriter.WriteLine();
				awriter.WriteRecordBQ(seq1.Length);
				awriter.WriteLine();
				string pairTag;
				foreach (ReadPairPosition rpp in ctg.listFoundPairs)
				{
					 pairTag = ctg.ReadPairToTag(rpp.readID1, rpp.readID2);
					awriter.WriteRecordAF(pairTag, ctg.GetChimericReadPos(rpp), rpp.copies);
				}
				awriter.WriteLine();
				foreach (ReadPairPosition rpp in ctg.listFoundPairs)
				{
					pairTag = ctg.ReadPairToTag(rpp.readID1, rpp.readID2);
					awriter.WriteRecordRD(pairTag, ctg.GetChimericPairSequence(rpp), rpp.copies);
				}
			}	
			awriter.Close();
		}
	}
}
