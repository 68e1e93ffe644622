namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Times a traced piece of work between Log.TraceIn and Log.TraceOut.
    /// </summary>
    public class Stopwatch : System.Diagnostics.Stopwatch
    {
    }
}
