/*
 * Reports whether the SYNC_ENVIRONMENT variable is exactly "Desktop", case-sensitive; if the
 * variable is unset, it gives false.
 */
using System;

namespace CRMSync.Client.Configurations
{
    public class EnvironmentUtil
    {
        public static bool IsDesktop()
        {
            var env = Environment.GetEnvironmentVariable("SYNC_ENVIRONMENT");
            return "Desktop".Equals(env);
        }
    }
}
