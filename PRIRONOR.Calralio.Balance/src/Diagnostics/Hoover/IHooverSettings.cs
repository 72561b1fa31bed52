/*
 * Supplies the option enums and the settings contract for Hoover diagnostics. DialWeights,
 * DoorMode, HooverMode and HooverStartWeight hold the choices; their leading members take Display
 * labels from Properties.Text, and aliases or extra values are appended after them.
 * IHooverSettings notifies property changes and carries the choices together with location,
 * repetition, timing, numeric sampling, identification and free-text fields.
 * IHooverCore.ExecuteAsync receives an IHooverSettings as the settings of a run.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.Diagnostics.Hoover
{
    #region Enums

    /// <summary>
    /// First to Sixth are 0 to 5 and All is 6. Each weightIdN alias and AllWeights repeats the
    /// Display attribute of the member it aliases, so the label stays the same whichever name
    /// ToString or reflection picks for a value.
    /// </summary>
    public enum DialWeights
    {
        /// <summary>
        /// nameof(Properties.Text.First) refers to a member of the resource class, so removing or
        /// renaming that entry breaks the build rather than the label.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.First))]
        First,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Second))]
        Second,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Third))]
        Third,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Fourth))]
        Fourth,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Fifth))]
        Fifth,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Sixth))]
        Sixth,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.All))]
        All,
        // The names the laboratory balances (part 007) use.
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.All))] AllWeights = All, [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.First))] weightId1 = First, [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Second))] weightId2 = Second, [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Third))] weightId3 = Third, [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Fourth))] weightId4 = Fourth, [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Fifth))] weightId5 = Fifth, [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.Sixth))] weightId6 = Sixth
    }

    /// <summary>
    /// The three draft-shield members are 0 to 2. The appended Tariertuer, Teiltuer and Einzeltuer
    /// take 3 to 5 and have no Display attribute, so a Display lookup finds none for them.
    /// </summary>
    public enum DoorMode
    {
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.LeftDraftShield))]
        LeftDraftShield,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.RightDraftShield))]
        RightDraftShield,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.AllDraftShields))]
        AllDraftShields,
        // The names the laboratory balances (part 007) use.
        Tariertuer, Teiltuer, Einzeltuer
    }

    /// <summary>
    /// Values count up from StandardSequence at 0 to DialWeights at 7, then Mode1 at 8 and Off at
    /// 9. Only the first eight members carry a Display attribute.
    /// </summary>
    public enum HooverMode
    {
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.StandardSequence))]
        StandardSequence,
        /// <summary>
        /// The member is named InternalRepeatability, but its label key is
        /// InternalRepeatabilityFullLoad, so the key does not follow the member name.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.InternalRepeatabilityFullLoad))]
        InternalRepeatability,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.InternalRepeatabilityHalfLoad))]
        InternalRepeatabilityHalfLoad,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.ExternalRepeatability))]
        ExternalRepeatability,
        /// <summary>
        /// Continuous takes its label from the ContinuousMode resource, another key that differs
        /// from the member name.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.ContinuousMode))]
        Continuous,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.AbaTest))]
        AbaTest,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.AbaTestBlu))]
        AbaTestBlu,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.DialWeights))]
        DialWeights,
        // Other names the code uses for these values.
        Mode1,
        /// <summary>
        /// Off is 9. The following names continue implicitly, from GlassEnclosure at 10 to
        /// FixedDuration at 24, so inserting a member anywhere above shifts all of them.
        /// </summary>
        Off,
        // The names the laboratory balances (part 007) use.
        GlassEnclosure, GlassEnclosureWeightOnPan, GlassEnclosure30Minutes, AdjustmentSpecificHeight, AdjustmentUpperWeight, ManualMode, EndlessLoopWeightOnPan,
        AutomaticProcess, The20HoovingsAllWeightsTogetherInSingleStepMode, HooveringStageInSteps, ShiftingHooverMotorVoltageStage, ExternalWeights, InternalWeight,
        DraftShieldSteps, FixedDuration,
        // The names the MarcoPolo balances (part 026) use.
        DraftShieldOpenTime = FixedDuration + 1, DurationByRepetitions, DurationByUser, DynamicPanLoad, Moisture, PanLoad, RepetitionsByUser, SpecialLeakTight,
        /// <summary>
        /// The block restarts at FixedDuration + 1 = 25 with DraftShieldOpenTime, which puts
        /// SpotCheck, Stop and ZeroReference at 33, 34 and 35.
        /// </summary>
        SpotCheck, Stop, ZeroReference
    }

    /// <summary>
    /// ZeroLoad is 0 and HalfLoad is 1, both labelled. Monikko_FirstWeight follows as 2 with no
    /// Display attribute.
    /// </summary>
    public enum HooverStartWeight
    {
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.ZeroLoad))]
        ZeroLoad,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = nameof(Properties.Text.HalfLoad))]
        HalfLoad,
        // The names the laboratory balances (part 007) use.
        Monikko_FirstWeight
    }

    #endregion

    /// <summary>
    /// Each choice comes as a read-only IList of an enum plus a settable value of the same enum,
    /// for example HooverModeList with HooverModeValue. This contract does not require the value to
    /// be one of the list's entries.
    /// </summary>
    public interface IHooverSettings : ISharedExtension, INotifyPropertyChanged
    {
        IList<HooverMode> HooverModeList { get; }

        IList<DoorMode> DoorModeList { get; }

        IList<DialWeights> DialWeightsList { get; }
        IList<HooverStartWeight> HooverStartWeightList { get; }

        string Room { get; set; }

        string Remark { get; set; }

        string Floor { get; set; }

        string Building { get; set; }

        string City { get; set; }

        string Country { get; set; }

        string Path { get; set; }

        /// <summary>
        /// Repetitions, DurationInMinutes and StartDelayInMinutes are plain ints, and the interface
        /// states no range for them, so any bounds must come from implementations.
        /// </summary>
        int Repetitions { get; set; }

        int DurationInMinutes { get; set; }
        
        int StartDelayInMinutes { get; set; }

        string BalanceName { get; set; }

        HooverMode HooverModeValue { get; set; }

        DoorMode DoorModeValue { get; set; }

        HooverStartWeight HooverStartWeightValue { get; set; }

        DialWeights DialWeightsValue { get; set; }

        /// <summary>
        /// Frequency, RampLength, RampsToSum and ScaleFactor are ints, whereas SamplesPerSecond
        /// below is a double and can hold fractional rates.
        /// </summary>
        int Frequency { get; set; }

        int RampLength { get; set; }

        int RampsToSum { get; set; }

        int ScaleFactor { get; set; }

        /// <summary>
        /// Samples per second
        /// </summary>
        double SamplesPerSecond { get; set; }

        int Channels { get; set; }

        string SerialNumber { get; set; }

        /// <summary>
        /// Tdnr is a plain string here, while ITypeDataStore.SearchTypeDataSet takes a Tdnr value,
        /// so passing one to the other needs a conversion.
        /// </summary>
        string Tdnr { get; set; }

        /// <summary>
        /// This is read-only, so callers can ask whether the settings changed but cannot clear the
        /// flag through this interface.
        /// </summary>
        bool HasModifications { get; }

        IList<string> CountryList { get; }

        /// <summary>
        /// Attribute only for RandD Hoover-Mode
        /// </summary>
        int WeightOnPanTime { get; set; }
        /// <summary>
        /// Attribute only for RandD Hoover-Mode
        /// </summary>
        int WeightOffPanTime { get; set; }
        /// <summary>
        /// Attribute only for RandD Hoover-Mode
        /// </summary>
        int DraftShieldOpenDuration { get; set; }
        /// <summary>
        /// Attribute only for RandD Hoover-Mode
        /// </summary>
        int InfoSignalVolume { get; set; }
        /// <summary>
        /// Attribute only for RandD Hoover-Mode
        /// </summary>
        int WaitTime { get; set; }

        /// <summary>
        /// comment saved in customer report
        /// </summary>
        string Comment { get; set; }
    }
}
