/*
 * Passes warnings to the System.Diagnostics trace listeners, so where they appear depends on which
 * listeners are configured.
 */
using System.Diagnostics;

namespace ConfigurationManager.Services
    {
    static class LogService
        {
        public static void Warning (string message)
            {
            Trace.TraceWarning (message);
            }
        }
    }
