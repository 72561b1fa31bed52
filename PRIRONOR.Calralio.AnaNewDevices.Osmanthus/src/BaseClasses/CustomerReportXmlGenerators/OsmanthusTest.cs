/*
 * Identifies each test and adjustment; activities report it as TestType, and certificate report
 * results use it as their inner key. Every member except ExecutorTest takes its display name from
 * OsmanthusText via the Display attribute. Values are implicit and count from zero in declaration
 * order, so inserting or reordering members shifts the number of every later member.
 */
using System.ComponentModel.DataAnnotations; // Display
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties; // OsmanthusText

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators
{
    public enum OsmanthusTest
    {
        /// <summary>
        /// PhotometricAccuracy1A and 2A have their own titles, while PhotometricAccuracy uses the
        /// same resource key as ReferenceMaterialType.PhotometricAccuracy.
        /// </summary>
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricAccuracy1ATitle))]
        PhotometricAccuracy1A,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricAccuracy2ATitle))]
        PhotometricAccuracy2A,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricAccuracy))]
        PhotometricAccuracy,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.WavelengthAccuracy))]
        WavelengthAccuracy,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.StrayLight))]
        Straylight,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricNoise1ATitle))]
        PhotometricNoise1A,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricNoise2ATitle))]
        PhotometricNoise2A,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricNoiseNoRefFileTitle))]
        PhotometricNoiseNoRefFile,
        /// <summary>
        /// Shares its display text with PhotometricNoiseNoRefFile, so the two differ only by enum
        /// value, not by shown name.
        /// </summary>
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricNoiseNoRefFileTitle))]
        PhotometricNoiseNoRefFileAdditionalAsLeft,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricNoise))]
        PhotometricNoise,
        /// <summary>
        /// Has the same display name as PhotometricNoise, as the flatness and drift
        /// AdditionalAsLeft members below also do with their partners.
        /// </summary>
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.PhotometricNoise))]
        PhotometricNoiseAdditionalAsLeft,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.BaselineFlatness))]
        BaselineFlatness,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.BaselineFlatness))]
        BaselineFlatnessAdditionalAsLeft,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.DriftTitle))]
        PhotometricDrift,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.DriftTitle))]
        PhotometricDriftAdditionalAsLeft,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.LidSensorTitle))]
        LidSensor,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.BarcodeReaderTitle))]
        BarcodeReader,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.SampleHolderTitle))]
        SampleHolder,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.SystemCheckTitle))]
        SystemCheck,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.UsbATitle))]
        UsbA,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.UsbBTitle))]
        UsbB,
        /// <summary>
        /// Baseline and dark current adjustments each come as a pair, a normal member and an
        /// as-left member, and each pair is bound to one title.
        /// </summary>
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.BaselineAdjustmentTitle))]
        BaselineAdjustment,
        /// <summary>
        /// Reported by the baseline as-left activity, so its result is stored apart from
        /// BaselineAdjustment despite the shared title.
        /// </summary>
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.BaselineAdjustmentTitle))]
        BaselineAsLeftAdjustment,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.DarkCurrentTitle))]
        DarkCurrentAdjustment,
        /// <summary>
        /// Shares DarkCurrentTitle with DarkCurrentAdjustment; only the enum value tells the
        /// as-left run apart.
        /// </summary>
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.DarkCurrentTitle))]
        DarkCurrentAsLeftAdjustment,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.VisualChecksTitle))]
        VisualChecks,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.CleaningTitle))]
        Cleaning,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.FunctionalTestsTitle))]
        FunctionalChecks,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.ResetLampUsageTitle))]
        ResetLampUsage,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.Diagnosis))]
        Diagnosis,
        [Display(ResourceType = typeof(OsmanthusText), Name = nameof(OsmanthusText.HistoryExportTitle))]
        HistoryExport,

        /// <summary>
        /// The only member without a Display attribute, so it has no OsmanthusText display name.
        /// </summary>
        ExecutorTest, // used for executor tests
    }
}
