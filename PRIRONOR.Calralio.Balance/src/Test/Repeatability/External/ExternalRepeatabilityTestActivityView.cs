using System.Windows;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;

namespace PRIRONOR.Calralio.Balance.Test.Repeatability.External
{
    /// <summary>
    /// Service activity for external repeatability test.
    /// </summary>
    public class ExternalRepeatabilityTestActivityView : ExternalRepeatabilityBaseTestActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalRepeatabilityTestActivityView"/> class.
        /// </summary>
        public ExternalRepeatabilityTestActivityView()
        {
        }
    }
}
