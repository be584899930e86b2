/*
 * Draws one contig's coverage profile as a complete SVG document on a fixed 820x460 canvas, with
 * two axes, a black polyline for per-position coverage and a column of summary text at the top
 * left. The constructor opens the output file. Each WriteContigCoverage call then writes a whole
 * svg element, and WriteLine can add a blank line between elements. Close must come last so
 * buffered text reaches the file.
 */
namespace GardaNix.GSLib
{
    internal class SimpleSVGWriter
    {
        private System.IO.StreamWriter sw;

        public SimpleSVGWriter(string filename)
        {
            sw = new System.IO.StreamWriter(filename);
        }

        /// <summary>
        /// Each position pos is plotted at x = 10 + pos*800/length and y = 440*(1 -
        /// coverage/maxCoverage), so a value equal to maxCoverage sits at the top edge and zero
        /// sits on the x-axis at 440. For example, with length 400, pos 200, coverage 5 and max 10,
        /// the point is x = 410, y = 220. The array must hold at least one element because index 0
        /// is always read, and maxCoverage should be positive for the y values to stay in range.
        /// </summary>
        public void WriteContigCoverage(string AssemblyName, string ContigName, int pairCount, int[] arrCoverage, double avgCoverage, double shareCoverage, double maxCoverage, int maxCoveragePos, int groupID)
        {
            sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sw.WriteLine("<!DOCTYPE svg PUBLIC \"-//W3C//DTD SVG 1.1 Tiny//EN\" \"http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd\">");
            sw.WriteLine("<svg version=\"1.1\" id=\"EBARDenovo contigs\"");
            sw.WriteLine("xmlns=\"http://www.w3.org/2000/svg\" x=\"0px\" y=\"0px\" width=\"820px\" height=\"460px\" viewBox=\"0 0 820 460\" >");
            sw.WriteLine("<line fill=\"none\" stroke=\"#000000\" stroke-miterlimit=\"10\" x1=\"10.0\" y1=\"440.0\" x2=\"800.0\" y2=\"440.0\"/>");
            sw.WriteLine("<line fill=\"none\" stroke=\"#000000\" stroke-miterlimit=\"10\" x1=\"10.0\" y1=\"440.0\" x2=\"10.0\" y2=\"10.0\"/>");
            sw.WriteLine("<text transform=\"matrix(1 0 0 1 5.0 455.0)\" font-family=\"sans-serif\" font-size=\"11\">0</text>");
            sw.WriteLine("<text transform=\"matrix(1 0 0 1 788.0 455.0)\" font-family=\"sans-serif\" font-size=\"11\">{0}</text>", arrCoverage.Length);

            // The first sample opens the path with a move to x = 10. The loop adds line segments
            // from position 1, and the appended quote and tag close the d attribute that this line
            // leaves open.
            double startY = 440d * (1d - arrCoverage[0] / maxCoverage);
            sw.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "<path fill=\"none\" stroke=\"#000000\" stroke-miterlimit=\"10\" d=\"M10,{0,5:0.00}", startY));

            System.Text.StringBuilder pathBuilder = new System.Text.StringBuilder();
            double stepX = 800d / arrCoverage.Length;
            int pos;
            double x, y;
            for (pos = 1; pos < arrCoverage.Length; pos++)
            {
                x = 10d + stepX * pos;
                y = 440d * (1d - arrCoverage[pos] / maxCoverage);
                pathBuilder.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, " L {0,5:0.00} {1,5:0.00}", x, y));
            }
            pathBuilder.Append("\"/>");
            sw.WriteLine(pathBuilder.ToString());

            // Text rows start 25px from the top and each row moves down 15px.
            int textY = 25;
            sw.WriteLine("<text transform=\"matrix(1 0 0 1 15.0 {0}.0)\" font-family=\"sans-serif\" font-size=\"12\">{1}</text>", textY, AssemblyName);
            textY += 15;
            sw.WriteLine("<text transform=\"matrix(1 0 0 1 15.0 {0}.0)\" font-family=\"sans-serif\" font-size=\"12\">{1}</text>", textY, ContigName);
            textY += 15;
            sw.WriteLine("<text transform=\"matrix(1 0 0 1 15.0 {0}.0)\" font-family=\"sans-serif\" font-size=\"12\">Contig length= {1}bp</text>", textY, arrCoverage.Length);
            textY += 15;
            sw.WriteLine("<text transform=\"matrix(1 0 0 1 15.0 {0}.0)\" font-family=\"sans-serif\" font-size=\"12\">Avg coverage= {1,7:0.00}</text>", textY, avgCoverage);
            // The group coverage row is written only for a nonzero groupID, and when it is, every
            // later row moves down one step.
            if (groupID != 0)
            {
                textY += 15;
                sw.WriteLine("<text transform=\"matrix(1 0 0 1 15.0 {0}.0)\" font-family=\"sans-serif\" font-size=\"12\">Grp coverage= {1,7:0.00}</text>", textY, shareCoverage);
            }
            textY += 15;
            sw.WriteLine("<text transform=\"matrix(1 0 0 1 15.0 {0}.0)\" font-family=\"sans-serif\" font-size=\"12\">Max coverage= {1,7:0.00}@{2}</text>", textY, maxCoverage, maxCoveragePos);
            textY += 15;
            sw.WriteLine("<text transform=\"matrix(1 0 0 1 15.0 {0}.0)\" font-family=\"sans-serif\" font-size=\"12\">Aligned pairs={1}</text>", textY, pairCount);
            sw.WriteLine("</svg>");
        }

        public void WriteLine()
        {
            sw.WriteLine();
        }

        /// <summary>
        /// Closing the StreamWriter flushes its buffer and releases the file. Without this call,
        /// the end of the SVG may never be written.
        /// </summary>
        public void Close()
        {
            sw.Close();
        }
    }
}
