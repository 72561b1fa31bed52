/*
 * Builds the chapters of a maintenance report workflow: each is a named Chapter holding workflow
 * items created from activity types. Most chapters have two forms. The fresh build starts every
 * item unexecuted. The rebuild takes a dictionary of finished results keyed by OsmanthusTest
 * values and hands each stored result to the matching item, so the item starts with that outcome.
 * Rebuilds treat a missing key in one of three ways: the instrument-status chapters still add the
 * item unexecuted, the reset-lamp item is made as NotExecuted, and the history export, visual
 * checks, cleaning and functional test chapters leave the item out. Functional test items go
 * through their own pair of creators, which also record a section, while every other item comes
 * from the inherited GetWorkflowItem. The adjustment chapters are left abstract for subclasses to
 * supply.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data;
using ServiceDateBaseActivity = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Data.ServiceDateBaseActivity;
using CertificateTestChapterFactory = PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport.CertificateTestChapterFactory;
using CheckList_Cleaning = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CheckList.Cleaning.CleaningActivity;
using CheckList_VisualChecks = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CheckList.VisualChecks.VisualChecksActivity;
using HistoryExport = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data.HistoryExport.HistoryExportActivity;
using FunctionalChecks = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CheckList.FunctionalChecks.FunctionalChecksActivity;
using Tests_BarcodeReader = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BarcodeReader.BarcodeReaderTestActivity;
using Tests_BaselineFlatness = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BaselineFlatness.BaselineFlatnessTestActivity;
using Tests_BaselineFlatnessAdditionalAsLeft = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BaselineFlatnessAdditionalAsLeft.BaselineFlatnessAdditionalAsLeftTestActivity;
using Tests_LidSensor = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.LidSensor.LidSensorTestActivity;
using Tests_PhotometricNoiseNoRefFile = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseNoRefFile.PhotometricNoiseNoRefFileTestActivity;
using Tests_PhotometricNoiseNoRefFileAdditionalAsLeft = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.PhotometricNoiseNoRefFileAdditionalAsLeft.PhotometricNoiseNoRefFileAdditionalAsLeftTestActivity;
using Tests_SampleHolder = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SampleHolder.SampleHolderTestActivity;
using Tests_SystemCheck = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SystemCheck.SystemCheckTestActivity;
using Tests_UsbA = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_A.UsbATestActivity;
using Tests_UsbB = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.USB_B.UsbBTestActivity;
using FunctionalTestActivityWorkflowItem = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.FunctionalTestActivityWorkflowItem;
using FunctionalTestCertificateActivityWorkflowItem = PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.FunctionalTestCertificateActivityWorkflowItem;

using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.ContinueOrSuspend;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.ContinueOrSuspendAsFound;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport
{
    /// <summary>
    /// Builds the report chapters. The parameterless overloads build fresh chapters, and the
    /// overloads taking finishedResults rebuild chapters from stored results keyed by OsmanthusTest
    /// values.
    /// </summary>
    public abstract class OsmanthusMaintenanceBaseTestChapterFactory : CertificateTestChapterFactory, IOsmanthusMaintenanceTestChapterFactory
    {
        /// <summary>
        /// Holds the same factory instance that is handed to the base constructor, so the
        /// functional-test creators and GetActivityDisplayName can reach it. Being readonly, it is
        /// set once in the constructor and never replaced.
        /// </summary>
        private readonly IActivityFactory _activityFactory;

        /// <summary>
        /// Subclasses supply the adjustment-and-repair chapter, and this class adds no adjustment
        /// content of its own.
        /// </summary>
        public abstract Chapter CreateAdjustmentAndRepairChapter();

        /// <summary>
        /// Receives the test set chosen for adjustment. How that list shapes the chapter is up to
        /// the subclass.
        /// </summary>
        public abstract Chapter CreateAdjustmentChapter(IReadOnlyList<IWorkflowItem> testSet);

        /// <summary>
        /// Rebuild counterpart of the parameterless adjustment-and-repair chapter, fed with the
        /// same finished-results dictionary as the other rebuild overloads.
        /// </summary>
        public abstract Chapter CreateAdjustmentAndRepairChapter(Dictionary<object, ExecutorResult> finishedResults);

        public OsmanthusMaintenanceBaseTestChapterFactory(IActivityFactory activityFactory)
            : base(activityFactory)
        {
            // This assignment runs only after the base constructor has returned, as C# constructor
            // order requires, so base construction code cannot see the field set yet.
            _activityFactory = activityFactory;
        }

        /// <summary>
        /// The testChapterType argument is not read. Every call returns the same as-found chapter,
        /// with the photometric noise test added before the baseline flatness test.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            Chapter testChapter = new Chapter();
            testChapter.Name = OsmanthusText.InstrumentStatusAsFound;
            // Both as-found measurement tests are mandatory, so the workflow cannot finish until
            // each has a final result.
            testChapter.AddItem(GetWorkflowItem(typeof(Tests_PhotometricNoiseNoRefFile), testChapter, true));
            testChapter.AddItem(GetWorkflowItem(typeof(Tests_BaselineFlatness), testChapter, true));

            return testChapter;
        }

        /// <summary>
        /// Rebuild overload for the as-found chapter. A test with a stored result gets it as its
        /// initial result, and one without is still added unexecuted, so this chapter always holds
        /// both tests.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // IsFilteredList is turned off here and in the as-left rebuild only. No other chapter
            // sets it.
            Chapter testChapter = new Chapter() { IsFilteredList = false };
            testChapter.Name = OsmanthusText.InstrumentStatusAsFound;

            // ContainsKey is checked before the indexer, so a missing key never throws
            // KeyNotFoundException. A null dictionary, however, throws at this first call.
            if (finishedResults.ContainsKey(OsmanthusTest.PhotometricNoiseNoRefFile))
            {
                // The stored result becomes the item's starting result, in the same way
                // ExecutorResult.Passed presets the preparation item further down.
                testChapter.AddItem(GetWorkflowItem(typeof(Tests_PhotometricNoiseNoRefFile), testChapter, true, finishedResults[OsmanthusTest.PhotometricNoiseNoRefFile]));
            }
            else
            {
                // A missing key falls back to exactly the fresh-build call, so this item is
                // indistinguishable from one in a newly created chapter.
                testChapter.AddItem(GetWorkflowItem(typeof(Tests_PhotometricNoiseNoRefFile), testChapter, true));
            }

            // Checked independently of the first test. Example: a dictionary holding only the
            // BaselineFlatness key gives an unexecuted noise item followed by a restored flatness
            // item.
            if (finishedResults.ContainsKey(OsmanthusTest.BaselineFlatness))
            {
                testChapter.AddItem(GetWorkflowItem(typeof(Tests_BaselineFlatness), testChapter, true, finishedResults[OsmanthusTest.BaselineFlatness]));
            }
            else
            {
                testChapter.AddItem(GetWorkflowItem(typeof(Tests_BaselineFlatness), testChapter, true));
            }

            return testChapter;
        }

        /// <summary>
        /// Uses the same two activity types as the as-found chapter and differs only in its name,
        /// so results keyed by the same OsmanthusTest values feed both rebuilds.
        /// </summary>
        public Chapter CreateTestChapterAsLeft()
        {
            Chapter testChapter = new Chapter();
            testChapter.Name = OsmanthusText.InstrumentStatusAsLeft;
            // Same order and the same mandatory flags as the as-found chapter, so the two chapters
            // line up item for item.
            testChapter.AddItem(GetWorkflowItem(typeof(Tests_PhotometricNoiseNoRefFile), testChapter, true));
            testChapter.AddItem(GetWorkflowItem(typeof(Tests_BaselineFlatness), testChapter, true));

            return testChapter;
        }

        /// <summary>
        /// The testSet argument is not read. The chapter always holds the two additional as-left
        /// activities.
        /// </summary>
        public Chapter CreateAfterAdjustmentTestChapterAsLeft(IReadOnlyList<IWorkflowItem> testSet)
        {
            Chapter testChapter = new Chapter();
            testChapter.Name = OsmanthusText.InstrumentStatusAdditionalAsLeft;
            // These activity types differ from the plain as-left tests, and this class has no
            // rebuild overload for them, so this chapter is only ever created unexecuted.
            testChapter.AddItem(GetWorkflowItem(typeof(Tests_PhotometricNoiseNoRefFileAdditionalAsLeft), testChapter, true));
            testChapter.AddItem(GetWorkflowItem(typeof(Tests_BaselineFlatnessAdditionalAsLeft), testChapter, true));

            return testChapter;
        }

        /// <summary>
        /// Looks up the same keys as the as-found rebuild, so one stored result fills both the
        /// as-found and the as-left chapter.
        /// </summary>
        public Chapter CreateTestChapterAsLeft(Dictionary<object, ExecutorResult> finishedResults)
        {
            Chapter testChapter = new Chapter() { IsFilteredList = false };
            testChapter.Name = OsmanthusText.InstrumentStatusAsLeft;


            // Example: a dictionary holding PhotometricNoiseNoRefFile with Passed yields a Passed
            // noise item here and in the as-found rebuild, because there is no separate as-left
            // key.
            if (finishedResults.ContainsKey(OsmanthusTest.PhotometricNoiseNoRefFile))
            {
                testChapter.AddItem(GetWorkflowItem(typeof(Tests_PhotometricNoiseNoRefFile), testChapter, true, finishedResults[OsmanthusTest.PhotometricNoiseNoRefFile]));
            }
            else
            {
                // A missing key still adds a mandatory unexecuted item, so this chapter holds two
                // items whatever the dictionary contains.
                testChapter.AddItem(GetWorkflowItem(typeof(Tests_PhotometricNoiseNoRefFile), testChapter, true));
            }

            if (finishedResults.ContainsKey(OsmanthusTest.BaselineFlatness))
            {
                testChapter.AddItem(GetWorkflowItem(typeof(Tests_BaselineFlatness), testChapter, true, finishedResults[OsmanthusTest.BaselineFlatness]));
            }
            else
            {
                testChapter.AddItem(GetWorkflowItem(typeof(Tests_BaselineFlatness), testChapter, true));
            }

            return testChapter;
        }

        /// <summary>
        /// With isFinished true, the item starts as Passed, so a resumed workflow does not ask for
        /// preparation again.
        /// </summary>
        public Chapter CreatePreparationChapter(Type preparationActivityType, bool isFinished = false)
        {
            // The chapter must exist before the item, because GetWorkflowItem takes the owning
            // chapter. The chapter's name can only be set once the item exists.
            Chapter preparationChapter = new Chapter();

            IWorkflowItem item;
            if (isFinished)
            {
                // Passed is the only preset result this method can produce. Callers cannot restore
                // a failed preparation through it.
                item = GetWorkflowItem(preparationActivityType, preparationChapter, isMandatory: true, finishedResult: ExecutorResult.Passed);
            }
            else
            {
                // Leaving isFinished at its default takes this branch, so the item gets whatever
                // starting state GetWorkflowItem gives without a result.
                item = GetWorkflowItem(preparationActivityType, preparationChapter, isMandatory: true);
            }
            // The chapter takes its name from the created item, so it follows whatever display
            // name the activity type gives.
            preparationChapter.Name = item.Name;
            preparationChapter.AddItem(item);

            return preparationChapter;
        }

        /// <summary>
        /// Same pattern as the preparation chapter, except that the name is a fixed text.
        /// </summary>
        public Chapter CreateContinueOrSuspendChapter(bool isFinished = false)
        {
            Chapter continueOrSuspendChapter = new Chapter();
            // Set before the item is built, unlike the preparation chapter, because the title does
            // not depend on the activity type.
            continueOrSuspendChapter.Name = OsmanthusText.ContinueOrSuspendTitle;

            IWorkflowItem item;
            if (isFinished)
            {
                // Only two start states are possible: Passed when isFinished is true, or otherwise
                // the state GetWorkflowItem gives without a result.
                item = GetWorkflowItem(typeof(ContinueOrSuspendActivity), continueOrSuspendChapter, isMandatory: true, finishedResult: ExecutorResult.Passed);
            }
            else
            {
                item = GetWorkflowItem(typeof(ContinueOrSuspendActivity), continueOrSuspendChapter, isMandatory: true);
            }
            // The chapter always ends up with exactly one mandatory item, whichever branch ran.
            continueOrSuspendChapter.AddItem(item);

            return continueOrSuspendChapter;
        }

        /// <summary>
        /// Differs from CreateContinueOrSuspendChapter only in the activity type. Both chapters use
        /// the same title.
        /// </summary>
        public Chapter CreateContinueOrSuspendAsFoundChapter(bool isFinished = false)
        {
            Chapter continueOrSuspendChapter = new Chapter();
            continueOrSuspendChapter.Name = OsmanthusText.ContinueOrSuspendTitle;

            IWorkflowItem item;
            if (isFinished)
            {
                // isFinished is handled exactly as in CreateContinueOrSuspendChapter, so callers
                // can switch between the two methods without changing arguments.
                item = GetWorkflowItem(typeof(ContinueOrSuspendAsFoundActivity), continueOrSuspendChapter, isMandatory: true, finishedResult: ExecutorResult.Passed);
            }
            else
            {
                item = GetWorkflowItem(typeof(ContinueOrSuspendAsFoundActivity), continueOrSuspendChapter, isMandatory: true);
            }
            continueOrSuspendChapter.AddItem(item);

            return continueOrSuspendChapter;
        }

        public Chapter CreateHistoryExportChapter()
        {
            Chapter historyExportChapter = new Chapter();
            historyExportChapter.Name = OsmanthusText.HistoryExportTitle;

            // Mandatory in the fresh build. The rebuild below also marks it mandatory, but adds it
            // only when a result was stored.
            historyExportChapter.AddItem(GetWorkflowItem(typeof(HistoryExport), historyExportChapter, true));

            return historyExportChapter;
        }

        /// <summary>
        /// Unlike the as-found and as-left rebuilds, a missing result leaves this chapter empty
        /// instead of adding an unexecuted item.
        /// </summary>
        public Chapter CreateHistoryExportChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            Chapter historyExportChapter = new Chapter();
            historyExportChapter.Name = OsmanthusText.HistoryExportTitle;

            // Example: an empty dictionary returns a chapter with its title set and no items, and
            // callers receive it like a filled one.
            if (finishedResults.ContainsKey(OsmanthusTest.HistoryExport))
            {
                historyExportChapter.AddItem(GetWorkflowItem(typeof(HistoryExport), historyExportChapter, true, finishedResults[OsmanthusTest.HistoryExport]));
            }
            return historyExportChapter;
        }

        public Chapter CreateVisualChecksChapter()
        {
            Chapter visualChecksChapter = new Chapter();
            visualChecksChapter.Name = OsmanthusText.VisualChecksTitle;

            // The single mandatory item here pairs with the OsmanthusTest.VisualChecks key that
            // the rebuild looks up.
            visualChecksChapter.AddItem(GetWorkflowItem(typeof(CheckList_VisualChecks), visualChecksChapter, true));

            return visualChecksChapter;
        }

        /// <summary>
        /// A missing stored result yields an empty chapter.
        /// </summary>
        public Chapter CreateVisualChecksChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            Chapter visualChecksChapter = new Chapter();
            visualChecksChapter.Name = OsmanthusText.VisualChecksTitle;

            // Example: a dictionary holding only Cleaning gives a titled visual checks chapter
            // with no items.
            if (finishedResults.ContainsKey(OsmanthusTest.VisualChecks))
            {
                visualChecksChapter.AddItem(GetWorkflowItem(typeof(CheckList_VisualChecks), visualChecksChapter, true, finishedResults[OsmanthusTest.VisualChecks]));
            }
            return visualChecksChapter;
        }

        public Chapter CreateCleaningChapter()
        {
            Chapter cleaningChapter = new Chapter();
            cleaningChapter.Name = OsmanthusText.CleaningTitle;

            // The single mandatory item pairs with the OsmanthusTest.Cleaning key that the rebuild
            // looks up.
            cleaningChapter.AddItem(GetWorkflowItem(typeof(CheckList_Cleaning), cleaningChapter, true));

            return cleaningChapter;
        }

        /// <summary>
        /// A missing stored result yields an empty chapter.
        /// </summary>
        public Chapter CreateCleaningChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            Chapter cleaningChapter = new Chapter();
            cleaningChapter.Name = OsmanthusText.CleaningTitle;

            // Example: a dictionary holding only VisualChecks gives a titled cleaning chapter with
            // no items.
            if (finishedResults.ContainsKey(OsmanthusTest.Cleaning))
            {
                cleaningChapter.AddItem(GetWorkflowItem(typeof(CheckList_Cleaning), cleaningChapter, true, finishedResults[OsmanthusTest.Cleaning]));
            }
            return cleaningChapter;
        }

        /// <summary>
        /// Not mandatory and placed in the NoHeader section. The caller chooses which chapter
        /// receives the item.
        /// </summary>
        public IWorkflowItem CreateResetLampUsageWorkflowItem(Chapter chapter)
        {
            // The item is created with a reference to the chapter but is not added to it, so the
            // caller must call AddItem itself.
            return GetFunctionalTestsWorkflowItem(typeof(ResetLampUsageActivity), chapter, false, FunctionalTestSection.NoHeader);
        }

        /// <summary>
        /// Without a stored result the item is still created, explicitly as NotExecuted, through
        /// the certificate item path.
        /// </summary>
        public IWorkflowItem CreateResetLampUsageWorkflowItem(Chapter chapter, Dictionary<object, ExecutorResult> finishedResults)
        {
            if (finishedResults.ContainsKey(OsmanthusTest.ResetLampUsage))
            {
                return GetFunctionalTestsWorkflowItem(typeof(ResetLampUsageActivity), chapter, false, FunctionalTestSection.NoHeader, finishedResults[OsmanthusTest.ResetLampUsage]);
            }
            // Taking the result overload in this branch too means both branches return a
            // FunctionalTestCertificateActivityWorkflowItem, unlike the fresh overload's
            // FunctionalTestActivityWorkflowItem.
            return GetFunctionalTestsWorkflowItem(typeof(ResetLampUsageActivity), chapter, false, FunctionalTestSection.NoHeader, ExecutorResult.NotExecuted);
        }

        /// <summary>
        /// USB A is the only optional test here. Every other item must reach a final result before
        /// the chapter passes.
        /// </summary>
        public Chapter CreateFunctionalTestsChapter()
        {
            // Declared as FunctionalTestsChapter but returned as Chapter, so callers that need the
            // functional-test behaviour must cast it back.
            FunctionalTestsChapter functionalTestChapter = new FunctionalTestsChapter();
            functionalTestChapter.Name = OsmanthusText.FunctionalTestsTitle;

            // The functional checks item is filed under NoHeader, while the six tests that follow
            // all go under the FunctionalTests section.
            functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(FunctionalChecks), functionalTestChapter, true, FunctionalTestSection.NoHeader));
            functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_UsbA), functionalTestChapter, false, FunctionalTestSection.FunctionalTests));
            functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_UsbB), functionalTestChapter, true, FunctionalTestSection.FunctionalTests));
            functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_BarcodeReader), functionalTestChapter, true, FunctionalTestSection.FunctionalTests));
            functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_LidSensor), functionalTestChapter, true, FunctionalTestSection.FunctionalTests));
            functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_SampleHolder), functionalTestChapter, true, FunctionalTestSection.FunctionalTests));
            functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_SystemCheck), functionalTestChapter, true, FunctionalTestSection.FunctionalTests));


            return functionalTestChapter;
        }


        /// <summary>
        /// Only tests with stored results are added. Mandatory flags here match the fresh
        /// chapter: USB A is optional and the barcode reader is mandatory.
        /// </summary>
        public Chapter CreateFunctionalTestsChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            FunctionalTestsChapter functionalTestChapter = new FunctionalTestsChapter();
            functionalTestChapter.Name = OsmanthusText.FunctionalTestsTitle;

            // Each key is tested on its own. Example: a dictionary holding only FunctionalChecks
            // and UsbB gives two items, and the other five tests are left out rather than added
            // unexecuted.
            if (finishedResults.ContainsKey(OsmanthusTest.FunctionalChecks))
            {
                functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(FunctionalChecks), functionalTestChapter, true, FunctionalTestSection.NoHeader, finishedResults[OsmanthusTest.FunctionalChecks]));
            }
            if (finishedResults.ContainsKey(OsmanthusTest.UsbA))
            {
                // Keeps USB A non-mandatory in the rebuild, matching the fresh build.
                functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_UsbA), functionalTestChapter, false, FunctionalTestSection.FunctionalTests, finishedResults[OsmanthusTest.UsbA]));
            }
            if (finishedResults.ContainsKey(OsmanthusTest.UsbB))
            {
                functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_UsbB), functionalTestChapter, true, FunctionalTestSection.FunctionalTests, finishedResults[OsmanthusTest.UsbB]));
            }
            if (finishedResults.ContainsKey(OsmanthusTest.BarcodeReader))
            {
                functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_BarcodeReader), functionalTestChapter, true, FunctionalTestSection.FunctionalTests, finishedResults[OsmanthusTest.BarcodeReader]));
            }
            if (finishedResults.ContainsKey(OsmanthusTest.LidSensor))
            {
                functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_LidSensor), functionalTestChapter, true, FunctionalTestSection.FunctionalTests, finishedResults[OsmanthusTest.LidSensor]));
            }
            if (finishedResults.ContainsKey(OsmanthusTest.SampleHolder))
            {
                functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_SampleHolder), functionalTestChapter, true, FunctionalTestSection.FunctionalTests, finishedResults[OsmanthusTest.SampleHolder]));
            }
            if (finishedResults.ContainsKey(OsmanthusTest.SystemCheck))
            {
                functionalTestChapter.AddItem(GetFunctionalTestsWorkflowItem(typeof(Tests_SystemCheck), functionalTestChapter, true, FunctionalTestSection.FunctionalTests, finishedResults[OsmanthusTest.SystemCheck]));
            }
            return functionalTestChapter;
        }

        public Chapter CreateServiceDateChapter()
        {
            Chapter serviceDateChapter = new Chapter();
            // Always holds exactly one mandatory item, ServiceDateBaseActivity, imported under
            // that alias from the Osmanthus data namespace.
            serviceDateChapter.Name = OsmanthusText.ManageServiceDate;

            // No rebuild overload exists for this chapter, so it is always created unexecuted.
            IWorkflowItem item = GetWorkflowItem(typeof(ServiceDateBaseActivity), serviceDateChapter, isMandatory: true);
            serviceDateChapter.AddItem(item);

            return serviceDateChapter;
        }

        protected string GetActivityDisplayName(Type activityType)
        {
            // Only forwards to the stored factory. Subclasses use it to get an activity's display
            // name without reaching the field.
            return _activityFactory.GetActivityDisplayName(activityType);
        }


        /// <summary>
        /// Fresh items use FunctionalTestActivityWorkflowItem. Items carrying a stored result use
        /// the certificate variant below. FunctionalTestsChapter casts both types to
        /// FunctionalTestBaseActivityWorkflowItem.
        /// </summary>
        public IWorkflowItem GetFunctionalTestsWorkflowItem(Type type, Chapter chapter, bool isMandatory, FunctionalTestSection id)
        {
            // IsMandatory is set by the object initializer after the constructor returns, so
            // during construction the item still has the property's default value.
            return new FunctionalTestActivityWorkflowItem(_activityFactory, type, chapter, id) { IsMandatory = isMandatory };
        }

        public IWorkflowItem GetFunctionalTestsWorkflowItem(Type type, Chapter chapter, bool isMandatory, FunctionalTestSection id, ExecutorResult finishedResult)
        {
            // Used by every functional-test rebuild call and by both branches of the reset-lamp
            // rebuild. As above, IsMandatory is assigned after construction.
            return new FunctionalTestCertificateActivityWorkflowItem(_activityFactory, type, chapter, id, finishedResult) { IsMandatory = isMandatory };
        }
    }
}
