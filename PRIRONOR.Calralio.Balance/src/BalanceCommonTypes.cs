/*
 * Declares the shared types of a balance-control layer. It has enums for draft shield doors,
 * balance modes, weighing applications, adjustment procedures, built-in weight and door states,
 * mode-switch progress, auto door and alibi memory support, plus two interfaces exposing
 * adjustment states and alibi memory operations. Several enums give one numeric value many names,
 * so the terms of different balance families map onto one common set of values. Aliases share a
 * value, so equality checks and switch statements treat them as one member, and Enum.ToString on
 * such a value returns one of the names with no guarantee which. Display attributes tie members to
 * localized strings in Properties.Text.
 */
namespace PRIRONOR.Calralio.Balance
{
    using System.ComponentModel.DataAnnotations;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents draft shield door indexes.
    /// </summary>
    public enum DraftShieldDoor
    {
        /// <summary>
        /// All and its alias Both are 0. The aliases below make Side equal Left (1) and Front equal
        /// Right (2), so a comparison against Front is also true for a value that came in as Right.
        /// </summary>
        All = 0,
        Left = 1,
        Right = 2,
        /// <summary>
        /// Top is 3. Back is given 4 explicitly because an implicit value after Both, which is 0,
        /// would be 1 and equal Left.
        /// </summary>
        Top = 3,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        Both = All, Back = 4,
        // The names the laboratory balances (part 007) use.
        Front = Right, Side = Left
    }

    /// <summary>
    /// Balance working mode.
    /// </summary>
    public enum BalanceMode
    {
        /// <summary>
        /// User mode, end user level,typically for daily routine use, only limited functions shall be available to protect critical data.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "User")]
        User,

        /// <summary>
        /// Allows the user to configure special applications or parameters not needed for daily use (e.g. application PIN command).
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Service")]
        Service,
        // Other names the code uses for these values.
        [Display(ResourceType = typeof(Properties.Text), Name = "User")] Weighing = User,
        // The names the Tigris balances (part 032) use.
        Adjustment = Service + 1, CReference, Mode1, ModularBalanceCompact, ProcessConnection, QuickWeighing, SingleRange, Standby, Transport, [Display(ResourceType = typeof(Properties.Text), Name = "Service")] Physical = Service, [Display(ResourceType = typeof(Properties.Text), Name = "User")] Measuring = User, [Display(ResourceType = typeof(Properties.Text), Name = "Service")] ServiceMode = Service, [Display(ResourceType = typeof(Properties.Text), Name = "Service")] Metrology = Service, [Display(ResourceType = typeof(Properties.Text), Name = "Service")] Calibration = Service, [Display(ResourceType = typeof(Properties.Text), Name = "User")] Standard = User,
        // The names the laboratory balances (part 007) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "User")] Normal = User, [Display(ResourceType = typeof(Properties.Text), Name = "Service")] CalibrationMode = Service, [Display(ResourceType = typeof(Properties.Text), Name = "User")] FlowThrough = User, [Display(ResourceType = typeof(Properties.Text), Name = "User")] Quantos = User, [Display(ResourceType = typeof(Properties.Text), Name = "User")] DigiDos = User,
        // The names the OEM balances (part 028) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "Service")] Test = Service, PrePlot = Transport + 1, [Display(ResourceType = typeof(Properties.Text), Name = "Service")] MANUFACTURED = Service,
        // The names the moisture analyzers (part 027) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "Service")] AdjustmentPrepared = Service,
        // The names the MarcoPolo balances (part 026) use.
        [Display(ResourceType = typeof(Properties.Text), Name = "User")] WeighingMode = User,
        /// <summary>
        /// Within BalanceMode only User (0) and Service (1) and their aliases carry Display keys.
        /// Adjustment to Transport run 2 to 10, PrePlot is 11 and DualRange is 12, and none of them
        /// has a Display attribute. Every alias that has one repeats its target's key, so a Display
        /// lookup through whichever name ToString picks for 0 or 1 gives the same "User" or
        /// "Service" text.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Service")] PercentageMode = Service,
        /// <summary>
        /// Lab, Lop, GLP, Maintenance, Field and PercentageMode all equal Service and one another.
        /// A switch over BalanceMode therefore cannot hold separate cases for them, because the
        /// compiler rejects duplicate case values.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Service")] Lab = Service,
        [Display(ResourceType = typeof(Properties.Text), Name = "Service")] Lop = Service,
        [Display(ResourceType = typeof(Properties.Text), Name = "Service")] GLP = Service,
        [Display(ResourceType = typeof(Properties.Text), Name = "Service")] Maintenance = Service,
        /// <summary>
        /// Field, like Metrology, Calibration and Test, is 1. Code that checks mode ==
        /// BalanceMode.Field is true for every service-level name.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Service")] Field = Service,
        /// <summary>
        /// Safe is 0, the same as User, Weighing, Normal and Measuring. DualRange below is pinned
        /// to PrePlot + 1 (12) because an implicit value after Safe would be 1 and equal Service.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "User")] Safe = User,
        // The names the DropLet balances (part 017) use.
        DualRange = PrePlot + 1
    }

