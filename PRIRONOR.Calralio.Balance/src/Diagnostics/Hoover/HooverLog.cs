/*
 * Holds one bindable hoover log entry with a message, its state and a timestamp, all of which can
 * be changed after construction.
 */
using System;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    public class HooverLog : ObservableObject
    {
        /// <summary>
        /// The values run from None = 0 to Failed = 6. Running shares the value 1 with InProgress
        /// and Information is 7, so an alias compares equal to the name it maps to.
        /// </summary>
        public enum EnumHooverLogState
        {
            None,
            InProgress,
            Done,
            Timeout,
            Canceled,
            Aborted,
            Failed,
            // The names the laboratory balances (part 007) use.
            Running = InProgress,
            // The names the MarcoPolo balances (part 026) use.
            Information = Failed + 1
        }

        public HooverLog(string logMessage, EnumHooverLogState hooverLogState , DateTime timeStamp)
        {
            LogMessage = logMessage;
            HooverLogState = hooverLogState;
            Timestamp = timeStamp;
        }

        public EnumHooverLogState HooverLogState { get; set; }
        /// <summary>
        /// Nullable, although the constructor always stores a value.
        /// </summary>
        public DateTime? Timestamp { get; set; }
        public string LogMessage { get; set; }
    }
}
