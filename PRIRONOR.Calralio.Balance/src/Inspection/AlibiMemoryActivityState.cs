/*
 * States of the alibi memory activity, from Initialized, value zero, through formatting to
 * restart.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    public enum AlibiMemoryActivityState
    {
        Initialized,
        NoLft,
        OldHardware,
        OldSoftware,
        AwaitingServiceMode,
        Ready,
        Formatting,
        FormattingFailed,
        ReadyToFinish,
        Restarting
    }
}