    /// <summary>
    /// Weighing application selection.
    /// </summary>
    public enum Application
    {
        /// <summary>
        /// Members 0 to 27 each carry a Display key. DisplayAttribute.GetName resolves the key
        /// through the static property of that name on Properties.Text, so the key, not the member
        /// name, must exist there.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "NormalWeighingApplication")]
        NormalWeighing = 0,

        [Display(ResourceType = typeof(Properties.Text), Name = "PieceCountingApplication")]
        PieceCounting = 1,

        [Display(ResourceType = typeof(Properties.Text), Name = "PercentWeighingApplication")]
        PercentWeighing = 2,

        [Display(ResourceType = typeof(Properties.Text), Name = "FormulaWeighingApplication")]
        FormulaWeighing = 3,

        [Display(ResourceType = typeof(Properties.Text), Name = "DynamicWeighingAutomaticApplication")]
        DynamicWeighingAutomatic = 4,

        [Display(ResourceType = typeof(Properties.Text), Name = "DynamicWeighingManualApplication")]
        DynamicWeighingManual = 5,

        /// <summary>
        /// The resource key for TextileApplication is TextileApplicationApplication exactly as
        /// written. It must match the property name in Properties.Text character for character.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "TextileApplicationApplication")]
        TextileApplication = 6,

        [Display(ResourceType = typeof(Properties.Text), Name = "DensityApplication")]
        Density = 7,

        [Display(ResourceType = typeof(Properties.Text), Name = "MinimumWeightApplication")]
        MinimumWeight = 8,

        [Display(ResourceType = typeof(Properties.Text), Name = "DifferentialWeighingApplication")]
        DifferentialWeighing = 9,

        [Display(ResourceType = typeof(Properties.Text), Name = "SingleChannelPipetteTestApplication")]
        SingleChannelPipetteTest = 10,

        [Display(ResourceType = typeof(Properties.Text), Name = "PlusMinusWeighingApplication")]
        PlusMinusWeighing = 11,

        [Display(ResourceType = typeof(Properties.Text), Name = "FreeFactorFMultipliedByWApplication")]
        FreeFactorFMultipliedByW = 12,

        [Display(ResourceType = typeof(Properties.Text), Name = "FreeFactorFDividedByWApplication")]
        FreeFactorFDividedByW = 13,

        [Display(ResourceType = typeof(Properties.Text), Name = "OpenZeroApplication")]
        OpenZero = 14,

        [Display(ResourceType = typeof(Properties.Text), Name = "EnhancedDisplayResolutionApplication")]
        EnhancedDisplayResolution = 15,

        [Display(ResourceType = typeof(Properties.Text), Name = "WeightRecallApplication")]
        WeightRecall = 16,

        [Display(ResourceType = typeof(Properties.Text), Name = "RoutineTestApplication")]
        RoutineTest = 17,

        [Display(ResourceType = typeof(Properties.Text), Name = "StatisticWeighingApplication")]
        StatisticWeighing = 18,

        [Display(ResourceType = typeof(Properties.Text), Name = "TotalingApplication")]
        Totaling = 19,

        /// <summary>
        /// LabXClient is 20 and LabX is 21. These are separate values with separate keys, not
        /// aliases.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "LabXClientApplication")]
        LabXClient = 20,

        [Display(ResourceType = typeof(Properties.Text), Name = "LabXApplication")]
        LabX = 21,

        [Display(ResourceType = typeof(Properties.Text), Name = "MultiChannelPipetteTestWithRackApplication")]
        MultiChannelPipetteTestWithRack = 22,

