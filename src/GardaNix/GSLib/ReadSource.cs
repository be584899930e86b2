namespace GardaNix.GSLib
{
    /// <summary>
    /// The two files of one paired-end library: read 1 and read 2, in the same order.
    /// </summary>
    public class ReadSource
    {
        public string fileName1;
        public string fileName2;
    }
}
