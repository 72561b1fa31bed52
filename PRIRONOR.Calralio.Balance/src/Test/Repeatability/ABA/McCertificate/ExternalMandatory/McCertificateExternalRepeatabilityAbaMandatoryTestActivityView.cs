using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.External;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.ExternalMandatory
{
    /// <summary>
    /// Service activity for external repeatability test.
    /// </summary>
    public class McCertificateExternalRepeatabilityAbaMandatoryTestActivityView
        : ExternalRepeatabilityAbaBaseTestActivityView

    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateExternalRepeatabilityAbaMandatoryTestActivityView"/> class.
        /// </summary>
        public McCertificateExternalRepeatabilityAbaMandatoryTestActivityView()
        {
        }
    }
}
