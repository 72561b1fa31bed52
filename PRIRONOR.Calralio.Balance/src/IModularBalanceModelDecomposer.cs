namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Represents a mechanism to decompose a balance model.
    /// </summary>
    public interface IModularBalanceModelDecomposer : IBalanceModelDecomposer
    {
        /// <summary>
        /// Gets the bridge model by balance model.
        /// </summary>
        /// <param name="systemModel">The system model.</param>
        /// <returns>A bridge model.</returns>
        string GetBridgeModelByBalanceModel(string systemModel);

        /// <summary>
        /// Gets the terminal model by balance model.
        /// </summary>
        /// <param name="systemModel">The system model.</param>
        /// <returns>A terminal model.</returns>
        string GetTerminalModelByBalanceModel(string systemModel);
    }
}
