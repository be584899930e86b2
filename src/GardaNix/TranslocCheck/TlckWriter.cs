/*
 * Sends progress messages to the console and, when logging is on, mirrors each one into a log
 * file, while chimeric results go to a separate output file. The constructor opens both writers
 * from EbarParas, and Finished must be called at the end so buffered text reaches the files. The
 * chimeric output methods write only to the output file, never to the console.
 */
using GardaNix.GSLib;
using System;
using System.IO;


namespace GardaNix.TranslocCheck
{
    public class TlckWriter
    {
        private StreamWriter logWriter;
        private StreamWriter outWriter;

        private bool bVerbose;
        private bool bLog;

        public TlckWriter(EbarParas paras)
        {
            // The output file is always created, replacing any existing file of that name.
            outWriter = new StreamWriter(paras.strOutFile);
            bLog = paras.bLog;
            bVerbose = paras.bVerbose;

            if (bLog)
            {
                // The log is named after assemblyName with ".log" appended, relative to the
                // current directory, and is replaced on each run.
                logWriter = new StreamWriter(paras.assemblyName + ".log");
            }
            
        }

        public void WriteCommand(string[] args)
        {
            if (!bLog)
                return;

            //write the command lines and parameters to log.
            int i;
            // Records the command line as one line with the arguments joined by single spaces;
            // nothing is written when logging is off.
            for (i = 0; i < args.Length; i++)
            {
                logWriter.Write(args[i]);
                if (i < args.Length - 1)
                    logWriter.Write(" ");
            }

            logWriter.WriteLine();
        }

        public void WriteLine(string message)
        {
            System.Console.WriteLine(message);

            if (bLog)
                logWriter.WriteLine(message);
        }

        public void Write(string message)
        {
            System.Console.Write(message);
            if (bLog)
                logWriter.Write(message);
        }

        public void Write(string format, object obj)
        {
            // Formats once, so the console and the log receive the same string.
            string output =String.Format(format, obj);

            System.Console.Write(output);
            if (bLog)
                logWriter.Write(output);
        }

        public void Write(string format, object obj1, object obj2)
        {
            string output = String.Format(format, obj1, obj2);

            System.Console.Write(output);
            if (bLog)
                logWriter.Write(output);
        }
        
        public void WriteLine(string format, object obj)
        {
            System.Console.WriteLine(format, obj);
            if (bLog)
                logWriter.WriteLine(format,obj);
        }

        public void WriteLine(string format, object obj1, object obj2)
        {
            System.Console.WriteLine(format, obj1, obj2);
            if (bLog)
                logWriter.WriteLine(format, obj1, obj2);
        }

        public void WriteLine(string format, object obj1, object obj2, object obj3)
        {
            System.Console.WriteLine(format, obj1, obj2, obj3);
            if (bLog)
                logWriter.WriteLine(format, obj1, obj2, obj3);
        }

        public void WriteLine(string format, object[] objs)
        {
            // The array is passed as the params argument list, so objs[0] fills {0}, objs[1] fills
            // {1}, and so on.
            System.Console.WriteLine(format, objs);
            if (bLog)
                logWriter.WriteLine(format, objs);
        }


        /// <summary>
        /// Force to write the memory cached information to file.
        /// </summary>
        public void FlushLog()
        {
            // Only the log is flushed; the output file is written out when it is closed.
            if (bLog)
                logWriter.Flush();
        }

        public void WriteLine()
        {
            System.Console.WriteLine();
            if (bLog)
                logWriter.WriteLine();

        }

        public void Finished()
        {
            if (outWriter != null)
            {
                outWriter.Close();

            }

            // logWriter is null when logging is off, which this check allows for.
            if (logWriter != null)
            {
                logWriter.Close();

            }

        }

        public void WriteChimericInfo(string chimericComment)
        {
            outWriter.WriteLine(chimericComment);
               
        }

        public void WriteChimericSequence(string Caption , string Sequence)
        {

            // Each chimeric record is a caption line, a sequence line and a blank separator line.
            outWriter.WriteLine(Caption);
            outWriter.WriteLine(Sequence);
            outWriter.WriteLine();
           
        }

        public void WriteChimericSpace()
        {
            outWriter.WriteLine();
        }


    }
}
