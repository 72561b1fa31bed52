/*
 * Weight provider that also reports the current tare sample alongside the live weight.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.IndustryBalances
{
    public interface IIndustryBalancesWeightProvider : IWeightProvider
    {
        IWeightSample GetCurrentTareWeight();
    }
}