        [Display(ResourceType = typeof(Properties.Text), Name = "SingleChannelPipetteTestWithRackApplication")]
        SingleChannelPipetteTestWithRack = 23,

        [Display(ResourceType = typeof(Properties.Text), Name = "ManualRackControlApplication")]
        ManualRackControl = 24,

        [Display(ResourceType = typeof(Properties.Text), Name = "TitrationApplication")]
        Titration = 25,

        [Display(ResourceType = typeof(Properties.Text), Name = "BackWeighingApplication")]
        BackWeighing = 26,

        /// <summary>
        /// Sqc, at 27, is the highest value with its own Display key. The aliases after it,
        /// Standard (0) and Totalization (19), reuse the keys of NormalWeighing and Totaling.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "SqcApplication")]
        Sqc = 27,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        [Display(ResourceType = typeof(Properties.Text), Name = "NormalWeighingApplication")] Standard = NormalWeighing, [Display(ResourceType = typeof(Properties.Text), Name = "TotalingApplication")] Totalization = Totaling,
        /// <summary>
        /// Pipette is set to 28 explicitly because the member before it, Totalization, is 19, and
        /// an implicit value would be 20, the same as LabXClient. From here the values count on
        /// implicitly, and none of these members has a Display attribute.
        /// </summary>
        Pipette = 28, InvertedWeighing, DensityLiquids, DenistySolids, DensityKit, FormulationSample, FormulationStandard, Anticheck,
        /// <summary>
        /// ChequeDivider is 36, UserProgramA to UserProgramD are 39 to 42, and DensityMeasurements
        /// is 43.
        /// </summary>
        ChequeDivider, ParticleSize, Concentration, UserProgramA, UserProgramB, UserProgramC, UserProgramD, DensityMeasurements,
        /// <summary>
        /// NptIsopycnometry is 44 and NptApplicationPackB1 is 49. Inserting a name anywhere in this
        /// implicit run shifts every later numeric value by one.
        /// </summary>
        NptIsopycnometry, NptSlidingWeights, NptPhysicalPuritySolids, NptPhysicalPurityLiquids, NptApplicationPackA1, NptApplicationPackB1,
        /// <summary>
        /// NptGlass, at 52, is the last and highest Application value.
        /// </summary>
        NptApplicationPackC1, NptGeneral, NptGlass
    }

    /// <summary>
    /// Adjustment selection.
    /// </summary>
    public enum AdjustmentType
    {
        /// <summary>
        /// Values 0 to 50 are explicit and each has its own Display key. Factory, user and
        /// linearization variants are separate values; there is no Flags attribute, so they are not
        /// meant to be combined.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "PrescalerInternalAdjType")]
        PrescalerInternal = 0,

        [Display(ResourceType = typeof(Properties.Text), Name = "PrescalerExternalAdjType")]
        PrescalerExternal = 1,

        [Display(ResourceType = typeof(Properties.Text), Name = "PrescalerOffsetExternalAdjType")]
        PrescalerOffsetExternal = 2,

        [Display(ResourceType = typeof(Properties.Text), Name = "ThreePointInternalAdjType")]
        ThreePointInternal = 3,

        [Display(ResourceType = typeof(Properties.Text), Name = "ThreePointExternalAdjType")]
        ThreePointExternal = 4,

        [Display(ResourceType = typeof(Properties.Text), Name = "TwoXThreePointInternalAdjType")]
        TwoXThreePointInternal = 5,

        [Display(ResourceType = typeof(Properties.Text), Name = "FivePointExternalAdjType")]
        FivePointExternal = 6,

        [Display(ResourceType = typeof(Properties.Text), Name = "ThreePointUpExternalAdjType")]
        ThreePointUpExternal = 7,

        [Display(ResourceType = typeof(Properties.Text), Name = "FivePointUpExternalAdjType")]
        FivePointUpExternal = 8,

        [Display(ResourceType = typeof(Properties.Text), Name = "ThreePointDownExternalAdjType")]
        ThreePointDownExternal = 9,

        /// <summary>
        /// StandardCalibration uses the key StandardAdjustmentTitle. It is the only key in this
        /// block that does not end in AdjType.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "StandardAdjustmentTitle")]
        StandardCalibration = 10,

        [Display(ResourceType = typeof(Properties.Text), Name = "StandardHybridCalibrationAdjType")]
        StandardHybridCalibration = 11,

