namespace GardaNix.TranslocCheck
{
    /// <summary>
    /// Element type of DataHouse.listChimericInfo; it carries nothing yet.
    /// </summary>
    public class ChimericInfo
    {
    }
}
