using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.ExternalCombined;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalCombinedOptional
{
    /// <summary>
    /// Service activity for external repeatability test.
    /// </summary>
    public class McCertificateExternalRepeatabilityCombinedOptionalTestActivityView
        : ExternalRepeatabilityCombinedBaseTestActivityView

    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateExternalRepeatabilityCombinedOptionalTestActivityView"/> class.
        /// </summary>
        public McCertificateExternalRepeatabilityCombinedOptionalTestActivityView()
        {
        }
    }
}
