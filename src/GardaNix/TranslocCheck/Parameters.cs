using System;
using System.Collections.Generic;
using System.IO;
using GardaNix.GSLib;

namespace GardaNix.TranslocCheck
{
    /// <summary>
    /// TranslocCheck parameters.
    /// It includes IO and algorithm control parameters.
    /// </summary>
    public class EbarParas
    {
        /// <summary>
        /// minTranscriptLength is the threshold to find a transcript sequence  (default: -m 30)
        /// </summary>
        public int minTranscriptLen = 30;
        /// <summary>
        /// minCouplingRatio is the threshold to find a transcript sequence  (default: -M 0.1)
        /// </summary>
        public double minCouplingRatio = 0.1; // 10%
        /// <summary>
        /// bFiltering is to filter potential redundant contigs or transcripts (default: -F )
        /// </summary>
        public bool bFiltering = true;
        /// <summary>
        /// aceTranslocFilePath is the path+name of ace file storing paired-relationship between the chimera contig and the orginal contigs
        /// </summary>
        public string strAceTranslocPath = "ace";
        /// <summary>
        /// aceFilePath is the path+name of ace file storing reads of paired-end reads in the original contigs (See -A option)
        /// </summary>
        public string strAcePairPath = "ace";
        /// <summary>
        /// aceFilePath is the path+name of ace file storing reads of paired-end reads in the chimera contigs
        /// </summary>
        public string strAceReadPath = "ace";
        /// <summary>
        /// strCoveragePath is the path+name of csv files storing coverages
        /// </summary>
        public string strCoveragePath = "cov";
        /// <summary>
        /// listInFiles holds the paths of files storing paired-end reads
        /// </summary>
        public List<string> listInFiles;
        public List<ReadSource> listReadSource;
        /// <summary>
        /// strOutFile (result1+2.txt) is the path of file storing assembled contigs; unless -o
        /// names it, Config sets it to the contig file's prefix plus .txt
        /// </summary>
        public string strOutFile;
        /// <summary>
        /// strCsvFile (result1+2.csv)  is the path of file storing summary of assembled contigs
        /// </summary>
        public string strCsvFile = "output.csv";
        /// <summary>
        /// strSubsfile (-subs.fa)  is the path of file storing sub-sequences of contig which do not share a same end
        /// </summary>
        public string strSubFile = "output-subs.fa";
        /// <summary>
        /// strSnpFile (-snps.fa)  is the path of file storing sub-sequences of contig which contains SNP
        /// </summary>
        public string strSnpFile = "output-snps.fa";
        /// <summary>
        /// strGrp (-groups.fa) is the path of file storing contigs which had ever been assembled together
        /// </summary>
        public string strGrpFile = "output-groups.fa";
        /// <summary>
        /// strChimera (-chimera.fa) is the path of file storing contigs which cannot be assigned to a cluster
        /// </summary>
        public string strCmrFile = "output-chimera.fa";
        /// <summary>
        /// strEndfile (-ending.fa) is the path of file storing differnt ends of string graph
        /// </summary>
        public string strEndFile = "output-ending.fa";
        /// <summary>
        /// strIndexFile (indx) is the path of file storing k-mer index for pair-reads
        /// </summary>
        public string strIndxFile = "indx-15.txt";
        /// <summary>
        /// strPairfile (-p.txt) is the path of file storing pair-reads
        /// </summary>
        public string strPairFile = "pair.txt";
        /// <summary>
        /// strRunFile (-r.txt) is the path of file storing singleton-reads
        /// </summary>
        public string strReadFile = "read.txt";
        /// <summary>
        /// strRunfile (-s.txt) is the path of file storing reads with run-length errors
        /// </summary>
        public string strRunFile = "run.txt";
        /// <summary>
        /// strSpotfile (-e.txt) is the path of file storing reads with sequencing/mutation errors
        /// </summary>
        public string strSpotFile = "spot.txt";
        /// <summary>
        /// strDataFile (-d) is the path of zip file storing saved data
        /// </summary>
        public string strDataFile = "data.zip";
        /// <summary>
        /// contigFile is the path of file storing contigs
        /// </summary>
        public string strContigFile;
        public string strTranslocFile;
        /// <summary>
        /// strOverlapfile (-overlap.fa) is the path of file storing contigs which had ever been assembled together
        /// </summary>
        public string strOverlapFile = "output-overlap.fa";
        /// <summary>
        /// strDeletionfile (-deltion.fa) is the path of file storing contigs with possible deletions
        /// </summary>
        public string strDelusionFile = "output-delusion.fa";
        /// <summary>
        /// strKeyword is a keyword to be appended to a file name. (-K M255 appends _M255 to output file names)
        /// </summary>
        public string strKeyword;
        /// <summary>
        /// bSingle is true when the input is typically tartgeted loci
        /// </summary>
        public bool bSingle;
        /// <summary>
        /// bContig is true when the input is typically contigs
        /// </summary>
        public bool bContig;
        /// <summary>
        /// bSave is true when we needed to dump index and trace into memory
        /// </summary>
        public bool bSave;
        /// <summary>
        /// contigSize indicates that the average size of contig if possible
        /// </summary>
        public int contigSize;
        /// <summary>
        /// maxOverlap is the longest overlap allowed between two connected sequences  (default: -O 24)
        /// </summary>
        public int maxOverlap = 24;
        /// <summary>
        /// LONG reads: the maximal read length which need to check assumbled disordered reads
        /// </summary>
        public int maxReadLen;
        /// <summary>
        /// bDirectional indicates that TranslocCheck checks strand of reads.
        /// </summary>
        public bool bDirectional;
        /// <summary>
        /// bUpdateIndex indicates that TranslocCheck update index database.
        /// </summary>
        public bool bUpdateIndex;
        /// <summary>
        /// bDebug indicates that TranslocCheck is in debug mode.
        /// </summary>
        public bool bDebug;
        /// <summary>
        /// bValidStoredZipFile is the stored zip file exists and is valid
        /// </summary>
        public bool bValidStoredZipFile;
        /// <summary>
        /// bOverlap is true when TranslocCheck needs to save overlapped contigs to file output-overlap.fa
        /// </summary>
        public bool bOverlap;
        /// <summary>
        /// bDelution is true when TranslocCheck needs to save delusion contigs to file output-delusion.fa
        /// </summary>
        public bool bDelution;
        /// <summary>
        /// bOutputSNP is true when TranslocCheck needs to output subsequences which contains SNP (i.e. polymorphism)
        /// to file screen-snps.fa (-P  N)
        /// </summary>
        public bool bOutputSNP;
        /// <summary>
        /// bOutputGroupContig is true when TranslocCheck needs to output contigs which had ever been combined together
        /// to file screen-group.fa  (-G N)
        /// </summary>
        public bool bOutputGroupContig;
        /// <summary>
        /// bOutputChimera is true when TranslocCheck needs to output contigs which cannot be assigned to a cluster
        /// to file screen-chimera.fa
        /// </summary>
        public bool bOutputChimera;
        /// <summary>
        /// bOutputACE is true when TranslocCheck needs to output ace files corresponding to candidate chimeras
        /// </summary>
        public bool bOutputACE;
        /// <summary>
        /// bOutputCoverage is true when TranslocCheck needs to output coverage files
        /// </summary>
        public bool bOutputCoverage;
        /// <summary>
        /// action = 1, 3 (not supported:2, 4) YES
        ///        1 index update, build k-mer index from input reads and keep the built index for future use
        ///        2 index reuse, check and reuse if possible the built index from input reads for faster running
        ///        3 [Default] index discard, discard the built index from input reads after running
        /// </summary>
        int action = 3;
        /// <summary>
        /// The length of read
        ///   An exact number indicates that all reads have same length
        ///   (we cannot process reads of various lengths yet !)
        /// </summary>
        public int readLen = -1;

