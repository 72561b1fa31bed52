/*
 * Kinds of terminal test: backlight, screen, buzzer, mass storage device and touch adjustment.
 */
namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.TerminalTest
{
    public enum TestType
    {
        BacklightTest,
        ScreenTest,
        BuzzerTest,
        MassStorageDevice,
        TouchAdjustment
    }

}