        [Display(ResourceType = typeof(Properties.Text), Name = "StandardCalibrationWithSpanAdjustmentAdjType")]
        StandardCalibrationWithSpanAdjustment = 12,

        [Display(ResourceType = typeof(Properties.Text), Name = "CalibrationInternalAdjType")]
        CalibrationInternal = 13,

        [Display(ResourceType = typeof(Properties.Text), Name = "CalibrationExternalAdjType")]
        CalibrationExternal = 14,

        [Display(ResourceType = typeof(Properties.Text), Name = "CalibrationUpExternalAdjType")]
        CalibrationUpExternal = 15,

        [Display(ResourceType = typeof(Properties.Text), Name = "CalibrationDownExternalAdjType")]
        CalibrationDownExternal = 16,

        [Display(ResourceType = typeof(Properties.Text), Name = "SpanAdjustmentExternalAdjType")]
        SpanAdjustmentExternal = 17,

        [Display(ResourceType = typeof(Properties.Text), Name = "ZeroAdjustmentExternalAdjType")]
        ZeroAdjustmentExternal = 18,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserThreePoint1InternalAdjType")]
        UserThreePoint1Internal = 19,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserThreePoint2InternalAdjType")]
        UserThreePoint2Internal = 20,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserThreePointUpExternalAdjType")]
        UserThreePointUpExternal = 21,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserTwoXThreePointInternalAdjType")]
        UserTwoXThreePointInternal = 22,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserFivePointUpExternalAdjType")]
        UserFivePointUpExternal = 23,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserThreePointDownExternalAdjType")]
        UserThreePointDownExternal = 24,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserThreePointHalfLoadExternalAdjType")]
        UserThreePointHalfLoadExternal = 25,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserStandardCalibrationAdjType")]
        UserStandardCalibration = 26,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserStandardHybridCalibrationAdjType")]
        UserStandardHybridCalibration = 27,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserStandardCalibrationWithSpanAdjustmentAdjType")]
        UserStandardCalibrationWithSpanAdjustment = 28,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserCalibrationInternalAdjType")]
        UserCalibrationInternal = 29,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserCalibrationExternalAdjType")]
        UserCalibrationExternal = 30,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserCalibrationUpExternalAdjType")]
        UserCalibrationUpExternal = 31,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserCalibrationDownExternalAdjType")]
        UserCalibrationDownExternal = 32,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserSpanAdjustmentExternalAdjType")]
        UserSpanAdjustmentExternal = 33,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserZeroAdjustmentExternalAdjType")]
        UserZeroAdjustmentExternal = 34,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserVerificationExternalAdjType")]
        UserVerificationExternal = 35,

        [Display(ResourceType = typeof(Properties.Text), Name = "UserVerificationInternalAdjType")]
        UserVerificationInternal = 36,

        [Display(ResourceType = typeof(Properties.Text), Name = "ExternalFactoryCalibrationAdjType")]
        ExternalFactoryCalibration = 37,

        [Display(ResourceType = typeof(Properties.Text), Name = "InternalFactoryCalibrationAdjType")]
        InternalFactoryCalibration = 38,

        [Display(ResourceType = typeof(Properties.Text), Name = "FactoryStandardCalibrationAdjType")]
        FactoryStandardCalibration = 39,

        /// <summary>
        /// From 40 to 50 the keys are shortened forms such as Ext3Pt and Int2x3Pt, while the member
        /// names are spelled out. A resource search by member name will not find them.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Ext3PtCoarseUserLinearizationAdjType")]
        ExternalThreePointCoarseUserLinearizationWithUserCalibration = 40,

        [Display(ResourceType = typeof(Properties.Text), Name = "Ext3PtCoarseFactoryLinearizationAdjType")]
        ExternalThreePointCoarseFactoryLinearization = 41,

        [Display(ResourceType = typeof(Properties.Text), Name = "Ext3PtFineFactoryLinearizationAdjType")]
        ExternalThreePointFineFactoryLinearization = 42,

        [Display(ResourceType = typeof(Properties.Text), Name = "Ext5PtFineFactoryLinearizationAdjType")]
        ExternalFivePointFineFactoryLinearization = 43,

        [Display(ResourceType = typeof(Properties.Text), Name = "Ext2x3PtFineFactoryLinearizationAdjType")]
        ExternalTwoXThreePointFineFactoryLinearization = 44,

