namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// The inclinometer command.
    /// </summary>
    public enum InclinometerCommand
    {
        /// <summary>
        /// The light on command.
        /// </summary>
        LightOn = 16,

        /// <summary>
        /// The light off command.
        /// </summary>
        LightOff = 17,

        /// <summary>
        /// The new adjustment2 command.
        /// </summary>
        NewAdjustment2 = 29,

        /// <summary>
        /// The level display advance command.
        /// </summary>
        Advance = 162,

        /// <summary>
        /// The new adjustment1 command.
        /// </summary>
        NewAdjustment1 = 226,

        /// <summary>
        /// The restart command.
        /// </summary>
        Restart = 240
    }
}
