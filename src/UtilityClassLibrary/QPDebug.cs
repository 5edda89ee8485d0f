using System.Diagnostics;

namespace UtilityClassLibrary
{
    /// <summary>
    /// Debug output of the program, written to the trace listeners.
    /// </summary>
    public static class QPDebug
    {
        public static void WriteLine(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
