namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.CoverUps
{
    /// <summary>
    /// One measured value of a cover-up test with its tolerance, as shown in the results table.
    /// </summary>
    public struct CoverUpTestResult
    {
        public string ParameterDescription { get; set; }
        public string ValueString { get; set; }
        public string ToleranceCriterionString { get; set; }
        public bool PastFailedStatus { get; set; }
    }
}
