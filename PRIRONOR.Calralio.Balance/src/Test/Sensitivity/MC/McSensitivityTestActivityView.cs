using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC;

namespace PRIRONOR.Calralio.Balance.Test.Sensitivity.MC
{
    /// <summary>
    /// Interaction logic for the McSensitivityTestActivityView class.
    /// </summary>
    public class McSensitivityTestActivityView 
        : McSensitivityBaseTestActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McSensitivityTestActivityView"/> class.
        /// </summary>
        public McSensitivityTestActivityView()
        {
        }
    }
}
