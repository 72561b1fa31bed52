namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Stirrers
{
    /// <summary>
    /// One measured value of a stirrer test with its tolerance, as shown in the results table.
    /// </summary>
    public struct StirrerTestResult
    {
        public string ParameterDescription { get; set; }
        public string ValueString { get; set; }
        public string ToleranceCriterionString { get; set; }
        public bool PastFailedStatus { get; set; }
    }
}
