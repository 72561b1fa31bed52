using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.McCertificate.Internal
{
    /// <summary>
    /// Service activity for internal repeatability test.
    /// </summary>
    public class McCertificateInternalRepeatabilityAbaTestActivityView
        : InternalRepeatabilityAbaBaseTestActivityView

    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateInternalRepeatabilityAbaTestActivityView"/> class.
        /// </summary>
        public McCertificateInternalRepeatabilityAbaTestActivityView()
        {
        }
    }
}
