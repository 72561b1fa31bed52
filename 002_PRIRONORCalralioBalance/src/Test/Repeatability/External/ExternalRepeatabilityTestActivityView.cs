using System.Windows;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.External;
using PRIRONOR.Singularity.Platform.CommonUI.Composition;
using PRIRONOR.Singularity.Platform.CommonUI.Controls;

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
