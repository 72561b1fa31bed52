/*
 * Empty subclass that reuses McEccentricityBaseTestActivityView unchanged for the plain multi cell
 * eccentricity test.
 */
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity.Test.MC;

namespace PRIRONOR.Calralio.Balance.Test.Eccentricity.MC
{
    public class McEccentricityTestActivityView : McEccentricityBaseTestActivityView
    {
        public McEccentricityTestActivityView()
        {
        }
    }
}
