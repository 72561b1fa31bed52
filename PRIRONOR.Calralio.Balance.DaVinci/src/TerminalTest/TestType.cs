/*
 * Terminal test kinds; BrightnessTest is 0 and the default.
 */
namespace PRIRONOR.Calralio.Balance.DaVinci.TerminalTest
{
    public enum TestType
    {
        BrightnessTest,
        TouchAndDisplayTest,
        SoundTest,
        KeyLedTest,
        StatusLightTest
    }
}
