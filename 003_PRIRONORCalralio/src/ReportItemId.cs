namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Identifies a section of a report.
    /// </summary>
    public enum ReportItemId
    {
        /// <summary>
        /// Explicitly 0; the members after it follow in declaration order.
        /// </summary>
        TestSettings = 0,
        /// <summary>
        /// Section holding the measurement values.
        /// </summary>
        Measurements,
        /// <summary>
        /// Section holding the overall result.
        /// </summary>
        OverAllResults
    }
}
