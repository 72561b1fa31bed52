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
        Standard = 0x01,
        // The names the Tigris balances (part 032) use.
        Percentage = 0x02, DoubleFront = 0x04, NoDoubleFront = 0x08, NoOption = None,
        // The names the laboratory balances (part 007) use.
        Arbitrary = Percentage
    }
}
