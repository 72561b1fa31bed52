using System.Diagnostics.CodeAnalysis;

namespace PRIRONOR.Calralio.Balance.DaVinci.TerminalTest
{
    [ExcludeFromCodeCoverage]
    public enum TestType
    {
        /// <summary>
        /// No explicit values, so order defines the numbers; inserting a member renumbers the later
        /// ones.
        /// </summary>
        BrightnessTest,
        TouchAndDisplayTest,
        SoundTest,
        KeyLedTest,
        StatusLightTest
    }
}
