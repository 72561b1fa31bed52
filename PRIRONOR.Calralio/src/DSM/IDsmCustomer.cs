namespace PRIRONOR.Calralio.DSM
{
    /// <summary>
    /// Represents a customer known to the DSM service.
    /// </summary>
    public interface IDsmCustomer
    {
        /// <summary>
        /// Customer id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Customer name.
        /// </summary>
        string Name { get; }
    }
}
