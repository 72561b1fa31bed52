using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    /// <summary>
    /// One MinWeigh row as entered on the tolerance profile screen (texts as typed), handed to the
    /// activity to be saved to the balance.
    /// </summary>
    public class GuiMinWeighData
    {
        public string ToleranceProfileId { get; set; }

        /// <summary>
        /// 1 to 3, the row of the MinWeigh table.
        /// </summary>
        public string Index { get; set; }

        public string CertivicateId { get; set; }

        public string Tolerance { get; set; }

        public string SafetyFactor { get; set; }

        public string ExpansionFactor { get; set; }

        public string TareValue { get; set; }

        public Unit TareUnit { get; set; }

        public string SmalestNetWeightValue { get; set; }

        public Unit SmalestNetWeightUnit { get; set; }
    }
}