        [Display(ResourceType = typeof(Properties.Text), Name = "Int3PtCoarseUserLinearizationAdjType")]
        InternalThreePointCoarseUserLinearizationWithUserCalibration = 45,

        [Display(ResourceType = typeof(Properties.Text), Name = "Int3PtFineUserLinearizationAdjType")]
        InternalThreePointFineUserLinearizationWithUserCalibration = 46,

        [Display(ResourceType = typeof(Properties.Text), Name = "Int2x3PtFineUserLinearizationAdjType")]
        InternalTwoXThreePointFineUserLinearizationWithUserCalibration = 47,

        [Display(ResourceType = typeof(Properties.Text), Name = "Int3PtCoarseFactoryLinearizationAdjType")]
        InternalThreePointCoarseFactoryLinearization = 48,

        [Display(ResourceType = typeof(Properties.Text), Name = "Int3PtFineFactoryLinearizationAdjType")]
        InternalThreePointFineFactoryLinearization = 49,

        /// <summary>
        /// InternalTwoXThreePointFineFactoryLinearization, at 50, is the last member with a Display
        /// key. Internal follows at an explicit 51, and every name after it is implicit and has no
        /// Display text.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Text), Name = "Int2x3PtFineFactoryLinearizationAdjType")]
        InternalTwoXThreePointFineFactoryLinearization = 50,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        Internal = 51, ExternalWithoutWeights, ExternalWithWeights, Linearisation, CheckPoint2, CheckPoint3, CheckPoint4, CheckPoint5,
        /// <summary>
        /// Counting on from Internal at 51, CheckPoint6 is 59, SellingLimitFullLoad is 61 and
        /// RepeatabilityTest is 66.
        /// </summary>
        CheckPoint6, CheckPoint7, SellingLimitFullLoad, Nonlinearity, PeakHoldValue, HighLowLimits, SquareRoot, RepeatabilityTest,
        VerifyWarmup, VerifyStabilityDetection, SensitivityOffsetAdjustment, StabilityDetection, RapidWeighingEnviromental,
        StrictWeighingEnviromental, TemperatureCharacteristic, AdjustmentWeightCheck, ZeroingRange, MonotonousTemperatureChange,
        /// <summary>
        /// AutoZeroOn and AutoZeroOff are 77 and 78. SwitchingToTraceableService and
        /// SwitchingToUntraceableService are 81 and 82.
        /// </summary>
        AutoZeroOn, AutoZeroOff, InterventionLimit, SettingAccuracy, SwitchingToTraceableService, SwitchingToUntraceableService,
        UserSettingChanged, ResetToFactoryDefaultSettings, InclinationStateChange,
        /// <summary>
        /// CalShort1 is 86 and SIServiceExtern is 93. The Tigris names then take 94 through
        /// ZeroAdjustment at 112. InternalTestweight is set to ZeroAdjustment + 1, which is 113,
        /// the same value implicit counting would give, and the moisture names end with Inclination
        /// at 131.
        /// </summary>
        CalShort1, CalShort2, CalShort3, CalCalibration, SILinearization, SIUser, SIService, SIServiceExtern,
        // The names the Tigris balances (part 032) use.
        DaDcAdjustment, DaDcAdjustmentInc, DetermineProportioningFactor, GreenCouponAdjustment, GreenCouponAdjustmentLevel, LinearityAdjustment, LinearityAdjustmentLevelWc, LinearityCheckAdjustment, LinearityCheckLevelAdjustment, LinearityLevelAdjustment, ReproducibilityAdjustment, ReproducibilityLevelAdjustment, ReproducibilityLevelAdjustment2, ReproducibilityLevelAdjustment3, ReproducibilityLevelAdjustment4, SensitivityAdjusmentLevelWc, SensitivityAdjusmentWc, SensitivityAdjustment, ZeroAdjustment,
        // The names the moisture analyzers (part 027) use.
        InternalTestweight = ZeroAdjustment + 1, A1Linearization, PrecisionCheck, InternalAutoAdjust, TemperatureAdjustment, PrecisionAdjustment, LinearAdjustment, AdvanceTemperatureAdjustment, AdvancedPrecisionTest, ExternalLinearization, AzdBalancing, GaitWidth, Temperature, InitalAdjustment, AutomaticTemperatureLinearity, ExternalTestweightAdjustment, AdjustmentCheck, GaitWidthAdjustment, Inclination
    }

