using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalOptional
{
    /// <summary>
    /// Service activity for external repeatability test.
    /// </summary>
    public class McCertificateExternalRepeatabilityAbaOptionalTestActivityView
        : ExternalRepeatabilityAbaBaseTestActivityView

    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateExternalRepeatabilityAbaOptionalTestActivityView"/> class.
        /// </summary>
        public McCertificateExternalRepeatabilityAbaOptionalTestActivityView()
        {
        }
    }
}
