using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test;

namespace PRIRONOR.Calralio.Balance.Test.Sensitivity
{
    /// <summary>
    /// Service activity for External sensitivity test.
    /// </summary>
    public class ExternalSensitivityTestActivityView
        : SensitivityTestBaseActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalSensitivityTestActivityView"/> class.
        /// </summary>
        public ExternalSensitivityTestActivityView()
        {
            
        }
    }
}
