using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.Internal
{
    /// <summary>
    /// Service activity for internal repeatability test.
    /// </summary>
    public class InternalRepeatabilityTestActivityView 
        : InternalRepeatabilitySeriesBaseTestActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalRepeatabilityTestActivityView"/> class.
        /// </summary>
        public InternalRepeatabilityTestActivityView()
        {
        }
    }
}
