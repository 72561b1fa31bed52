/*
 * Keeps the base defaults, but when a second capacity exists the load range becomes 20% of it, so
 * 50 g gives 10 g; the unload range stays based on the first capacity.
 */
using System.Xml.Serialization;
using PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Test;
using PRIRONOR.Calralio.Balance.Weighing;


namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal.Window
{
    public class WindowInternalRepeatabilityAbaTestSettings : InternalRepeatabilityAbaBaseTestSettings
    {
        public override void ResetToDefaults()
        {
            base.ResetToDefaults();

            if (Specification.Capacity2 != null)
            {
                LoadRange = new Weight(Specification.Capacity2.Gram * 0.2M);
            }
        }
    }
}
