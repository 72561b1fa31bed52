namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseTestActivity
{
    /// <summary>
    /// This structure does the buildup of all test results for the current test run.
    /// </summary>
    public struct PowerSupplyTestResult
    {
        /// <summary>
        /// Gets or sets the Parameter Description
        /// </summary>
        public string ParameterDescription { get; set; }

        /// <summary>
        /// Gets or sets the result value as a String
        /// </summary>
        public string ValueString { get; set; }

        /// <summary>
        /// Gets or sets the Tolerance Criterion, may contain several values as a String
        /// </summary>
        public string ToleranceCriterionString { get; set; }

        /// <summary>
        /// Gets or sets the PastFailedStatus
        /// </summary>
        public bool PastFailedStatus { get; set; }
    }
}
