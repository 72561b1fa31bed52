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
        OverAllResults,

        // The table ids the parts write; the ids are compared as text, so each is an id of its own.
        Table, Settings, TestSetting, TestMeasurements, MeasurementResults, MeasurementSeries,
        ResultSeries, Results, OverallResults, OverAllResult, MC_WaterfallTable, MC_RangeTable,
        McEccentricityTestSettings, McEccentricityTestMeasurements, McEccentricityTestOutcome
    }
}
