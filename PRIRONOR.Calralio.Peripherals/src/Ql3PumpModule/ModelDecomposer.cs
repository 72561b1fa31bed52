namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    using PRIRONOR.Calralio.Balance;

    /// <summary>
    /// Class that implements the IBalanceModelDecomposer for the QL3 pump module.
    /// </summary>
    public class ModelDecomposer : IBalanceModelDecomposer, ISharedExtension
    {
        /// <inheritdoc />
        public bool IsApprovedModel(string systemModel)
        {
            // No system model is approved for this pump module, whatever string is passed.
            return false;
        }
    }
}
