namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators
{
    using System.ComponentModel.DataAnnotations;
    using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
    using PRIRONOR.Calralio.Balance.Properties;

    /// <summary>
    /// Avialable names of activities for the download report.
    /// </summary>
    public enum DrabeBexActivity
    {
        /// <summary>
        /// The activity visual checks.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.VisualChecksTitle))]
        VisualChecks,

        /// <summary>
        /// The activity cleaning.
        /// </summary>
        [Display(ResourceType = typeof(Text), Name = nameof(Text.CleaningTitle))]
        Cleaning,

        /// <summary>
        /// The activity replaced parts.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.ReplacedPartsTitle))]
        ReplacedParts,

        /// <summary>
        /// The activity Reset Statistics.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.ResetStatisticsTitle))]
        ResetStatistics,

        /// <summary>
        /// The activity basic tests.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.BasicTestsTitle))]
        BasicTests,

        /// <summary>
        /// The activity mechanics tests.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.MechanicsTestsTitle))]
        MechanicalTests,

        /// <summary>
        /// The activity sensor tests.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.SensorsTestsTitle))]
        SensorTests,

        /// <summary>
        /// The activity pumps test.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.PumpTestTitle))]
        PumpsTest,

        /// <summary>
        /// The activity Px Pumps test.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.PxPumpsManualTestTitle))]
        PxPumpsManualTest,

        /// <summary>
        /// The activity stirrer test.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.StirrerTestTitle))]
        StirrerTest,

        /// <summary>
        /// The activity cover up test.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.CoverUpTestTitle))]
        CoverUpTest,

        /// <summary>
        /// The activity Options tests.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.OptionsTestsTitle))]
        OptionsTests,

        /// <summary>
        /// The activity Kf man tests.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.KfSpecificTestsManualTitle))]
        KfManualTests,

        /// <summary>
        /// The activity Px manual test.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.PxManualValveTestsTitle))]
        ManualValveTest,

        /// <summary>
        /// The activity Px Pressure leakage tests.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.PxPressureLeakageTestsTitle))]
        PressureLeakageTests,

        /// <summary>
        /// The activity Arm Rack Adjustment.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.ArmRackAdjustmentTitle))]
        ArmRackAdjustment,

        /// <summary>
        /// The activity Tower Adjustment.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.TowerAdjustmentTitle))]
        TowerAdjustment,

        /// <summary>
        /// The activity Rotation Position Adjustment.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.RotationPositionAdjustmentTitle))]
        RotationPositionAdjustment,

        /// <summary>
        /// The activity Rinsing Station Adjustment.
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.RinsingStationAdjustmentTitle))]
        RinsingStationAdjustment,

        /// <summary>
        /// The activity Mechanical tests after adjustment
        /// </summary>
        [Display(ResourceType = typeof(DrabeBexText), Name = nameof(DrabeBexText.MechanicsTestsAfterAdjustmentTitle))]
        MechanicalTestsAfterAdjustment,

        /// <summary>
        /// The activity next service date.
        /// </summary>
        NextServiceDate,

        /// <summary>
        /// The activity GSST reference.
        /// </summary>
        GsstReference,

        /// <summary>
        /// The activity recommendations.
        /// </summary>
        Recommendations
    }
}
