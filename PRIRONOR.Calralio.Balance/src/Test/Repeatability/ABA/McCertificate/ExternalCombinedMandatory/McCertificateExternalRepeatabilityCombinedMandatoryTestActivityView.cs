using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalCombinedMandatory
{
    /// <summary>
    /// Service activity for external repeatability test.
    /// </summary>
    public class McCertificateExternalRepeatabilityCombinedMandatoryTestActivityView
        : ExternalRepeatabilityCombinedBaseTestActivityView

    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateExternalRepeatabilityCombinedMandatoryTestActivityView"/> class.
        /// </summary>
        public McCertificateExternalRepeatabilityCombinedMandatoryTestActivityView()
        {
        }
    }
}
