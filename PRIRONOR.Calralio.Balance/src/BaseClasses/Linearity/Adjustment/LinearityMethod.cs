using PRIRONOR.Calralio.Balance.Properties;
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment
{
    /// <summary>
    /// The linearity methods that are allowed for linearity tests on the balance.
    /// </summary>
    public enum LinearityMethod
    {
        /// <summary>
        /// Weight is max weighing range of the balance.
        /// </summary>
        /// <remarks>
        /// 3 external weights are used for linearity tests.
        /// If the device has been delivered with internal weights, then the external weights are fitting their classification.<br/>
        /// If no internal weights are available, then the weights have OIML class plus on proposal from the sensor manufacturer.
        /// </remarks>
        [Display(ResourceType = typeof(Text), Name = "ThreePointExternal")]
        ThreePointExternal,

        /// <summary>
        /// Weight is calculated according to Minimum Weight Table or maximum 10 Kg.
        /// </summary>
        /// <remarks>
        /// 3 internal weights are used for linearity tests.
        /// </remarks>
        [Display(ResourceType = typeof(Text), Name = "ThreePointInternal")]
        ThreePointInternal,

        /// <summary>
        /// Weight is max weighing range of the balance.
        /// </summary>
        /// <remarks>
        /// 5 external weights are used for linearity tests with max 2000 digits and the 4 equal weights approach.
        /// If the device has been delivered with internal weights, then the external weights are fitting their classification.<br/>
        /// If no internal weights are available, then the weights have OIML class plus on proposal from the sensor manufacturer.
        /// </remarks>
        [Display(ResourceType = typeof(Text), Name = "FivePointExternal")]
        FivePointExternal,
        // The names the Tigris balances (part 032) use.
        DeltaTDefault, Enhanced, FourPoint, Off, Simplified,
        // The names the OEM balances (part 028) use.
        Builtin,
        // The names the moisture analyzers (part 027) use.
        Direct = Builtin + 1, Indirect,
        // The names the MarcoPolo balances (part 026) use.
        AlwaysFourPointAdjust = Indirect + 1,
        // The names the laboratory balances (part 007) use.
        [Display(ResourceType = typeof(Text), Name = "ThreePointInternal")] ProductionLinearization = ThreePointInternal, [Display(ResourceType = typeof(Text), Name = "ThreePointExternal")] StandardCalibration = ThreePointExternal, [Display(ResourceType = typeof(Text), Name = "FivePointExternal")] ProductionCalibration = FivePointExternal,
        // The names the CALDANOR balances (part 028) use for the external methods their screen offers.
        [Display(ResourceType = typeof(Text), Name = "ThreePointExternal")] Linearity = ThreePointExternal, [Display(ResourceType = typeof(Text), Name = "FivePointExternal")] ExtraLinearity = FivePointExternal,
        // The names the PBK (and SELDEVEX) and TORDEVIO balances (part 028) use, joined by their XP0632 method numbers as CALDANOR's: 5 three points, 3 and 2 five points.
        [Display(ResourceType = typeof(Text), Name = "ThreePointExternal")] Quadratic = ThreePointExternal, [Display(ResourceType = typeof(Text), Name = "FivePointExternal")] Nonlinear = FivePointExternal,
        [Display(ResourceType = typeof(Text), Name = "ThreePointExternal")] SIXTEEN_CHANGELOAD = ThreePointExternal, [Display(ResourceType = typeof(Text), Name = "FivePointExternal")] SEVEN_CHANGELOAD = FivePointExternal
    }
}
