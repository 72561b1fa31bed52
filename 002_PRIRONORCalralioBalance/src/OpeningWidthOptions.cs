namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Represents the opening width options
    /// </summary>
    public enum OpeningWidthOptions
    {
        /// <summary>
        /// No opening width options
        /// </summary>
        None = 0,

        /// <summary>
        /// Allows standard opening width in a certain % range.
        /// </summary>
        Standard = 0x01
    }
}
