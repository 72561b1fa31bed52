namespace PRIRONOR.Calralio.DSM
{
    /// <summary>
    /// Represents a device known to the DSM service.
    /// </summary>
    public interface IDsmDevice
    {
        /// <summary>
        /// Id of the device at the DSM service.
        /// </summary>
        long Id { get; }

        /// <summary>
        /// Serial number.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Model type.
        /// </summary>
        string ModelType { get; }

        /// <summary>
        /// Settable, so the model name can be filled in after lookup.
        /// </summary>
        string ModelName { get; set; }

        /// <summary>
        /// Customer that owns the device.
        /// </summary>
        IDsmCustomer DsmCustomer { get; }
    }
}
