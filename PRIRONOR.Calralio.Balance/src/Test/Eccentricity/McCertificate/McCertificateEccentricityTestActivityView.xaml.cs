/*
 * Empty subclass, so the certificate eccentricity test has its own view type while reusing
 * McEccentricityBaseTestActivityView.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC;

namespace PRIRONOR.Calralio.Balance.Test.Eccentricity.McCertificate
{
    public class McCertificateEccentricityTestActivityView : McEccentricityBaseTestActivityView
    {
        public McCertificateEccentricityTestActivityView()
        {
        }
    }
}
