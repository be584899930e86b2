/*
 * Writes coverage counts as text lines of a one-based position, right-aligned in five characters,
 * a comma and the count; Close flushes buffered lines to the file.
 */
namespace GardaNix.GSLib
{
    class SimpleCoverageWriter
    {
        private System.IO.StreamWriter sw;
        public SimpleCoverageWriter(string filename)
        {
            sw = new System.IO.StreamWriter(filename);
        }

        public void WriteCoverage(int[] arrCoverage)
        {
            int i;
            for (i = 0; i < arrCoverage.Length; i++)
                sw.WriteLine("{0,5},{1}", i + 1, arrCoverage[i]);
        }

        public void WriteLine()
        {
            sw.WriteLine();
        }

        public void Close()
        {
            sw.Close();
        }
    }
}
