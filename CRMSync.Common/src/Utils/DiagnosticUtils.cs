using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace CRMSync.Common.Utils
{
    public static class DiagnosticUtils
    {
        /// <summary>
        /// True in a Debug build of the sync library.
        /// </summary>
        public static bool IsDebug()
        {
#if DEBUG
            return true;
#else
            return false;
#endif
        }

        /// <summary>
        /// Logs the managed memory in use and the process working set.
        /// </summary>
        public static void LogMemory(ILogger logger, string label = "")
        {
            long managed = GC.GetTotalMemory(false) / 1024;
            long workingSet = Process.GetCurrentProcess().WorkingSet64 / 1024;
            logger?.LogInformation($"Memória {label}: gerenciada {managed} KB, processo {workingSet} KB.");
        }

        public static void DebugLogMemory(ILogger logger, string label = "")
        {
            if (IsDebug())
                LogMemory(logger, label);
        }
    }
}
