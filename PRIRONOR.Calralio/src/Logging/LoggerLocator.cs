using System;

namespace PRIRONOR.Calralio.Logging
{
    /// <summary>
    /// Holds the delegate that creates the application's logger. Until one is set, library
    /// loggers write nothing.
    /// </summary>
    public static class LoggerLocator
    {
        private static Func<ILogger> _getLogger;

        public static void SetGetLoggerDelegate(Func<ILogger> getLogger)
        {
            _getLogger = getLogger;
        }

        /// <summary>
        /// Returns a new logger from the delegate, or null while none is set.
        /// </summary>
        internal static ILogger GetLogger()
        {
            return _getLogger?.Invoke();
        }
    }
}
