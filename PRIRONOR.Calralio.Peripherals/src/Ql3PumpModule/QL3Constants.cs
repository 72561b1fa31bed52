/*
 * Defines the pump's command codes (Stop 0, Start 1; Open 0, Close 1) and the selectable fixed
 * pressures, each labelled from the PeripheralsText resources through its Display attribute.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Peripherals.Properties;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule
{
    internal enum StartStop
    {
        Stop = 0,
        Start = 1,
    }

    internal enum OpenClose
    {
        Open = 0,
        Close = 1,
    }

    public enum FixPressures
    {
        [Display(
            ResourceType = typeof(PeripheralsText),
            Name = "NullPointThree")]
        NullPointThree = 30,
        [Display(
            ResourceType = typeof(PeripheralsText),
            Name = "NullPointFour")]
        NullPointFour = 40,
        [Display(
            ResourceType = typeof(PeripheralsText),
            Name = "NullPointFive")]
        NullPointFive = 50,
        [Display(
            ResourceType = typeof(PeripheralsText),
            Name = "NullPointSix")]
        NullPointSix = 60,
        /// <summary>
        /// NullPointEight takes its label from the OverPressure resource entry.
        /// </summary>
        [Display(
            ResourceType = typeof(PeripheralsText),
            Name = "OverPressure")]
        NullPointEight = 80,
    }
}
