namespace PriveLio.Diagnostics
{
    public static class Debugger
    {
        /// <summary>
        /// Logs the message as an error when the condition is false; play goes on.
        /// </summary>
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                UnityEngine.Debug.LogError(message);
            }
        }
    }
}
