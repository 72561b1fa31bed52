namespace PRIRONOR.Calralio.Sics
{
    /// <summary>
    /// The locked command sets of a balance. Each is opened by its unlock command with its code
    /// (see <see cref="SicsProcessor.UnlockCommandSet"/>).
    /// </summary>
    public enum CommandSet
    {
        /// <summary>
        /// The XP service commands: "XP0000 4712".
        /// </summary>
        Xp,
        /// <summary>
        /// The XM managed commands: "XM0000 4713".
        /// </summary>
        Managed,
        /// <summary>
        /// The service mode commands: "XP0000 4714".
        /// </summary>
        Service,
        /// <summary>
        /// The boot monitor start "XP3100": "XP0000 4715".
        /// </summary>
        XP3100,
        /// <summary>
        /// The model family's own commands: "XM0000 4716".
        /// </summary>
        MarcoPoloSpecific,
        /// <summary>
        /// The extended commands of the lab mode: "XM0000 4717".
        /// </summary>
        Extended
    }
}
