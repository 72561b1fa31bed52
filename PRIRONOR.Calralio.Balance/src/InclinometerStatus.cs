using System;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Represents the status of the balance inclinometer sensor.
    /// This enumeration has a [Flags] attribute that allows a
    /// bitwise combination of its member values.
    /// </summary>
    [Flags]
    public enum InclinometerStatus
    {
        /// <summary>
        /// The sensor has no alarm flags set.
        /// </summary>
        None = 0,

        /// <summary>
        /// Bit 0: Data are Valid.
        /// </summary>
        PosValid = 1,

        /// <summary>
        /// Bit 1: Balance is Level Ok.
        /// </summary>
        LevelOk = 1<<1,

        /// <summary>
        /// Bit 2: Balance is Sensor Type XP.
        /// </summary>
        SensType = 1<<2,

        /// <summary>
        /// Bit 5: Inclination Warning (Not used in XPR and XP-0.1mg).
        /// </summary>
        Warning = 1<<5,

        /// <summary>
        /// Bit 6: Inclination Error (Not used in XPR and XP-0.1mg).
        /// </summary>
        Error = 1<<6,

        /// <summary>
        /// Bit 7: Busy, the Inclinometer is occupied.(Not used in XPR and XP-0.1mg).
        /// </summary>
        Busy = 1<<7,

        /// <summary>
        /// Used on installation 3 model in Balance Diagnostics mode to show the inclination warning e.g:"Awaiting off-centered level indicator" and "Level correction required".
        /// </summary>
        AwaitingOffCenteredLevelIndicator = 66,

        /// <summary>
        /// Used on installation 3 model in Balance Diagnostics mode to show the inclination warning e.g:"Awaiting centered level indicator" and "Alignment is Done". 
        /// </summary>
        AwaitingCenteredLevelIndicator = 74,

        /// <summary>
        /// Used on installation 3 model in Balance Diagnostics mode to show the inclination warning of "Alignment is Done".
        /// </summary>
        AlignmentDone = 90
    }
}