        public int readLenAndhalf = 130;
        /// <summary>
        /// errorTol is the maximal number of diffrence  (-e 10) 
        /// </summary>
        public int errorTol = 10;
        /// <summary>
        /// indexLen is the indexing length    (-k 15)
        /// </summary>
        public int indexLen = 15;
        /// <summary>
        /// the maximal number of gaps
        /// </summary>
        public int nailLen = 10;
        /// <summary>
        /// expectCount is the maximal alignment
        /// </summary>
        public int expectCount = 20;
        /// <summary>
        /// insertLen is base pairs to be inserted between reads in a contig for clarity
        /// </summary>
        public int insertLength = 200;
        /// <summary>
        /// lowCoverage is the tol of contig for fast finishing
        /// </summary>
        public int lowCoverage = 5;
        /// <summary>
        /// the upper bound of estimated insert length
        /// </summary>
        public int insertStdDev = 60;
        public int maxInsertLen = 300;
        public int minInsertLen = 150;
        /// <summary>
        /// Minimum distance required for the paired-end-based fusion detection
        /// </summary>
        public int minFusionDistance = 600;
        public int minReadLen = 3000;
        /// <summary>
        /// zeroThreshold will be used to determine the contig is lowly covered or not
        /// `-z N' means the mean cover depth of tails of a contig will be grater than N.
        /// </summary>
        public int zeroThreshold = -1;
        public int testThreshold = 15;
        /// <summary>
        /// N solver threads. (-T) The default is T = 1.
        /// </summary>
        public int nThreads = 1;
        /// <summary>
        /// look ahead distance wind k-mers
        /// </summary>
        public int nLookAheadDistance = 30;
        /// <summary>
        /// index level up threshold
        /// </summary>
        public int nIndexLevelUp = 100;
        /// <summary>
        /// index level repeat
        /// </summary>
        public int nIndexLevelRepeat = 2000;
        /// <summary>
        /// bLog: yes for man hour 
        /// </summary>
        public bool bLog = true;
        /// <summary>
        /// =0,1,2; the output sequences are not permitted to be un-strand (default: 3 not specific).
        /// </summary>
        public int StrandSpecType = 3;
        /// <summary>
        /// bVerbose: yes for diagnostic work
        /// </summary>
        public bool bVerbose = true;
        /// <summary>
        /// bAutoEstimate: yes for parameter adjustment
        /// </summary>
        public bool bAutoEstimate = true;
        /// <summary>
        /// Ebar summary command parameter
        /// </summary>
        public string timeStamp = DateTime.Now.ToString("yyyyMMddHHmm");
        public string assemblyName = "XXX-yyyyMMddHHmm";
        /// <summary>
        /// process command-line options
        /// </summary>
        public bool Config(string[] args)
        {
            //process option part
            int i = 0;
            listInFiles = new List<string>();
            listReadSource = new List<ReadSource>();
            string folderPath = Directory.GetCurrentDirectory();
            for (; i < args.Length; i++)
            {
                if (args[i][0] == '-')
                {
                    switch (args[i][1])
                    {
                        case 'c':
                            strContigFile = args[++i];
                            continue;
                        case 't':
                            strTranslocFile = args[++i];
                            continue;
                        case 'm':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            minTranscriptLen = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'M':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            minCouplingRatio = double.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'S':
                            bSingle = true;
                            continue;
                        case 'C':
                            bContig = true;
                            continue;
                        case 'F':
                            bFiltering = false;
                            continue;
                        case 'K':
                            strKeyword = args[i + 1];
                            ++i;
                            continue;
                        case '1':
                            StrandSpecType = 1;
                            bDirectional = true;
                            continue;
                        case '2':
                            StrandSpecType = 2;
                            bDirectional = true;
                            continue;
                        case 'a':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            action = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'A':
                            bOutputACE = true;
                            bOutputCoverage = true;
                            continue;
                        case 'd':
                            bSave = true;
                            strDataFile = args[++i] + ".zip";
                            if (folderPath.IndexOf('/') >= 0)
                            {
                                strDataFile = String.Format("{0}/{1}", folderPath, strDataFile);
                            }
                            else
                            {
                                strDataFile = String.Format("{0}\\{1}", folderPath, strDataFile);
                            }
                            if (!File.Exists(strDataFile))
                            {
                                continue;
                            }
                            this.bValidStoredZipFile = this.ValidateZipFile();
                            continue;
                        case 'D':
                            bDebug = true;
                            continue;
                        case 'e':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            errorTol = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'f':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            minFusionDistance = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'G':
                            bOutputGroupContig = !bOutputGroupContig;
                            continue;
                        case 'i':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            bAutoEstimate = false;
                            insertLength = int.Parse(args[i + 1]);
                            minInsertLen = insertLength / 2;
                            if (minInsertLen < 0)
                            {
                                minInsertLen = 0;
                            }
                            maxInsertLen = insertLength * 2;
                            ++i;
                            continue;
                        case 'O':
                            bOverlap = true;
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            maxOverlap = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'L':
                            bDelution = true;
                            continue;
                        case 'p':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            bAutoEstimate = false;
                            minInsertLen = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'P':
                            bOutputSNP = !bOutputSNP;
                            continue;
                        case 'q':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            bAutoEstimate = false;
                            maxInsertLen = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'k':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            indexLen = int.Parse(args[i + 1]);
                            strIndxFile = String.Format("indx-{0}.txt", indexLen);
                            ++i;
                            continue;
                        case 'n':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            nailLen = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'T':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            nThreads = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'l':
                            bLog = false;
                            continue;
                        case 'v':
                            bVerbose = false;
                            continue;
                        case 'z':
                            if (!char.IsDigit(args[i + 1][0]))
                            {
                                continue;
                            }
                            zeroThreshold = int.Parse(args[i + 1]);
                            ++i;
                            continue;
                        case 'o':
                            strOutFile = args[++i];
                            continue;
                        case 'h':
                            PrintHelp();
                            return (false);
                        case '?':
                            PrintVersion();
                            return false;
                        default:
                            Console.WriteLine("ex: TranslocCheck inputfile1 inputfile2 [-c contigfile]  [-t translocfile]");
                            return (false);

                    }
                }
                if (!File.Exists(args[i]))
                {
                    Console.WriteLine("The inputfile {0} is missing.", args[i]);
                    return false;
                }
                listInFiles.Add(args[i]);
                int count = listInFiles.Count;
                if (count % 2 == 0)
                {
                    ReadSource readSource = new ReadSource();
                    readSource.fileName1 = listInFiles[count - 2];
                    readSource.fileName2 = listInFiles[count - 1];
                    listReadSource.Add(readSource);
                }
            }
            if (listInFiles.Count == 0)
            {
                Console.WriteLine("No inputfile.");
                return false;
            }
            if (listInFiles.Count % 2 == 1)
            {
                Console.WriteLine("Odd inputfiles({0}). TranslockCheck need even paired-end files.", listInFiles.Count);
                return false;
            }
            for (int m = 0; m < listInFiles.Count; m = m + 2)
            {
                if (listInFiles[m] == listInFiles[m + 1])
                {
                    Console.WriteLine("The inputfiles are the same: {0}.",listInFiles[m]);
                    return false;
                }
            }
            if (strContigFile == null || !File.Exists(strContigFile))
            {
                Console.WriteLine("No contig inputfile.");
                return false;
            }
            if (bContig)
            {
                bSingle = false;
            }
            else if(strContigFile.IndexOf("-chimera")>0)
            {
                bSingle = true;
            }
            if (strTranslocFile == null || !File.Exists(strTranslocFile))
            {
                Console.WriteLine("No transloc file (gmap output).");
                return false;
            }
            //validate storedZipFile
            if (bValidStoredZipFile)
            {
                bSave = false;
            }
            string strPrefix;
            int iPosition = strContigFile.IndexOf('.');
            if (iPosition <= 0)
            {
                strPrefix = strContigFile;
            }
            else
            {
                strPrefix = strContigFile.Substring(0, iPosition);
            }

            assemblyName = String.Format("{0}-{1}", strPrefix, timeStamp);

            if (strKeyword != null)
            {
                strPrefix = strPrefix + "_" + strKeyword;
            }

            strAceTranslocPath = strPrefix + "_tloc.ace";
            strAcePairPath = strPrefix + "_pair.ace";
            strAceReadPath = strPrefix + "_read.ace";

            if (strOutFile == null)
            {
                strOutFile = strPrefix + ".txt";
            }
            return true;
        }

