namespace PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer
{
    /// <summary>
    /// Log levels for the report serializer; the comments on each member say when it is printed.
    /// </summary>
    public enum eLogMsgType
    {
        /// <summary>
        /// Allways Printed
        /// </summary>
        Info = 0,

        /// <summary>
        /// Is printed when raw mode is set
        /// </summary>
        ExcludeInfo,

        /// <summary>
        /// Is printed as Warning
        /// </summary>
        Warning,

        /// <summary>
        /// Is printed as an error
        /// </summary>
        Error,

        // Names the serializers of the parts use for the same levels; debug output is the
        // raw-mode ExcludeInfo level.
        information = Info, DebugMessage = ExcludeInfo, msgTypeDebug2 = ExcludeInfo,
        warning = Warning, WARNING = Warning, WarningMessage = Warning, eWarn = Warning, msgTypeWarn2 = Warning,
        error = Error, ERROR = Error, ErrorMessage = Error, eError = Error, Critical = Error
    }
} // end namespace
