using System.Linq;

namespace PRIRONOR.Calralio.Balance.DropLet
{
    /// <summary>
    /// Life cycle of the pipette tolerance: Initialized until it is read or set, Downloading while
    /// it is read from the instrument, then Ready, or Error when no matching control is found.
    /// </summary>
    public enum PipetteToleranceState
    {
        /// <summary>
        /// Pipette Tolerance state not established.
        /// </summary>
        Initialized,
        /// <summary>
        /// Pipette Tolerance control has been read or manually established.
        /// </summary>
        Ready,
        /// <summary>
        /// Downloading Pipette Tolerance from instrument.
        /// </summary>
        Downloading,
        /// <summary>
        /// Unable to find correct Tolerance control in database or from instrument.
        /// </summary>
        Error,
    }
}
