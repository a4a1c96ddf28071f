using System.Diagnostics;
using Talrilia.CALLAREL_GeneralSupport;

namespace Talrilia.IxriTix.Diagnostics
{
    /// <summary>
    /// Support for windows events logging
    /// </summary>
    public class WindowsEventLog
    {
        public static void LogEntryApplicationError(string message)
        {
            // An event source must be registered before it can be used. Each event source should exist for a
            // specific app or application component. This task must be executed with
            // administrative privileges.

            string appName = Session.CurrentSession.ExecutingProcessName;

            // SourceExists and CreateEventSource need administrative rights, so without them this
            // call throws.
            if (!EventLog.SourceExists(appName))
            {
                // The new source is registered under the Application log, using the process name
                // as the source.
                EventLog.CreateEventSource(appName, "Application");
            }

            EventLog.WriteEntry(appName, message, EventLogEntryType.Error );
        }//eom
    }//eoc
}//eons
