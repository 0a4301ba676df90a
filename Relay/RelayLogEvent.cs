/*
 * Writes an exception to the Windows event log. Logging must never break the caller, so any
 * failure to write, such as a missing event source, is swallowed.
 */
using System;
using System.Diagnostics;

namespace Relay
{
    public static class RelayLogEvent
    {
        private const string EventSource = "Relay";

        public static void SendToEventLog(Exception exception, EventLogEntryType entryType)
        {
            try
            {
                EventLog.WriteEntry(EventSource, exception.ToString(), entryType);
            }
            catch (Exception)
            {
                // Nothing more can be done when the log itself fails.
            }
        }
    }
}
