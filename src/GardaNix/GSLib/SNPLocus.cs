namespace GardaNix.GSLib
{
    /// <summary>
    /// A position where reads disagree: the 1-based position, the called base, the alternative
    /// base, and how many reads show each of the two.
    /// </summary>
    public class SNPLocus
    {
        public int position;
        public char baseCalled;
        public char baseAlternative;
        public int countCalled;
        public int countAlternative;

        public SNPLocus(int position, char baseCalled, char baseAlternative, int countCalled, int countAlternative)
        {
            this.position = position;
            this.baseCalled = baseCalled;
            this.baseAlternative = baseAlternative;
            this.countCalled = countCalled;
            this.countAlternative = countAlternative;
        }
    }
}
