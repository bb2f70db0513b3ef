using UnityEngine;

namespace PriveLio.Diagnostics
{
    public static class Debugger
    {
        /// <summary>
        /// Logs an error when condition is false. It never throws, so the caller carries on.
        /// </summary>
        public static void Assert(bool condition, string message = "Assertion failed")
        {
            if (!condition)
            {
                Debug.LogError(message);
            }
        }
    }
}
