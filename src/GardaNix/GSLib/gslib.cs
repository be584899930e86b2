/*
 * Writes contig layouts to .ace files and sequences to FASTA files, reads plain or gzipped FASTA,
 * keeps a numbered read set in memory and counts read pairs. Read IDs are signed throughout: the
 * absolute value is a serial number from 1, and the sign picks the strand, written as P or M in
 * ace tags and as Greater or Lesser in a SeqRead. Both writers own a StreamWriter, so records come
 * out in the order they are called and stay buffered until Close. ReadSetMem writes the same
 * layout that its Stream constructor reads back: a count line, then one coded read per line.
 * PairMap splits pair keys across 256 dictionaries using the low bits of both IDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using System.IO.Compression;

namespace GardaNix.GSLib
{
	#region SimpleReadWriter ...

	//
	// Write to *.ace file
	public class SimpleAceWriter
	{
		/// <summary>
		/// Every record goes through this writer in call order; output is buffered until Close
		/// flushes it.
		/// </summary>
		System.IO.StreamWriter sw;

		// filename: *.ace file to be generated
		public SimpleAceWriter ( string filename )
		{
			sw = new StreamWriter(filename);
		}

		// create a child-record AS: Store summary of the contig-layout
		public void WriteRecordAS ( int contigNum, int readNum )
		{
			// Writes the header line with the given contig and read totals, then the blank line
			// that separates records.
			sw.WriteLine("AS {0} {1}", contigNum, readNum);
			sw.WriteLine();
		}

		// create a child-record CO: contig sequence
		public void WriteRecordCO ( string contigName, string sequenceBases, int readCount )
		{
			// The header gives the name, the base count and the read count, then the fixed fields
			// 1 and U; the loop below wraps the bases at 100 per line.
			sw.WriteLine("CO {0} {1} {2} 1 U", contigName, sequenceBases.Length, readCount);
			int j;
			// The loop runs only while more than 100 bases are left, so the last 1 to 100 bases
			// always go on the final line. 250 bases print as 100, 100 and 50, exactly 100 print
			// as one line, and an empty sequence gives one empty line.
			for(j=0; j<sequenceBases.Length-100; j+=100){
				sw.WriteLine ( sequenceBases.Substring(j,100) );
			}
			sw.WriteLine ( sequenceBases.Substring(j) );
			sw.WriteLine ();
		}

		// create a child-record BQ: base quality-soring (all 40)
		public void WriteRecordBQ ( int seqCount )
		{
			sw.WriteLine("BQ");
			int j;
			// This uses the same wrapping as the base lines, with one 40 per base. With seqCount
			// 70 the loop writes two lines of 33 (j stops at 66) and the tail loop writes the
			// other 4. A count of 0 gives one empty line.
			for(j=0; j<seqCount-33; j+=33){
				for(int k=0; k<33; k++) sw.Write ( "40 " );
				sw.WriteLine ();
			}
			for (int k=j; k<seqCount; k++) sw.Write ( "40 ");
			sw.WriteLine();
		}

		// create a child-record AF: assigns the first bases of a read to a contig
		//	- readId should be from 1 to numberOfReads.  Use in a negative sense for complemented sequences.
		//	- readPos should be from 0 to (contig length - 1).  0 points to the first bases of a contig.
		//	- copyNumbers should be >= 1.  Default = 1.  If a contig has copyNumbers >= 2, readIds below are with number for copies-number, like "260.1", "260.2
		public void WriteRecordAF ( int readID, int readPos, int copies )
		{
			readPos++; //readPos should start at one, not at zero.
			// Positive IDs print as P and all others, 0 included, as M with the sign dropped, so
			// -260 at offset 0 becomes "AF M260 U 1".
			if(copies==1){
				if(readID>0)	sw.WriteLine("AF P{0} U {1}", readID, readPos );
				else			sw.WriteLine("AF M{0} U {1}", -readID, readPos );
			}
			else{
				// With copies 3 this writes P260.1, P260.2 and P260.3 at the same position; copies
				// 0 or less writes nothing.
				for(int k=0; k<copies; k++){
					if(readID>0)	sw.WriteLine("AF P{0}.{2} U {1}", readID, readPos, k+1 );
					else			sw.WriteLine("AF M{0}.{2} U {1}", -readID, readPos, k+1 );
				}
			}
		}

		/// <summary>
		/// Writes readPos unchanged, unlike the other overloads, so callers pass the one-based
		/// value.
		/// </summary>
		public void WriteRecordAF ( string readTag, int readPos )
		{
			sw.WriteLine("AF {0} U {1}", readTag, readPos);
		}

		// create a child-record AF: assigns the first bases of a read to a contig
		//	- readId should be from 1 to numberOfReads.  Use in a negative sense for complemented sequences.
		//	- readPos should be from 0 to (contig length - 1).  0 points to the first bases of a contig.
		//	- copyNumbers should be >= 1.  Default = 1.  If a contig has copyNumbers >= 2, readIds below are with number for copies-number, like "260.1", "260.2
		public void WriteRecordAF ( int readID1, int readID2, int readPos, int copies )
		{
			readPos++; //readPos should start at one, not at zero.
			string sReadID1;
			string sReadID2;
			// Each ID gets a P or M prefix and the two are joined into one tag, so readID1 5 and
			// readID2 -7 give "P5M7".
			if(readID1>0)	sReadID1 = string.Format("P{0}", readID1);
			else			sReadID1 = string.Format("M{0}", -readID1);

			if(readID2>0)	sReadID2 = string.Format("P{0}", readID2);
			else			sReadID2 = string.Format("M{0}", -readID2);

			if(copies==1){
				sw.WriteLine("AF {0}{1} U {2}", sReadID1, sReadID2, readPos );
			}
			else{
				// The copy suffix follows the joined tag, as in P5M7.1 and P5M7.2.
				for(int k=0; k<copies; k++){
					sw.WriteLine("AF {0}{1}.{2} U {3}", sReadID1, sReadID2, k+1, readPos );
				}
			}
		}

		public void WriteRecordAF ( string readTag, int readPos, int copies )
		{
			// The position is converted here once, and the overload it calls adds nothing, so
			// every copy of "260" at offset 0 lands at position 1.
			readPos++; //readPos should start at one, not at zero.
			if(copies==1){
				WriteRecordAF ( readTag, readPos );
			}
			else{
				for(int k=1; k<=copies; k++){
					WriteRecordAF ( readTag + "." + k.ToString(), readPos );
				}
			}
		}

		// create a child-record RD: read sequence
		// sample of read tag: "260", "260.1", "260.2"
		public void WriteRecordRD ( string readTag, string readStr, int copies )
		{
			// Copy tags use the suffixes .1 to .copies, the same ones the AF overloads produce.
			if(copies==1){
				WriteRecordRD ( readTag, readStr );
			}
			else{
				for(int k=1; k<=copies; k++){
					WriteRecordRD ( readTag + "." + k.ToString(), readStr );
				}
			}
		}

		public void WriteRecordRD ( int readID1, int readID2, string readStr, int copies )
		{
			string sReadID1;
			string sReadID2;
			// The tag is built the same way as in the two-ID AF overload, so the RD and AF names
			// match.
			if(readID1>0)	sReadID1 = string.Format("P{0}", readID1);
			else			sReadID1 = string.Format("M{0}", -readID1);

			if(readID2>0)	sReadID2 = string.Format("P{0}", readID2);
			else			sReadID2 = string.Format("M{0}", -readID2);

			if(copies==1){
				WriteRecordRD ( sReadID1 + sReadID2, readStr );
			}
			else{
				for(int k=1; k<=copies; k++){
					WriteRecordRD ( sReadID1 + sReadID2 + "." + k.ToString(), readStr );
				}
			}

		}

		/// <summary>
		/// Unlike the string-tag overload, this one wraps the bases at 100 per line and takes its P
		/// or M prefix from the sign.
		/// </summary>
		public void WriteRecordRD ( int readID, string readStr )
		{
			if(readID>0)
				sw.WriteLine ( "RD P{0} {1} 0 0", readID, readStr.Length );
			else
				sw.WriteLine ( "RD M{0} {1} 0 0", -readID, readStr.Length );
			int j;
			for(j=0; j<readStr.Length-100; j+=100){
				sw.WriteLine ( readStr.Substring(j,100) );
			}
			sw.WriteLine ( readStr.Substring(j) );
			sw.WriteLine ();

			// The QA line spans the whole read, 1 to its length, in both of its ranges.
			sw.WriteLine ( "QA 1 {0} 1 {0}", readStr.Length );
			sw.WriteLine ();
		}

		public void WriteRecordRD ( string readTag, string readStr )
		{
			sw.WriteLine ( "RD {0} {1} 0 0", readTag, readStr.Length );
			// The whole sequence goes on one line, with no 100-base wrap.
			sw.WriteLine ( readStr );
			sw.WriteLine ();

			sw.WriteLine ( "QA 1 {0} 1 {0}", readStr.Length );
			sw.WriteLine ();
		}

		// write an empty line
		public void WriteLine ()
		{
			sw.WriteLine();
		}
		
		// close the stream
		public void Close ()
		{
			// Flushes the buffered records and closes the file; writing any record after this
			// throws.
			sw.Close();
		}
	}

	//
	// Managing the List whether readID is Self RC such as 1, 3, 5
	//
	public class SelfRCControl
	{
		/// <summary>
		/// Lookups use the absolute value, so the entries are expected to be positive serial
		/// numbers.
		/// </summary>
		HashSet<int> setSelfRC = new HashSet<int>();

		private int abs ( int a )
		{
			if ( a<0 ) return -a;
			else return a;
		}

		public bool IsSelfRCID ( int readID )
		{
			int absID = abs ( readID );
			if ( setSelfRC.Contains(absID) ) return true;
			else return false;
		}

		/// <summary>
		/// A listed read is its own reverse complement, so its ID keeps its sign; any other ID
		/// flips sign, so 7 becomes -7.
		/// </summary>
		public int ReverseComplement ( int readID )
		{
			int absID = abs ( readID );
			if ( setSelfRC.Contains(absID) ) 
				return readID;
			else
				return -readID;
		}

		public void PutSelfRC ( int serialNo )
		{
			// The Contains check only skips a redundant Add, since HashSet ignores duplicates
			// anyway.
			if ( ! setSelfRC.Contains(serialNo) ) 
				setSelfRC.Add ( serialNo );
		}
	}

	// ------------------------------------ reading and holding fastq data from memory ----------------------------------
	public class ReadSetMem : IReadSet
	{
		int nSerialCount;
		/// <summary>
		/// Tells WriteToFile whether to leave the stream open for the caller; each ToFile call sets
		/// it before writing.
		/// </summary>
		bool bSharedStream = false;
		/// <summary>
		/// Indexed by serial number from 1 and never filled at slot 0, so a set of n reads has n+1
		/// slots.
		/// </summary>
		CompactString[] arrRawData;
		/// <summary>
		/// Count per serial number, shared by both strands of a read.
		/// </summary>
		int[] arrCount;

		SelfRCControl selfRCControl = new SelfRCControl();
		public SelfRCControl GetSelfRCControl () { return selfRCControl; }

		// for creating and filling the set
		public ReadSetMem ( int serialCount )
		{
			nSerialCount = serialCount;
			// One extra slot, so serial numbers 1 to serialCount index the arrays directly.
			arrRawData = new CompactString[serialCount+1];
			arrCount = new int [serialCount+1];
		}

		// for reading a set from a stream made by "SameSequenceRemover"
		public ReadSetMem ( Stream stream )
		{
			// Expects the count on the first line, then one coded read per line; reading stops at
			// end of input or at the first empty line.
			StreamReader sr = new StreamReader ( stream );
			string line = sr.ReadLine();
			int count = int.Parse ( line );
			arrRawData = new CompactString[count+1];
			arrCount = new int [count+1];
			int i=0;
			// i is incremented first, so the first read lands in slot 1. Each line is also tested
			// for being its own reverse complement and, if so, recorded under its positive serial
			// number.
			for(; (line=sr.ReadLine()) != null && line.Length >0; ){
				arrRawData[++i] = new CompactString ( line );
				if ( IsSelfReverseComplement ( line ) )
					selfRCControl.PutSelfRC ( i );
			}
		}

		public bool IsIncomplete ( int readID )
		{
			// Either strand's ID points at the same stored read.
			int absID = abs ( readID );
			return arrRawData[absID].IsIncomplete ();
		}

		public bool IsSelfReverseComplement ( string readStr )
		{
			// Walks in from both ends, comparing the complement of each left base with the
			// mirrored right base. "ACGT" passes (A with T, C with G), while "ACT" fails at its
			// middle C, whose complement G differs. Any non-ACGT left base maps to N and matches
			// only an N, and an empty string returns true.
			int lft=0;
			int rgt=readStr.Length-1;
			while ( lft < (readStr.Length + 1)/ 2 ){
				char lftRC = RC(readStr[lft]);
				char rgtCh = readStr[rgt];
				if ( lftRC != rgtCh ) return false;
				lft ++; rgt --;
			}
			return true;
		}

		private char RC ( char cur )
		{
			switch(cur){
				case 'A' : return 'T';
				case 'C' : return 'G';
				case 'G' : return 'C';
				case 'T' : return 'A';
				default  : return 'N';
			}
		}

		// direct access for read trimming
		public CompactString GetCompactString ( int SerialNo )
		{
			// There is no strand handling here, so SerialNo must be the positive serial number.
			return arrRawData[SerialNo];
		}


		private int abs ( int a )
		{
			if ( a < 0 ) return -a;
			else return a;
		}
		public SeqRead GetRead ( int readID )
		{
			int serialNo = abs(readID);
			// Zero or positive IDs give the Greater strand and negative IDs the Lesser strand of
			// the same stored read.
			if ( readID >= 0 )
				return new SeqRead ( arrRawData[serialNo], XStrand.Greater );
			else
				return new SeqRead ( arrRawData[serialNo], XStrand.Lesser );
		}

		// add a prepared read (coded with the method in SameSequenceRemover) to Readset
		public void PutRead ( int SerialNo, CompactString compactString )
		{
			// Overwrites any read already in the slot, unlike the char-array overload.
			arrRawData [SerialNo] = compactString;
		}

		// add a prepared read (coded with the method in SameSequenceRemover) to Readset
		public void PutRead ( int SerialNo, string codedStr )
		{
			PutRead ( SerialNo, codedStr.ToCharArray() );
		}

		// add a prepared read (coded with the method in SameSequenceRemover) to Readset
		// becase DirectoryUtility only provides char array
		public void PutRead ( int SerialNo, char[] codedArr )
		{
			// Keeps the first read put into a slot; later puts for the same serial number are
			// ignored.
			if(arrRawData[SerialNo] == null) 
				arrRawData[SerialNo] = new CompactString ( codedArr );
		}

		public void AddCount ( int readID, int count )
		{
			int serialNo;
			// Both strands add to one counter; ID 0 falls to the else branch and uses slot 0.
			if(readID>0)	serialNo = readID;
			else			serialNo = -readID;
			arrCount[serialNo] += count;
		}

		public int GetCount ( int readID )
		{
			int serialNo;
			if(readID>0)	serialNo = readID;
			else			serialNo = -readID;
			return arrCount [ serialNo ];
		}

		// close the underlying stream, nothing is done in this time
		public void Close () {}

		// write and sync underlying stream, nothing is done in this time
		public void Sync()
		{ }

		// implements IReadSet
		public SeqRead this [int index]
		{
			get { return GetRead(index);}
		}
		
		// dump to file...
		public void ToFile ( Stream stream )
		{
			// Marked as shared, so WriteToFile flushes but leaves the caller's stream open for
			// more writing.
			bSharedStream = true;
			WriteToFile ( stream );
		}

		public void ToFile ( string filename )
		{
			bSharedStream = false;
			// FileMode.Create truncates an existing file; WriteToFile then closes the stream
			// because it is not shared.
			FileStream fs = new FileStream ( filename, FileMode.Create );
			WriteToFile ( fs );
		}

		public void WriteToFile ( Stream stream )
		{
			StreamWriter sw = new StreamWriter ( stream );
			// Uses the layout the Stream constructor reads: the count, then one coded read per
			// line from slot 1.
			sw.WriteLine ( "{0}", this.SerialCount );
			for ( int i=1; i< arrRawData.Length; i++){
				sw.WriteLine ( arrRawData[i].ToString() );
			}
			sw.Flush ();
			// Closing a StreamWriter also closes the stream under it, which is why the shared flag
			// is checked first.
			if ( ! bSharedStream ) sw.Close ();
		}

		public int SerialCount
		{
			// Slot 0 is unused, so the count is one less than the array length.
			get{ return arrRawData.Length - 1; }
		}
	}
	#endregion
}


namespace GardaNix.GSLib
{
	#region PairMapClass....
	public class PairMap
	{
		bool bIsDirectional;

		/// <summary>
		/// Raised only when AddPair stores a new key, so it counts distinct pairs (ordered ones in
		/// a directional map), not their total sightings.
		/// </summary>
		public int MapCount = 0;
		/// <summary>
		/// The bucket is chosen by GetCluster, and the key string holds the remaining bits of both
		/// IDs.
		/// </summary>
		public Dictionary<string, PairInfo> [] mapPair;
		public int ClusterNum = 1;
		/// <summary>
		/// Cached result of GetAllPairInfo; it stays as built until it is set back to null.
		/// </summary>
		public PairInfo [] arrPairInfo;
	
		//
		// constructor...
		public PairMap( bool bIsDirectional )
		{
			this.bIsDirectional = bIsDirectional;
			this.ClusterNum = 0x0100;
			// 0x0100 is 256, one dictionary for each value GetCluster can return from its two
			// 4-bit parts.
			mapPair = new Dictionary<string, PairInfo> [ ClusterNum ];
			for ( int i=0; i<ClusterNum; i++ )
				mapPair [i] = new Dictionary<string, PairInfo>();
		}

		//
		// obtain all PairInfo to an array
		//
		public PairInfo [] GetAllPairInfo ()
		{	
			// The array is built on the first call only, so pairs added afterwards don't appear
			// until arrPairInfo is reset to null.
			if ( arrPairInfo == null ){
				// count number of PairInfo
				int count = 0;
				for ( int i=0; i< ClusterNum; i++ )
					count += mapPair[i].Count;
				// allocate memory
				arrPairInfo = new PairInfo [ count ];
				
				// copy PairInfo... to an array
				int index = 0;
				for ( int i=0; i< ClusterNum; i++ ) 
					foreach ( PairInfo pairInfo in mapPair[i].Values )
						arrPairInfo [ index ++] = pairInfo;
			}
			return arrPairInfo;
		}

		//
		// get cluster number
		private int GetCluster ( int rd1, int rd2 )
		{
			// convert to unsigned integer
			uint uRd1, uRd2;
			// A negative ID becomes 0xffffffff plus the ID, so -1 maps to 0xfffffffe. Every method
			// here repeats the same conversion, so their keys agree.
			if ( rd1 >= 0 )	uRd1 = (uint)rd1;
			else			uRd1 = (uint) ( 0x00000000ffffffff +  (long)rd1 );
			if ( rd2 >= 0 )	uRd2 = (uint)rd2;
			else			uRd2 = (uint) ( 0x00000000ffffffff + (long)rd2 );
			// The low 4 bits of the first ID form the high nibble and those of the second the low
			// nibble: rd1 18 (0x12) and rd2 5 give 2*16+5 = 37.
			int cluster= (int)((uRd1 & 0x0f) << 4)  + (int) (uRd2 & 0x0f);
			return cluster;
		}

		//
		// get 4 character mapping from two read id
		private string GetEncodedString ( int rd1, int rd2 )
		{
			// convert to unsigned integer
			uint uRd1, uRd2;
			if ( rd1 >= 0 )	uRd1 = (uint)rd1;
			else			uRd1 = (uint) ( 0x00000000ffffffff +  (long)rd1 );
			if ( rd2 >= 0 )	uRd2 = (uint)rd2;
			else			uRd2 = (uint) ( 0x00000000ffffffff + (long)rd2 );
			// Takes bits 18-31 and 4-17 of each ID, each shifted up by 32 into a char; the cluster
			// holds bits 0-3, so cluster and key together identify the pair. For (18, 5), 18 gives
			// chars 32 and 33 (16>>4 = 1) and 5 gives 32 and 32.
			string encodeString = new string 
							( new char [] { 
								(char) ( ( uRd1 >> 18 ) + 32),
								(char) ( ( (uRd1 & 0x0003fff0) >> 4 ) + 32),
								(char) ( ( uRd2 >> 18 ) + 32),
								(char) ( ( (uRd2 & 0x0003fff0) >> 4 ) + 32) 
							} );
			return encodeString;
		}


		//
		// get number of total possible read pairs observed from the sample...
		public int TotalPairPatterns()
		{
			// The sum of the bucket sizes, which matches Count as long as only AddPair changes the
			// maps.
			int count = 0;
			for(int i=0; i<ClusterNum; i++)
				count += mapPair[i].Count;
			return count;
		}

		//
		// get PairInfo for a pair.
		// return null : no contain.
		//
		public PairInfo GetSerialNo ( int clusterNo, string strMix )
		{
			// Works like MapTo; the cluster and key must be built as GetCluster and
			// GetEncodedString build them.
			if ( mapPair[clusterNo].ContainsKey(strMix) )
				return mapPair[clusterNo][strMix];
			return null;
		}

		//
		// put a new pair
		public void AddPair ( int rd1, int rd2 )
		{
			// In a directional map order matters: (3, 9) falls into cluster 57 and (9, 3) into
			// 147, so the two are counted separately. Otherwise both are kept as (3, 9).
			if ( !bIsDirectional && rd1 > rd2 ) { int t = rd1; rd1 = rd2; rd2 = t; }
			int clusterNo = GetCluster ( rd1, rd2 );
			string strMix = GetEncodedString ( rd1, rd2 );
			PairInfo pairNo = MapTo ( clusterNo, strMix );
			// The first sighting stores a new PairInfo, and each repeat raises its Count.
			if ( pairNo == null ) {
				pairNo = new PairInfo ( rd1, rd2 );
				mapPair [clusterNo].Add ( strMix, pairNo );
				MapCount ++;
			}
			else pairNo.Count ++;
		}

		//
		//  Get PairInfo of a pair
		public PairInfo GetPairInfo ( int rd1, int rd2 )
		{
			if ( !bIsDirectional && rd1 > rd2 ) { int t = rd1; rd1 = rd2; rd2 = t; }
			int clusterNo = GetCluster ( rd1, rd2 );
			string strMix = GetEncodedString ( rd1, rd2 );
			return MapTo ( clusterNo, strMix );
		}

		public PairInfo MapTo ( int clusterNo, string strMix )
		{
			// Returns null for a pair never seen instead of throwing.
			if ( mapPair[clusterNo].ContainsKey(strMix) )
				return mapPair [clusterNo][strMix];
			else
				return null;
		}

		/// <summary>
		/// Builds the same key as GetEncodedString: 4294967295 is 0xffffffff and 262128 is 0x3fff0,
		/// so both give the same result for any pair.
		/// </summary>
		public string PairIDToKeyString ( int rd1, int rd2 )
		{
			// convert to unsigned integer
			uint uRd1, uRd2;
			if ( rd1 >= 0 )	uRd1 = (uint)rd1;
			else			uRd1 = (uint) ( 4294967295L +  (long)rd1 );
			if ( rd2 >= 0 )	uRd2 = (uint)rd2;
			else			uRd2 = (uint) ( 4294967295L + (long)rd2 );
			string encodeString = new string 
							( new char [] { 
								(char) ( ( uRd1 >> 18 ) + 32),
								(char) ( ( (uRd1 & 262128) >> 4 ) + 32),
								(char) ( ( uRd2 >> 18 ) + 32),
								(char) ( ( (uRd2 & 262128) >> 4 ) + 32) 
							} );
			return encodeString;
		}

		public bool ContainsKey (int rd1, int rd2 )
		{
			if ( !bIsDirectional && rd1 > rd2 ) { int t = rd1; rd1 = rd2; rd2 = t; }
			// convert to unsigned integer
			uint uRd1, uRd2;
			if ( rd1 >= 0 )	uRd1 = (uint)rd1;
			else			uRd1 = (uint) ( 4294967295L +  (long)rd1 );
			if ( rd2 >= 0 )	uRd2 = (uint)rd2;
			else			uRd2 = (uint) ( 4294967295L + (long)rd2 );
			// Repeats the GetCluster and GetEncodedString steps inline, so the result equals
			// GetPairInfo(rd1, rd2) != null.
			int clusterNo = (int)((uRd1 & 0x0f) << 4)  + (int) (uRd2 & 0x0f);
			
			// Get mapping from rd1, rd2 to 4-letter pair mapping
			string pairStr = new string 
							( new char [] { 
								(char) ( ( uRd1 >> 18 ) + 32),
								(char) ( ( (uRd1 & 262128) >> 4 ) + 32),
								(char) ( ( uRd2 >> 18 ) + 32),
								(char) ( ( (uRd2 & 262128) >> 4 ) + 32) 
							} );
			PairInfo pairNo = MapTo ( clusterNo, pairStr );
			if ( pairNo != null ) return true;
			return false;
		}

		//
		// number of mapped pairs
		public int Count
		{
			get {
				// The number of distinct pairs stored, not the sum of their counts.
				return MapCount;
			}
		}
	}
	#endregion
}


namespace GardaNix.GSLib
{
	#region SequenceIO
	//
	// Write to FASTA file
	public class FastaSeqWriter
	{
		System.IO.StreamWriter sw;


		// filename: *.fasta file to be generated
		public FastaSeqWriter ( string filename )
		{
			sw = new StreamWriter(filename);
		}

		public void OutputSequence ( Sequence seq )
		{
			// The caption is written as given, so callers supply the leading '>'; FastaSeqReader
			// keeps that '>' in the captions it returns.
			sw.WriteLine ( seq.caption );
			int j;
			// Uses the same wrapping as the ace writer, at 60 bases a line: 130 bases print as 60,
			// 60 and 10.
			for(j=0; j<seq.bases.Length-60; j+=60){
				sw.WriteLine ( seq.bases.Substring(j,60) );
			}
			sw.WriteLine ( seq.bases.Substring(j) );
		}
		
		// close the stream
		public void Close ()
		{
			sw.Flush ();
			sw.Close();
		}
	}

	//
	// Read from FASTA file
	public class Sequence
	{
		/// <summary>
		/// The full header line, including its leading '&gt;' when it comes from FastaSeqReader.
		/// </summary>
		public string caption;
		/// <summary>
		/// The bases with all line breaks removed.
		/// </summary>
		public string bases;
	}

	public class FastaSeqReader
	{
		Stream stream;
		StreamReader sr;
		/// <summary>
		/// The line that ended the previous record, which is the header of the next one; null marks
		/// the end of input.
		/// </summary>
		string nextCaption;

		public FastaSeqReader ( string filename )
		{
			FileStream fs = System.IO.File.OpenRead ( filename );
			// Any ".gz" after the first character turns on gzip decompression, as in
			// "reads.fa.gz".
			if (filename.IndexOf(".gz") > 0)
			{
				GZipStream gstream = new GZipStream ( fs, CompressionMode.Decompress );
				stream = gstream;
			} 
			else  
				stream = fs;
			sr = new StreamReader ( stream, Encoding.ASCII );
			// Reads the first header ahead so every GetSequence call works the same way; the first
			// line is taken as a header whatever it holds.
			nextCaption = sr.ReadLine ();
		}

		public Sequence GetSequence ()
		{
			if ( nextCaption == null ) return null;
			StringBuilder sb = new StringBuilder ();
			Sequence sequence = new Sequence ();
			sequence.caption = nextCaption;
			string line=sr.ReadLine ();
			// Stops at end of input, at a blank line or at the next header. The line it stopped on
			// becomes the next caption, so a blank line becomes the caption of its own record.
			while(line!= null && line.Length>0 && line[0]!='>'){
				sb.Append ( line );
				line = sr.ReadLine ();
			}
			nextCaption = line;
			sequence.bases = sb.ToString();
			return sequence;
		}

		public List<Sequence> GetAllSequence ()
		{
			List<Sequence> lstSequence = new List<Sequence>();
			// Reads until GetSequence returns null and leaves the reader open for Close.
			for(Sequence sequence = GetSequence(); sequence != null; sequence = GetSequence() )
				lstSequence.Add ( sequence );
			return lstSequence;
		}


		public void Close ()
		{
			// Closing the reader also closes the gzip and file streams beneath it.
			sr.Close ();
		}
	}

	#endregion
}
