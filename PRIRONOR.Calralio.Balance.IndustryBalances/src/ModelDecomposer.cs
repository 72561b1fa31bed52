/*
 * Treats a system model as approved when it ends with "/A", "/M" or "/AC"; null or empty input
 * throws ArgumentNullException.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances
{
    using System;

    public class ModelDecomposer : IBalanceModelDecomposer, ISharedExtension
    {
        public bool IsApprovedModel(string systemModel)
        {
            if (string.IsNullOrEmpty(systemModel))
            {
                throw new ArgumentNullException();
            }

            return systemModel.EndsWith("/A") || systemModel.EndsWith("/M") || systemModel.EndsWith("/AC");
        }
    }
}
