using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Test.MC;

namespace PRIRONOR.Calralio.Balance.Test.Sensitivity.McCertificate
{
    /// <summary>
    /// Interaction logic for the McCertificateSensitivityTestActivityView class.
    /// </summary>
    public class McCertificateSensitivityTestActivityView 
        : McSensitivityBaseTestActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="McCertificateSensitivityTestActivityView"/> class.
        /// </summary>
        public McCertificateSensitivityTestActivityView()
        {
        }
    }
}
