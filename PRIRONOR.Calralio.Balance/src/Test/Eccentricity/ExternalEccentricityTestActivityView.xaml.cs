/*
 * Empty view subclass, so all layout and behaviour come from EccentricityBaseTestActivityView.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test;

namespace PRIRONOR.Calralio.Balance.Test.Eccentricity
{
    public class ExternalEccentricityTestActivityView : EccentricityBaseTestActivityView
    {
        public ExternalEccentricityTestActivityView()
        {
        }
    }
}
