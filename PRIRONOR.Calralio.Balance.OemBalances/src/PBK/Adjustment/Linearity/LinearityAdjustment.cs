/*
 * Linearity adjustment that maps the chosen method to a numeric code and sends it, with the
 * weight, as arguments of request "XP0632"; answers go to the inherited OnNewResponse.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Adjustment.Linearity
{
    using System;

    using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment;
    using PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Linearity;
    using PRIRONOR.Calralio.Sics;

    public class LinearityAdjustment : BaseClasses.Adjustment.Linearity.LinearityBaseAdjustment, ILinearityAdjustment
    {
        public LinearityAdjustment(ISicsClient sicsClient, IBalance balance)
            : base(sicsClient, balance)
        {
        }

        protected override int GetLinearityMethodNumber(LinearityMethod linearityMethod)
        {
            // Only Nonlinear and Quadratic have codes; any other method throws
            // ArgumentOutOfRangeException before a command is built.
            switch (linearityMethod)
            {
                case LinearityMethod.Nonlinear:
                    return 3;
                case LinearityMethod.Quadratic:
                    return 5;
                default:
                    throw new ArgumentOutOfRangeException(nameof(linearityMethod), linearityMethod, null);
            }
        }

        protected override SicsCommand GetSicsCommand(int methodNumber, decimal weight)
        {
            // Arguments go in the order method code, then weight, so Quadratic with weight 200
            // gives 5 then 200; the 100000 ms timeout allows 100 seconds.
            return new ListReadCommand(this.SicsClient, this.OnNewResponse, "XP0632") { TimeoutMs = 100000 }
                       .AddArgument(methodNumber)
                       .AddArgument(weight);
        }
    }
}
