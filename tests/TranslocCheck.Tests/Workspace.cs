using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace GardaNix.TranslocCheck.Tests
{
    /// <summary>
    /// A temporary folder holding the example input, where the built program runs as a process:
    /// Program keeps its parameters in static fields, so Main runs once per process.
    /// </summary>
    public sealed class Workspace : IDisposable
    {
        public static readonly string[] Example = { "reads_1.fq", "reads_2.fq", "-c", "contigs.fa", "-t", "contigs.transloc" };

        public string Dir = Path.Combine(Path.GetTempPath(), "tlck-" + Guid.NewGuid().ToString("N"));

        public Workspace()
        {
            Directory.CreateDirectory(Dir);
            string example = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(example, "example", "contigs.fa")))
                example = Path.GetDirectoryName(example.TrimEnd('/'));
            foreach (string name in new[] { "reads_1.fq", "reads_2.fq", "contigs.fa", "contigs.transloc" })
                File.Copy(Path.Combine(example, "example", name), Path.Combine(Dir, name));
        }

        public string Run(params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet");
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "TranslocCheck.dll"));
            foreach (string arg in args)
                psi.ArgumentList.Add(arg);
            psi.WorkingDirectory = Dir;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            using Process process = Process.Start(psi);
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        public string Read(string name)
        {
            return File.ReadAllText(Path.Combine(Dir, name));
        }

        public bool Has(string name)
        {
            return File.Exists(Path.Combine(Dir, name));
        }

        /// <summary>
        /// Checks that an ACE file holds the given number of contigs and that its AS read total
        /// equals the AF and RD records that follow; returns that total.
        /// </summary>
        public int AssertAce(string name, int contigs)
        {
            string text = Read(name);
            Match header = Regex.Match(text, @"^AS (\d+) (\d+)");
            Assert.True(header.Success, name);
            Assert.Equal(contigs, int.Parse(header.Groups[1].Value));
            Assert.Equal(contigs, Regex.Matches(text, "^CO ", RegexOptions.Multiline).Count);
            int reads = int.Parse(header.Groups[2].Value);
            Assert.Equal(reads, Regex.Matches(text, "^AF ", RegexOptions.Multiline).Count);
            Assert.Equal(reads, Regex.Matches(text, "^RD ", RegexOptions.Multiline).Count);
            return reads;
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }
}
