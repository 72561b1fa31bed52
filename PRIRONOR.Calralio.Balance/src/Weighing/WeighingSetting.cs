namespace PRIRONOR.Calralio.Balance.Weighing
{
    /// <summary>
    /// The weighing parameters of a balance or of a tolerance profile.
    /// </summary>
    public class WeighingSetting
    {
        public WeighingMode WeighingMode { get; set; }

        public EnvironmentMode EnvironmentMode { get; set; }

        public ValueRelease ValueRelease { get; set; }

        public Readability Readability { get; set; }

        public AutoZero AutoZero { get; set; }
    }
}
