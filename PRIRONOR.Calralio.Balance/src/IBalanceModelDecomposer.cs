namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Represents a mechanism to decompose a balance model.
    /// </summary>
    public interface IBalanceModelDecomposer
    {
        /// <summary>
        /// Determines whether the specified system model is an approved model.
        /// </summary>
        /// <param name="systemModel">The system model.</param>
        /// <returns>True if the system model is an approved model otherwise false.</returns>
        bool IsApprovedModel(string systemModel);
    }
}
