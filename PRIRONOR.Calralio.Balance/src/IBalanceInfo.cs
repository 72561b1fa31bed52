namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Gets the information about the balance.
    /// </summary>
    public interface IBalanceInfo
    {
        /// <summary>
        /// Gets the balance model name.
        /// </summary>
        string ModelName { get; }

        /// <summary>
        /// Gets a value indicating whether this balance is an approved model. 
        /// </summary>
        bool IsApprovedModel { get; }
    }
}
