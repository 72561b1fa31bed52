namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData
{
    /// <summary>
    /// Provides the avialable property type for adjustment
    /// </summary>
    public enum PropertyType
    {
        /// <summary>
        /// No property defined
        /// </summary>
        None,

        /// <summary>
        /// Serial number property type
        /// </summary>
        SerialNumber
    }
}
