namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// rf id parameters
    /// </summary>
    public enum RfIdParameters
    {
        /// <summary>
        /// The head identifier.
        /// </summary>
        HeadId = 0,

        /// <summary>
        /// The head type.
        /// </summary>
        HeadType = 1,

        /// <summary>
        /// The filled up quantity.
        /// </summary>
        FilledUpQuantity = 24,

        /// <summary>
        /// The remaining quantity.
        /// </summary>
        RemainingQuantity = 25,

        /// <summary>
        /// This is the dosing limit.
        /// </summary>
        DosingLimit = 26,

        /// <summary>
        /// The number of quantos dosages.
        /// </summary>
        NumberOfDosages = 27,

        /// <summary>
        /// The number of remaining quantos dosages.
        /// </summary>
        QuantosRemainingDosages = 29
    }
}
