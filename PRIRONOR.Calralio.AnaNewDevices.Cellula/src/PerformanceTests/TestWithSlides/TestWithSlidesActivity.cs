/*
 * Runs slide-based concentration tests through an injected method executor as a checklist
 * activity, then writes their outcome to a record and to report sections. StartConcentrationJob
 * resets the chosen checklist item to N/A. DoCellulaJob then clears the live collections and asks
 * the executor to run. The result arrives later through MethodExecutorOnPropertyChanged, which
 * copies the executor's slide data and results into the live collections and into per-run record
 * lists, and marks the matching checklist option. That handler is attached only in
 * OnActivatedAsync, so jobs started before activation are never picked up; CreateRecord and
 * AddMoreActivityResultData read the two record lists index by index.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.StdChecklistReportActivity;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides
{
    /// <summary>
    /// The activity only does work when the core reports IsRepeatable; otherwise activation
    /// completes it at once.
    /// </summary>
    public class TestWithSlidesActivity : ChecklistReportActivity
    {
        /// <summary>
        /// Read only in OnActivatedAsync to decide whether the activity is skipped.
        /// </summary>
        private readonly ICore _core;
        private IRecordService _recordService;
        /// <summary>
        /// The property-changed handler is attached to this executor in OnActivatedAsync and
        /// detached in OnCancelAsync.
        /// </summary>
        public IMethodExecutor MethodExecutor;
        private bool testIsRunning;
        /// <summary>
        /// Set when the executor reports WrongTestSlideUsed; while it is true the checklist is left
        /// untouched. DoCellulaJob clears it at the start of every job.
        /// </summary>
        public bool WrongSlidePackageDetected;
        /// <summary>
        /// Built in OnReset; Checklist returns this array itself, so SetResult changes the same
        /// option objects that GetResult and the report read.
        /// </summary>
        private ChecklistItem[] _items;
        public override string Name
        {
            get { return CellulaText.TestWithPvkTestSlides; }
        }

        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        /// <summary>
        /// A new option array is built on every get, so IsChecked changes made on the returned
        /// options are not kept.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get { return CreateOptions(); }
        }

        /// <summary>
        /// Raises a change notification on every set so bound views can react to the busy state.
        /// </summary>
        public bool TestIsRunning
        {
            get { return testIsRunning; }
            set
            {
                testIsRunning = value;
                RaisePropertyChanged(nameof(TestIsRunning));
            }
        }

        /// <summary>
        /// The N/A option is checked by default, so an untouched item reads as ExecutorResult.None
        /// through GetResult.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption {Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Success},
                new ChecklistItemOption {Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Failed},
                new ChecklistItemOption
                {
                    Name = "Balance:NA",
                    RelatedResult = ExecutorResult.None,
                    IsChecked = true
                }
            };
        }
        /// <summary>
        /// Identifier of the checklist item for the job in progress; set in DoCellulaJob and used
        /// by the handler to choose which item to mark.
        /// </summary>
        private string actTestString = "";
        /// <summary>
        /// These live collections are replaced by new instances when a run ends, which is why the
        /// handler raises change notifications for them by name.
        /// </summary>
        public ObservableCollection<ISlideTestData> SlideTestDataCollection = new ObservableCollection<ISlideTestData>();
        public ObservableCollection<ISlideTestResults> SlideTestResultsCollection = new ObservableCollection<ISlideTestResults>();
        /// <summary>
        /// One entry per finished or wrong-slide run, appended in the handler; entry i of the data
        /// list belongs with entry i of the results list. Nothing in this class clears them, so
        /// runs pile up across resets.
        /// </summary>
        private List<ObservableCollection<ISlideTestData>> SlideTestDataCollectionRecord = new List<ObservableCollection<ISlideTestData>>();
        private List<ObservableCollection<ISlideTestResults>> SlideTestResultsCollectionRecord = new List<ObservableCollection<ISlideTestResults>>();

        /// <summary>
        /// The base is started in the Executed checklist state with the same record service that
        /// CreateRecord writes to.
        /// </summary>
        public TestWithSlidesActivity(IRecordService recordService, IMethodExecutor methodExecutor, ICore core)
            : base(ChecklistActivityState.Executed, recordService)
        {
            _recordService = recordService;
            MethodExecutor = methodExecutor;
            _core = core;
        }

        /// <summary>
        /// Reacts only to MethodExecutorState changes; all other property names are ignored.
        /// </summary>
        private void MethodExecutorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MethodExecutorState")
            {
                // A cancelled run clears the busy flag but leaves the collections and the
                // checklist as they were.
                if (MethodExecutor.MethodExecutorState == MethodExecutorState.MethodCancelledState) TestIsRunning = false;
                if (MethodExecutor.MethodExecutorState == MethodExecutorState.MethodFinishedState || MethodExecutor.MethodExecutorState == MethodExecutorState.WrongTestSlideUsed)
                {
                    // new ObservableCollection copies the element references, so later changes to
                    // the executor's collections do not alter what is shown or recorded.
                    SlideTestDataCollection = new ObservableCollection<ISlideTestData>(MethodExecutor.SlideTestDataCollection);
                    SlideTestResultsCollection = new ObservableCollection<ISlideTestResults>(MethodExecutor.SlideTestResultsCollection);
                    SlideTestDataCollectionRecord.Add(new ObservableCollection<ISlideTestData>(MethodExecutor.SlideTestDataCollection));
                    SlideTestResultsCollectionRecord.Add(new ObservableCollection<ISlideTestResults>(MethodExecutor.SlideTestResultsCollection));
                    RaisePropertyChanged(nameof(SlideTestDataCollection));
                    RaisePropertyChanged(nameof(SlideTestResultsCollection));
                    // A wrong slide still has its data recorded, but the flag set here stops the
                    // checklist from being marked for this run.
                    if (MethodExecutor.MethodExecutorState == MethodExecutorState.WrongTestSlideUsed)
                    {
                        WrongSlidePackageDetected = true;
                    }
                    if (!WrongSlidePackageDetected)
                    {
                        // Every result other than Success maps to Failed; an executor result of
                        // None, for example, marks the item as fail.
                        SetResult(MethodExecutor.Result == ExecutorResult.Success ? ExecutorResult.Success : ExecutorResult.Failed, actTestString);
                    }
                    TestIsRunning = false;
                }
            }
        }

        /// <summary>
        /// If the core is not repeatable the activity completes at once and the handler is never
        /// attached.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.IsRepeatable)
            {
                RaiseCompleted();
                return;
            }
            MethodExecutor.PropertyChanged += MethodExecutorOnPropertyChanged;
            await base.OnActivatedAsync(cancellationToken);
        }

        /// <summary>
        /// The handler is detached before Cancel, so a state change raised by Cancel does not reach
        /// it.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            MethodExecutor.PropertyChanged -= MethodExecutorOnPropertyChanged;
            MethodExecutor.Cancel();
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Checks exactly the options whose RelatedResult equals result and unchecks the rest.
        /// Passing None checks N/A, and an identifier with no matching item changes nothing.
        /// </summary>
        private void SetResult(ExecutorResult result, string testIdentifier)
        {

            foreach (var item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (var option in item.Options)
                    {
                        option.IsChecked = option.RelatedResult == result;
                    }
                }
            }
        }


        /// <summary>
        /// Adds one parameter per item that has options: the item identifier paired with the name
        /// key of its first checked option. First throws if no option of an item is checked.
        /// </summary>
        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (var item in Checklist)
            {
                if (item.Options.Any())
                {
                    formattedResult.AppendParameter(new TranslatableParameter
                    {
                        Key = item.Identifier,
                        Value = item.Options.First(option => option.IsChecked).NameKey
                    });
                }
            }

            formattedResult.AppendTitle(new Title { Key = "Cellula:EmptyString" });
        }

        /// <summary>
        /// The busy flag is set before the switch; the await returns when the executor call
        /// finishes, while the checklist result itself is set by the property-changed handler.
        /// </summary>
        public async Task StartConcentrationJob(CellulaTest test)
        {
            try
            {
                
                TestIsRunning = true;

                switch (test)
                {
                    case CellulaTest.Concentration_1_Test:
                        // Resetting the item to N/A first means a cancelled or wrong-slide run
                        // leaves no pass or fail from an earlier run.
                        SetResult(ExecutorResult.None, CellulaText.Concentration_1);
                        await DoCellulaJob(CellulaTest.Concentration_1_Test, CellulaText.Concentration_1);
                        break;
                    case CellulaTest.Concentration_2_Test:
                        SetResult(ExecutorResult.None, CellulaText.Concentration_2);
                        await DoCellulaJob(CellulaTest.Concentration_2_Test, CellulaText.Concentration_2);
                        break;
                    case CellulaTest.Concentration_3_Test:
                        SetResult(ExecutorResult.None, CellulaText.Concentration_3);
                        await DoCellulaJob(CellulaTest.Concentration_3_Test, CellulaText.Concentration_3);
                        break;
                    case CellulaTest.Concentration_4_Test:
                        SetResult(ExecutorResult.None, CellulaText.Concentration_4);
                        await DoCellulaJob(CellulaTest.Concentration_4_Test, CellulaText.Concentration_4);
                        break;
                    case CellulaTest.Concentration_5_Test:
                        SetResult(ExecutorResult.None, CellulaText.Concentration_5);
                        await DoCellulaJob(CellulaTest.Concentration_5_Test, CellulaText.Concentration_5);
                        break;
                    case CellulaTest.Concentration_6_Test:
                        SetResult(ExecutorResult.None, CellulaText.Concentration_6);
                        await DoCellulaJob(CellulaTest.Concentration_6_Test, CellulaText.Concentration_6);
                        break;
                }
            }

            catch (Exception e)
            {
                // Exceptions from the executor call are written to the console and not rethrown,
                // so the caller's await always completes normally; the busy flag is cleared.
                Console.WriteLine(e);
                TestIsRunning = false;
            }
        }

        /// <summary>
        /// Items are labelled Mandatory when the activity runs inside a workflow, and Optional
        /// otherwise.
        /// </summary>
        protected override void OnReset()
        {
            var optional = CellulaText.Optional;
            if (IsPartOfAWorkflow)
            {
                optional = CellulaText.Mandatory;
               
            }
            // Each item gets its own option array from CreateOptions, so checking an option on one
            // item never affects another.
            _items = new[]
            {
                new ChecklistItem("A)", CellulaText.Concentration_1, optional, CreateOptions(), true),
                new ChecklistItem("B)", CellulaText.Concentration_2, optional, CreateOptions(), true),
                new ChecklistItem("C)", CellulaText.Concentration_3, optional, CreateOptions(), true)
            };
            // Called after _items is rebuilt, so the base reset already sees the fresh checklist.
            base.OnReset();
        }

        /// <summary>
        /// Outside a workflow this is always true. Inside one, each of the three items must have
        /// pass or fail checked, because a checked N/A reads as None.
        /// </summary>
        public bool AreAllMandatoryTestsDone()
        {

            if (!IsPartOfAWorkflow)
            {
                return true;
            }

            return GetResult(CellulaText.Concentration_1, Checklist) != ExecutorResult.None
                   && GetResult(CellulaText.Concentration_2, Checklist) != ExecutorResult.None
                   && GetResult(CellulaText.Concentration_3, Checklist) != ExecutorResult.None;

        }

        /// <summary>
        /// Returns the RelatedResult of the first checked option on an item with this identifier,
        /// or None when no such item or checked option is found; for example, a fresh item with N/A
        /// checked gives None.
        /// </summary>
        public ExecutorResult GetResult(string testIdentifier, IEnumerable<IChecklistItem> checklist)
        {
            foreach (var item in checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (var option in item.Options)
                    {
                        if (option.IsChecked)
                            return option.RelatedResult;
                    }
                }
            }

            return ExecutorResult.None;
        }

        /// <summary>
        /// Clears the current live collections, which may be the copies from the previous run,
        /// before the executor runs. The second argument to ExecuteMethod is passed as null, and
        /// the token comes from the base class's CancellationTokenSource.
        /// </summary>
        private async Task DoCellulaJob(CellulaTest actJob, string textIdentifier)
        {
            SlideTestDataCollection.Clear();
            SlideTestResultsCollection.Clear();
            actTestString = textIdentifier;
            TestIsRunning = true;
            WrongSlidePackageDetected = false;
            await MethodExecutor.ExecuteMethod(actJob, null, CancellationTokenSource.Token);
        }

        /// <summary>
        /// Instrument information comes only from the first result of the latest run, and only when
        /// that run produced results. The results table, remarks and raw data for every recorded
        /// run follow.
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            var formattedResult = new FormattedResult();

            if (SlideTestResultsCollection.Any())
            {
                formattedResult.AppendTitle(new Title { Key = "Cellula:InstrumentInformationFromXml" });

                formattedResult.AppendTableRow(new TableRow
                {
                    Values = new[]
                        {
                            CellulaText.PlatformVersion, SlideTestResultsCollection[0].DevicePlatformVersion
                        }
                });
                formattedResult.AppendTableRow(new TableRow
                {
                    Values = new[]
                        {
                            CellulaText.AppAlgoVersion, SlideTestResultsCollection[0].AppAlgoVersion
                        }
                });
                formattedResult.AppendTableRow(new TableRow
                {
                    Values = new[]
                        {
                            CellulaText.AppVersion, SlideTestResultsCollection[0].AppVersion
                        }
                });
                formattedResult.AppendTableRow(new TableRow
                {
                    Values = new[]
                        {
                             CellulaText.AppVersion, SlideTestResultsCollection[0].AppVersion
                        }
                });
                formattedResult.AppendTableRow(new TableRow
                {
                    Values = new[]
                        {
                            CellulaText.HardwareVersion, SlideTestResultsCollection[0].DeviceHardwareVersion
                        }
                });
            }

            formattedResult.AppendTitle(new Title { Key = "Base:Results" });


            AppendChecklistTable(formattedResult);
            AppendRemarks(formattedResult);

            // The raw-data title is written only when at least one run was recorded.
            if (SlideTestDataCollectionRecord.Any()) formattedResult.AppendTitle(new Title { Key = "Cellula:RawData" });

            var slideTestDataCollectionNumber = 0;
            // Each run gives one data header and row, followed by a results header and one row per
            // result.
            foreach (var slideTestDataCollection in SlideTestDataCollectionRecord)
            {
                formattedResult.AppendTableHeader(new TableHeader { Keys = getSlideTestDataHeaderKeys() });
                formattedResult.AppendTableRow(new TableRow { Values = getSlideTestDataRowValues(slideTestDataCollection) });

                // The results for a run are taken by the same index as its data entry.
                var slideTestResultsCollection = SlideTestResultsCollectionRecord[slideTestDataCollectionNumber];
                formattedResult.AppendTableHeader(new TableHeader { Keys = getSlideTestResultHeaderKeys() });
                foreach (var slideTestResults in slideTestResultsCollection)
                {
                    formattedResult.AppendTableRow(new TableRow { Values = getSlideTestResultRowValues(slideTestResults) });
                }
                ++slideTestDataCollectionNumber;
            }

            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord();
        }

        /// <summary>
        /// Adds two named-table sections per recorded run, one for data and one for results, then
        /// stores how many were made; three recorded runs, for example, give 6.
        /// </summary>
        protected override void AddMoreActivityResultData(ref BinSection BinEntry)
        {
            var i = 0;
            var numberOfTablesCreated = 0;
            foreach (var slideTestDataCollection in SlideTestDataCollectionRecord) {
                var slideKeys = getSlideTestDataHeaderKeys();
                var slideValues = getSlideTestDataRowValues(slideTestDataCollection);

                // The section name and label use the Id of the run's first data entry, which also
                // means that entry must exist.
                var slideDataBinSection = new BinSection(this, "Data_"+slideTestDataCollection[0].Id);
                slideDataBinSection.AddKeyValue("BinSectionConverter", "NamedTable", CustomerReportFunctions.Interfaces.EValueType.String);
                slideDataBinSection.AddKeyValue("TableLabel", slideTestDataCollection[0].Id, CustomerReportFunctions.Interfaces.EValueType.String);
                slideDataBinSection.AddKeyValue("TableKey", "", CustomerReportFunctions.Interfaces.EValueType.String);
                slideDataBinSection.AddKeyValue("TableColumnLabel_1", " ", CustomerReportFunctions.Interfaces.EValueType.String);
                slideDataBinSection.AddKeyValue("TableColumnLabel_2", " ", CustomerReportFunctions.Interfaces.EValueType.String);
                // The data table is laid out vertically, so the row count is the number of data
                // header keys (seven), and each key becomes a Name/Value row.
                slideDataBinSection.AddKeyValue("NoOfRows", slideKeys.Length.ToString(), CustomerReportFunctions.Interfaces.EValueType.Numeric);
                slideDataBinSection.AddKeyValue("TableColumnMappingKey_1", "Name", CustomerReportFunctions.Interfaces.EValueType.String);
                slideDataBinSection.AddKeyValue("TableColumnMappingKey_2", "Value", CustomerReportFunctions.Interfaces.EValueType.String);

                //for all rows and columns --> for each row within currently used table
                var j = 0;
                foreach (var key in slideKeys)
                    {
                    // Row suffixes are 1-based, so the first row uses keys ending in _1.
                    var nameValueString = "_" + (j + 1);
                    slideDataBinSection.AddKeyValue("RowLabel" + nameValueString, "", CustomerReportFunctions.Interfaces.EValueType.String);
                    slideDataBinSection.AddKeyValue("RowKey" + nameValueString, "", CustomerReportFunctions.Interfaces.EValueType.String);
                    slideDataBinSection.AddKeyValue("Name" + nameValueString, key, CustomerReportFunctions.Interfaces.EValueType.Text);
                    slideDataBinSection.AddKeyValue("Value" + nameValueString, slideValues[j], CustomerReportFunctions.Interfaces.EValueType.String);
                    j++;
                }

                BinEntry.addChild(ref slideDataBinSection);
                numberOfTablesCreated++;

                var slideTestResultsCollection = SlideTestResultsCollectionRecord[i];
                var slideResultKeys = getSlideTestResultHeaderKeys();
                // Positions 0 to 5 of the header keys line up with the same positions in
                // getSlideTestResultRowValues, so the two arrays must keep the same order.
                var keyRepetitions = slideResultKeys[0];
                var keyConcentration = slideResultKeys[1];
                var keyDifference = slideResultKeys[2];
                var keyTolerance = slideResultKeys[3];
                var keyTimestamp = slideResultKeys[4];
                var keyResult = slideResultKeys[5];

                var slideResultsBinSection = new BinSection(this, "Result_"+slideTestDataCollection[0].Id);
                slideResultsBinSection.AddKeyValue("BinSectionConverter", "NamedTable", CustomerReportFunctions.Interfaces.EValueType.String);
                slideResultsBinSection.AddKeyValue("TableLabel", slideTestDataCollection[0].Id, CustomerReportFunctions.Interfaces.EValueType.String);
                slideResultsBinSection.AddKeyValue("TableKey", "", CustomerReportFunctions.Interfaces.EValueType.String);
                slideResultsBinSection.AddKeyValue("TableColumnLabel_1", keyConcentration, CustomerReportFunctions.Interfaces.EValueType.Text);
                slideResultsBinSection.AddKeyValue("TableColumnLabel_2", keyDifference, CustomerReportFunctions.Interfaces.EValueType.Text);
                slideResultsBinSection.AddKeyValue("TableColumnLabel_3", keyTolerance, CustomerReportFunctions.Interfaces.EValueType.Text);
                slideResultsBinSection.AddKeyValue("TableColumnLabel_4", keyResult, CustomerReportFunctions.Interfaces.EValueType.Text);

                // One table row per result in this run.
                slideResultsBinSection.AddKeyValue("NoOfRows", slideTestResultsCollection.Count.ToString(), CustomerReportFunctions.Interfaces.EValueType.Numeric);
                slideResultsBinSection.AddKeyValue("TableColumnMappingKey_1", keyConcentration, CustomerReportFunctions.Interfaces.EValueType.String);
                slideResultsBinSection.AddKeyValue("TableColumnMappingKey_2", keyDifference, CustomerReportFunctions.Interfaces.EValueType.String);
                slideResultsBinSection.AddKeyValue("TableColumnMappingKey_3", keyTolerance, CustomerReportFunctions.Interfaces.EValueType.String);
                slideResultsBinSection.AddKeyValue("TableColumnMappingKey_4", keyResult, CustomerReportFunctions.Interfaces.EValueType.String);

                //for all rows and columns --> for each row within currently used table
                j = 0;
                foreach (var slideResult in slideTestResultsCollection)
                {
                    var nameValueString = "_" + (j + 1);
                    var rowValues = getSlideTestResultRowValues(slideResult);

                    // The row label joins a fixed word with the repetition value; a repetition of
                    // 2 gives the label "Repetition 2".
                    slideResultsBinSection.AddKeyValue("RowLabel" + nameValueString, "Repetition " + rowValues[0], CustomerReportFunctions.Interfaces.EValueType.String);
                    slideResultsBinSection.AddKeyValue("RowKey" + nameValueString, "", CustomerReportFunctions.Interfaces.EValueType.String);

                    // Cell keys are the translation key plus the row suffix, for example
                    // Cellula:MeasuredConcentration_1, which match the column mapping keys set
                    // above.
                    slideResultsBinSection.AddKeyValue(keyConcentration + nameValueString, rowValues[1], CustomerReportFunctions.Interfaces.EValueType.String);
                    slideResultsBinSection.AddKeyValue(keyDifference + nameValueString, rowValues[2], CustomerReportFunctions.Interfaces.EValueType.String);
                    slideResultsBinSection.AddKeyValue(keyTolerance + nameValueString, rowValues[3], CustomerReportFunctions.Interfaces.EValueType.String);
                    slideResultsBinSection.AddKeyValue(keyResult + nameValueString, rowValues[5], CustomerReportFunctions.Interfaces.EValueType.String);
                    slideResultsBinSection.AddKeyValue(keyTimestamp + nameValueString, rowValues[4], CustomerReportFunctions.Interfaces.EValueType.String);
                    slideResultsBinSection.AddKeyValue(keyRepetitions + nameValueString, rowValues[0], CustomerReportFunctions.Interfaces.EValueType.String);
                    j++;
                }

                BinEntry.addChild(ref slideResultsBinSection);
                numberOfTablesCreated++;


                i++;
            }

            // Written on the parent entry after the loop, so the count covers the tables of every
            // run.
            BinEntry.AddKeyValue("AdditionalActivityData", numberOfTablesCreated.ToString(), CustomerReportFunctions.Interfaces.EValueType.Numeric);
        }

        /// <summary>
        /// The order is positional: AddMoreActivityResultData reads these keys by index.
        /// </summary>
        protected static string[] getSlideTestResultHeaderKeys()
        {
            return new[]
            {
                "Cellula:Repetitions",
                "Cellula:MeasuredConcentration",
                "Cellula:DifferenceConcentration",
                "Cellula:Tolerance",
                "Cellula:TimeStampTestComplete",
                "Cellula:Result"
            };
        }

        /// <summary>
        /// Same order as the header keys; Total is the value shown under the measured-concentration
        /// header.
        /// </summary>
        protected static string[] getSlideTestResultRowValues(ISlideTestResults slideTestResults)
        {
            return new[]
            {
                slideTestResults.Repetition,
                slideTestResults.Total,
                slideTestResults.DifferenceConcentration,
                slideTestResults.Tolereance,
                slideTestResults.TimeStamp,
                slideTestResults.OverallStateString
            };
        }

        /// <summary>
        /// Seven keys, in the same order as the seven values from getSlideTestDataRowValues.
        /// </summary>
        protected static string[] getSlideTestDataHeaderKeys()
        {
            return new[]
            {
                "Cellula:TestSlideType",
                "Cellula:SerialNumber",
                "Cellula:LotNumber",
                "Cellula:ExpiryDate",
                "Cellula:NominalConcentration",
                "Cellula:ReferenceConcentration",
                "Cellula:PvkDefaultTolerance"
            };
        }

        /// <summary>
        /// Only the entry at arrayIndex is used. Every call in this class passes the default of 0,
        /// so any further entries in a run's data are left out.
        /// </summary>
        protected static string[] getSlideTestDataRowValues(ObservableCollection<ISlideTestData> slideTestData, int arrayIndex = 0)
        {
            return new[]
            {
                slideTestData[arrayIndex].Id,
                slideTestData[arrayIndex].SerialNumber,
                slideTestData[arrayIndex].LotNumber,
                slideTestData[arrayIndex].ExpiryDate,
                slideTestData[arrayIndex].NominalReferenceConcentration,
                slideTestData[arrayIndex].ReferenceConcentration,
                slideTestData[arrayIndex].RfidTolerance
            };
        }
    }
}