    /// <summary>
    /// Built-in weights state.
    /// </summary>
    public enum BuiltInWeightsState
    {
        /// <summary>
        /// Values 0 to 5 are explicit. The unlocking states follow, AWUnlocked at an explicit 6 and
        /// then BWUnlocked 7, CWUnlocked 8, DWUnlocked 9, Unlocking 10 and AllLocked 11.
        /// </summary>
        NoWeightsApplied = 0,
        AllWeightsApplied = 1,
        FirstWeightApplied = 2,
        SecondWeightApplied = 3,
        Intermediate = 4,
        /// <summary>
        /// Error is 5, so the explicit 6 on AWUnlocked continues the sequence without a gap.
        /// </summary>
        Error = 5,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        AWUnlocked = 6, BWUnlocked, CWUnlocked, DWUnlocked, Unlocking, AllLocked
    }

    /// <summary>
    /// Draft shield doors state.
    /// </summary>
    public enum DraftShieldDoorsState
    {
        /// <summary>
        /// Closed is 0, which is also the value of a DraftShieldDoorsState field that was never
        /// assigned.
        /// </summary>
        Closed = 0,
        Open = 1,
        Intermediate = 2,
        Error = 3
    }

    /// <summary>
    /// Draft shield door arrangement.
    /// </summary>
    public enum DraftShieldDoorArrangement
    {
        LeftRightSingleDrive = 0,
        LeftRight = 1,
        LeftRightTopSingleDrive = 2,
        LeftRightTop = 3,
        Rotational = 4,
        /// <summary>
        /// Values 0 to 11 are consecutive: Articulated 5, ThreeDoor 6 and on to OneDoorOpenHook 11.
        /// The laboratory and moisture names jump to the single-bit values 16, 32, 64 and 128,
        /// clear of that range. There is no Flags attribute, so a combination such as 48 has no
        /// name and ToString prints the number.
        /// </summary>
        Articulated = 5,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        ThreeDoor = 6, SingleDoor, MiddleDoor,
        // The names the Tigris balances (part 032) use.
        XY, Front, OneDoorOpenHook,
        // The names the laboratory balances (part 007) use.
        SingleSliding = 0x10, SidePairedSliding = 0x20, NotApplicable = 0x40,
        // The names the moisture analyzers (part 027) use.
        LeftDoorManuallyOperatedRightDoorManuallyOperated = 0x80
    }

    /// <summary>
    /// Balance mode manager state.
    /// </summary>
    public enum BalanceModeManagerState
    {
        /// <summary>
        /// SwitchingMode is 0, and nearly every progress or success alias below equals it. Success,
        /// Completed, Ready, Busy and SwitchingMode are therefore one value, and a test such as
        /// state == Success is also true for SwitchingMode.
        /// </summary>
        SwitchingMode = 0,
        /// <summary>
        /// AwaitingApprovedModeSwitch is 1. Waiting, UnlockNeeded, ConfirmOnBalance, Retrying,
        /// ModeSetupRequired and the other waiting aliases all equal it.
        /// </summary>
        AwaitingApprovedModeSwitch = 1,
        // Other names the code uses for these values.
        Finished = SwitchingMode,
        SwitchingToServiceMode = SwitchingMode,
        Preparing = SwitchingMode,
        BalanceModeApproved = SwitchingMode,
        Switched = SwitchingMode,
        Completed = SwitchingMode,
        /// <summary>
        /// Done, Ok, EnsureSuccessful and Entered are defined through Success, so they too are 0.
        /// </summary>
        Success = SwitchingMode,
        Approved = SwitchingMode,
        Operational = SwitchingMode,
        Succeeded = SwitchingMode,
        Busy = SwitchingMode,
        ModeSwitchSucceeded = SwitchingMode,
        Working = SwitchingMode,
        Switching = SwitchingMode,
        SendingModeSwitchCommand = SwitchingMode,
        Ready = SwitchingMode,
        AwaitingChange = AwaitingApprovedModeSwitch,
        Waiting = AwaitingApprovedModeSwitch,
        WaitingForUserConfirmationOfWeighingPanRemoval = AwaitingApprovedModeSwitch,
        WaitingForSwitchingToServiceMode = AwaitingApprovedModeSwitch,
        /// <summary>
        /// Error takes its value implicitly from the line above, WaitingForSwitchingToServiceMode,
        /// which is 1, so Error is 2. Moving or inserting a member just before it changes that
        /// number, and Failed, defined as Error, changes with it. CalibratingToPhysicalMode through
        /// Weighing then run 3 to 7.
        /// </summary>
        Error,
        // The names the Tigris balances (part 032) use.
        CalibratingToPhysicalMode, InitializingPhysicalMode, Timeout, WaitingForTheBalance, Weighing, EnsureSuccessful = Success, Ok = Success, ReadyToUse = Ready, Transitioning = SwitchingMode, Change = SwitchingMode,
        // The names the laboratory balances (part 007) use.
        Failed = Error, Done = Success, ModeSetupRequired = WaitingForSwitchingToServiceMode,
        // The names the OEM balances (part 028) use.
        ChangeModeRequested = SwitchingMode, None = SwitchingMode, BalanceInServiceMode = SwitchingMode, UnlockNeeded = AwaitingApprovedModeSwitch,
        // The names the moisture analyzers (part 027) use.
        Retrying = AwaitingApprovedModeSwitch, RequestInProgress = SwitchingMode, Entered = Success, EnsureModeStarted = SwitchingMode,
        // The names the MarcoPolo balances (part 026) use.
        ConfirmOnBalance = AwaitingApprovedModeSwitch, EnsuringMode = SwitchingMode, WaitingForDoorOpen = AwaitingApprovedModeSwitch,
        // The names the DropLet balances (part 017) use.
        ServiceMode = SwitchingMode
    }

