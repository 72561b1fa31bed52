/*
 * Lists the kinds of test chapter and declares a factory that builds one Chapter for a requested
 * kind. The enum value is the factory method's only input, so any chapter variant a caller needs
 * must have a member here.
 */
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.Workflow
{
    /// <summary>
    /// Selects which kind of test chapter the factory builds.
    /// </summary>
    public enum TestChapterType
    {
        QuickTest,
        AfterAdjustmentTest,
        // The kinds the device parts' factories tell apart.
        AdditionalTest,
        Adjustment,
        AfterAdjustment,
        AsFound,
        AsLeft,
        AsLeftSet,
        Calibration,
        CalibrationChapter,
        Certificate,
        Chapters,
        Default,
        Entry,
        External,
        First,
        FirstTest,
        InitialFullTest,
        Installation,
        Intern,
        Internal,
        Introduction,
        LinearityTest,
        LwpSensitivity,
        Mandatory,
        MandatoryTest,
        Manual,
        Normal,
        Part,
        Pre,
        Regular,
        RegularCustomSensitivity,
        RepeatabilityTest,
        SettingsChapter,
        Standard,
        SubDevice,
        Test,
        VisualInspectionTest
    }

    public interface IWorkflowTestChapterBaseFactory
    {
        /// <summary>
        /// The interface sets no mapping from kind to chapter; each implementation decides which
        /// kinds it builds.
        /// </summary>
        Chapter CreateTestChapter(TestChapterType testChapterType);
    }
}
