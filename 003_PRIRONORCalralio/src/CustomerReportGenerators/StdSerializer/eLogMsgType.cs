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
        Error
    }
} // end namespace