        private bool ValidateZipFile()
        {
            bool bResult = false;
            using FileStream rawStream = new FileStream(this.strDataFile, FileMode.Open);
            using Ionic.Zip.ZipInputStream zipInputStream = new Ionic.Zip.ZipInputStream(rawStream, true);

            int cnt = 0;
            Ionic.Zip.ZipEntry ze = zipInputStream.GetNextEntry();
            while (ze != null)
            {
                cnt++;
                ze = zipInputStream.GetNextEntry();
            }
            if (cnt == 3)
            {
                bResult = true;
            }

            zipInputStream.Close();
            rawStream.Close();
            return bResult;
        }

        public bool NeedSaveIndex()
        {
            if (this.bUpdateIndex && this.action <= 2)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool DoAssembly()
        {
            if (this.action == 1 || action == 4)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public string GetAcePairFilePath(int contigNo)
        {
            if (this.strAcePairPath.IndexOf('/') >= 0)
            {
                return String.Format("{0}/{1,6:000000}-pa.ace", strAcePairPath, contigNo);
            }
            return String.Format("{0}\\{1,6:000000}-pa.ace", strAcePairPath, contigNo);
        }
                                 
        public string GetAceReadFilePath(int contigNo)
        {
            if (this.strAceReadPath.IndexOf('/') >= 0)
            {
                return String.Format("{0}/{1,6:000000}-ra.ace", strAceReadPath, contigNo);
            }
            return String.Format("{0}\\{1,6:000000}-ra.ace", strAceReadPath, contigNo);
        }

        public string GetCoverageFilePath(int contigNo)
        {
            if (this.strCoveragePath.IndexOf('/') >= 0)
            {
                return String.Format("{0}/{1,6:000000}-cov.txt", strCoveragePath,  contigNo);
            }
            return String.Format("{0}\\{1,6:000000}-cov.txt", strCoveragePath,  contigNo);
        }

        public string GetCoverageSVGFilePath(int contigNo)
        {
            if (this.strCoveragePath.IndexOf('/') >= 0)
            {
                return String.Format("{0}/{1,6:000000}-cov.svg", strCoveragePath, contigNo);
            }
            return String.Format("{0}\\{1,6:000000}-cov.svg", strCoveragePath, contigNo);
        }
        public void UpdateInsertParameters(DistanceCounter distCounter)
        {
            int insertLen = readLen + (int)distCounter.averageDi;
            double diStdDev = Math.Sqrt(distCounter.varianceDi);
            int insertVar = (int)(diStdDev * 3.2906);
            maxInsertLen = insertLen + insertVar;
            minInsertLen = insertLen - insertVar;
        }

        private void PrintVersion()
        {
            Console.WriteLine("==============================================================================");
            Console.WriteLine("  TranslockCheck(Beta):V0.0.1 (2015/01/11)");
            Console.WriteLine("                              Jane Doe (jane.doe@mail.example), Taiwan");
            Console.WriteLine("==============================================================================");
            Console.WriteLine(" TranslockCheck -h for more information");
        }

        private void PrintHelp()
        {
            Console.WriteLine("==============================================================================");
            Console.WriteLine(" TranslockCheck(Beta):  check chimeric acontigs from paired-end RNA-Seq assembly.");
            Console.WriteLine("                                                           V0.0.1 (A1) @2015/01/11");
            Console.WriteLine(" Any question or error:                                              ");
            Console.WriteLine("                    Please report to Jane Doe (jane.doe@mail.example) ");
            Console.WriteLine("==============================================================================");
            Console.WriteLine("(1) Basic IO parameters");
            Console.WriteLine("-----------------------------------------------------------------------");
            Console.WriteLine("(On Windows Platform)");
            Console.WriteLine(" TranslockCheck inputfile1 inputfile2 -c contig.fa -t contig.transloc ");
            Console.WriteLine("(On Linux/MacOS Platform)");
            Console.WriteLine("mono TranslockCheck.exe inputfile1 inputfile2 -c contig.fa -t contig.transloc ");
            Console.WriteLine();
            Console.WriteLine("-----------------------------------------------------------------------");
            Console.WriteLine(" (2) Help");
            Console.WriteLine("-----------------------------------------------------------------------");
            Console.WriteLine("TranslockCheck -h");
            Console.WriteLine();
            Console.WriteLine("Note:");
            Console.WriteLine("It will dump the usage of TranslockCheck programs on screen.");
        }
    }
        
    public class TranslocInfo
    {
        public string ContigName;
        public string PathsInfo;
        public string Path1ChrMap;
        public string Path2ChrMap;
        public int Path1From = 1;
        public int Path1To = 1;
        public int Path2From = 1;
        public int Path2To = 1;
    }
}
