/*
 * Balance model decomposer that reports every system model as not approved, whatever the input.
 */
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex
{
    public class ModelDecomposer : IBalanceModelDecomposer, ISharedExtension 
    {
        public bool IsApprovedModel(string systemModel)
        {
            return false;
        }
    }
}
