/*
 * Reports any system model, including null or empty, as not approved.
 */
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Ana.pHMeter
{
    public class ModelDecomposer : IBalanceModelDecomposer
    {
        public bool IsApprovedModel(string systemModel)
        {
            return false;
        }
    }
}
