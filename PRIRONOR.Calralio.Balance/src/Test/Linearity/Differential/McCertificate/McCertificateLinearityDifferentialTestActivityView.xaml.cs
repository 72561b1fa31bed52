/*
 * Empty subclass, so the certificate linearity differential test gets its own view type over
 * McLinearityDifferentialBaseTestActivityView.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC;

namespace PRIRONOR.Calralio.Balance.Test.Linearity.Differential.McCertificate
{
    public class McCertificateLinearityDifferentialTestActivityView : McLinearityDifferentialBaseTestActivityView
    {
        public McCertificateLinearityDifferentialTestActivityView()
        {
        }
    }
}
