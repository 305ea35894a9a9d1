namespace vellaro.logiVis.Common
{
    /// <summary>
    /// Debug
    /// </summary>
    public class LvDebug
    {
        /// <summary>
        /// Dummy for writing a debug statement
        /// </summary>
        /// <param name="pMessage">Debug message</param>
        public static void WriteLine(string pMessage)
        {
        }
    }
}
