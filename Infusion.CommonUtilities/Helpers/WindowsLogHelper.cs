namespace Infusion.CommonUtilities.Helpers
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    public static class WindowsLogHelper
    {
        private const string Source = "Infusion";

        /// <summary>
        /// Writes the exception to the Windows application event log under the category; where the
        /// event log cannot be written, it goes to the trace listeners instead. A null exception
        /// writes nothing.
        /// </summary>
        public static void LogEvent(Exception exception, EventCategory category)
        {
            if (exception == null)
            {
                return;
            }

            string message = exception.ToString();
            try
            {
                WriteEntry(message, category);
            }
            catch (Exception ex)
            {
                Trace.TraceError("{0} ({1}): {2}{3}(event log: {4})", Source, category, message, Environment.NewLine, ex.Message);
            }
        }

        /// <summary>Kept apart so that a runtime without the event log fails inside LogEvent's try.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteEntry(string message, EventCategory category)
        {
            EventLog.WriteEntry(Source, message, EventLogEntryType.Error, 0, (short)category);
        }
    }
}
