using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.ABA.Internal
{
    /// <summary>
    /// Service activity for internal repeatability test.
    /// </summary>
    public class InternalRepeatabilityAbaTestActivityView
        : InternalRepeatabilityAbaBaseTestActivityView

    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalRepeatabilityAbaTestActivityView"/> class.
        /// </summary>
        public InternalRepeatabilityAbaTestActivityView()
        {
        }
    }
}
