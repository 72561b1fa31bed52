/*
 * Passes a SICS client and balance unchanged to the base linearity adjustment, adding no behaviour
 * of its own.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Adjustment.Linearity
{
    using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
    using PRIRONOR.Calralio.Sics;

    public class LinearityAdjustment : LinearityBaseAdjustment
    {
        public LinearityAdjustment(ISicsClient sicsClient, IBalance balance)
            : base(sicsClient, balance)
        {
        }
    }
}