    /// <summary>
    /// Represents different built-in weight selections.
    /// </summary>
    public enum BuiltInWeight
    {
        /// <summary>
        /// None to Second are 0 to 3. The letter aliases map AW to None (0), BW to All (1), CW to
        /// First (2) and DW to Second (3), so BuiltInWeight.AW compares equal to None, not to All.
        /// </summary>
        None = 0, All = 1, First = 2, Second = 3,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        AW = None, BW = All, CW = First, DW = Second
    }

    /// <summary>
    /// Balance auto door modeselection.
    /// </summary>
    public enum AutoDoor
    {
        /// <summary>
        /// Off is 0, so an AutoDoor field that was never assigned reads as Off.
        /// </summary>
        Off = 0,
        On = 1,
    }

    /// <summary>
    /// Alibi memory support state.
    /// </summary>
    public enum AlibiMemorySupport
    {
        /// <summary>
        /// Supported is 0, so a default AlibiMemorySupport value reads as supported.
        /// NodeNotSupported equals NotSupportedByHardware (1), and Unsupported equals
        /// NotSupportedBySoftware (2).
        /// </summary>
        Supported = 0,
        NotSupportedByHardware = 1,
        NotSupportedBySoftware = 2,
        // The names the laboratory balances (part 007) use.
        NodeNotSupported = NotSupportedByHardware, Unsupported = NotSupportedBySoftware
    }

    /// <summary>
    /// Provides access to factory and user adjustments.
    /// </summary>
    public interface IAdjustmentInfo
    {
        /// <summary>
        /// Every member is a get-only property. An implementer exposes the state of each adjustment
        /// kind, but callers cannot set it through this interface.
        /// </summary>
        AdjustmentState Prescaler { get; }
        AdjustmentState ProductionLinearization { get; }
        AdjustmentState StandardCalibration { get; }
        AdjustmentState ProductionCalibration { get; }
        AdjustmentState UserLinearization { get; }
        AdjustmentState UserCalibration { get; }
        AdjustmentState LoadDriftCompensation { get; }
        AdjustmentState PowerUpDriftCompensation { get; }
    }

    /// <summary>
    /// Represents alibi memory info.
    /// </summary>
    public interface IAlibiMemory
    {
        /// <summary>
        /// The result is one AlibiMemorySupport value. Supported is 0, and any other value names
        /// whether hardware or software lacks the support.
        /// </summary>
        Task<AlibiMemorySupport> CheckSupportAsync(CancellationToken cancellationToken);
        /// <summary>
        /// FormatAsync returns a plain Task with no result. A caller learns only whether it
        /// finished, faulted or was cancelled through the token.
        /// </summary>
        Task FormatAsync(CancellationToken cancellationToken);
    }
}
