/*
 * Defines string constants in one static class, each value made of the "Balance:" prefix and a
 * name, so callers name a key through a compile-checked member instead of repeating its text.
 * Because the members are const, their values are copied at compile time into the code that uses
 * them, so a changed value reaches another assembly only once that assembly is rebuilt.
 */
namespace PRIRONOR.Calralio.Balance.Properties
{
    /// <summary>
    /// The record keys ("Balance:" and the key of Text) that the activities write into their records.
    /// </summary>
    public static class Activities
    {
        /// <summary>
        /// Each member name turns into its value by replacing the underscore with a colon, e.g.
        /// Balance_Deviation is "Balance:Deviation"; new keys keep that pattern.
        /// </summary>
        public const string Balance_Deviation = "Balance:Deviation";
        public const string Balance_InternalWeights = "Balance:InternalWeights";
        public const string Balance_Max = "Balance:Max";
        public const string Balance_Mean = "Balance:Mean";
        public const string Balance_Measurement = "Balance:Measurement";
        public const string Balance_MeasurementResults = "Balance:MeasurementResults";
        public const string Balance_MeasurementResultsSeries = "Balance:MeasurementResultsSeries";
        public const string Balance_Min = "Balance:Min";
        public const string Balance_NumberOfPretests = "Balance:NumberOfPretests";
        public const string Balance_NumberOfSeries = "Balance:NumberOfSeries";
        public const string Balance_NumberOfTests = "Balance:NumberOfTests";
        public const string Balance_OverallResultsTitle = "Balance:OverallResultsTitle";
        public const string Balance_RemarksTitle = "Balance:RemarksTitle";
        public const string Balance_ResultsSeries = "Balance:ResultsSeries";
        public const string Balance_StabilizationTime = "Balance:StabilizationTime";
        public const string Balance_StandardDeviation = "Balance:StandardDeviation";
        public const string Balance_TestResult = "Balance:TestResult";
        public const string Balance_TestSettingsTitle = "Balance:TestSettingsTitle";
        public const string Balance_Timestamp = "Balance:Timestamp";
        public const string Balance_Tolerance = "Balance:Tolerance";
        public const string Balance_ValueRelease = "Balance:ValueRelease";
        public const string Balance_WithTestWeight = "Balance:WithTestWeight";
        /// <summary>
        /// The two keys here differ only by "out", so swapping them still yields a valid key.
        /// </summary>
        public const string Balance_WithoutTestWeight = "Balance:WithoutTestWeight";
    }
}
