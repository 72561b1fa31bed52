/*
 * Runs a checklist activity of basic instrument tests: LED and buzzer, USB, power supply and, for
 * some models, barcode. ActBaseTestState is a state machine that the bound UI watches. A Start
 * method clears one test's result and marks it started, Proceed then runs that test, the power
 * test runs directly, and any non-zero device error code is added to ErrorList. Each device
 * command goes through ExecuteMethod, which runs a SynchronousExecutor on a thread-pool thread.
 * OnActivateAsync reads _items, so it relies on OnReset having built them, and CreateRecord writes
 * the checklist, errors and power rows to the record service.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;
using Prism.Commands;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseTestActivity
{
    /// <summary>
    /// Checklist activity whose items are checked either by the user or by SetResult from device
    /// results, then written to a record when the activity finishes.
    /// </summary>
    public class BaseTestActivity : DrabeBexChecklistBaseActivity
    {
        /// <summary>
        /// Written only through ActBaseTestState, so every state change raises PropertyChanged.
        /// </summary>
        private BaseTestState _actBaseTestState;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Holds the entry last built by AddToErrorList; a new object is created for each error, so
        /// ErrorList entries stay distinct.
        /// </summary>
        private IDrabeBexTestError ErrorData;
        /// <summary>
        /// Filled in OnActivateAsync and read in CreateRecord for the software version row, so
        /// CreateRecord needs activation to have run first.
        /// </summary>
        private DrabeBexInstrumentInfo _instrumentInfo;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        /// <summary>
        /// Collections are public and observable so a bound view sees added and cleared rows.
        /// </summary>
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        public readonly ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();
        public ObservableCollection<PowerSupplyTestResult> PowerSupplyTestResults = new ObservableCollection<PowerSupplyTestResult>();
        /// <summary>
        /// Built by OnReset in a fixed order and possibly shortened by OnActivateAsync; Checklist
        /// returns this array as it stands.
        /// </summary>
        private ChecklistItem[] _items;
        private ICore _core;
        private string _deviceMessage;
        /// <summary>
        /// Backing field of IsPxProOrMax; assigning it directly raises no change notification.
        /// </summary>
        public bool isPxProOrMax = false;

        /// <summary>
        ///     Gibt die Bedienelemente zurück, mit denen ein Prüfschritt ausgeführt and bewertet werden kann.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        ///     Ruft den Namen des Prüfschrittes ab.
        /// </summary>
        public override string Name => DrabeBexText.BasicTestsTitle;

        /// <summary>
        ///     Ruft die Prüfschritte ab, die im DrabeBex Tester ausgeführt werden können.
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Returns a new array on every call, so each checklist item, and each read of
        /// ChecklistOptions, gets its own option objects; N/A starts checked, meaning no result
        /// yet.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass },
                new ChecklistItemOption {Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail },
                new ChecklistItemOption {Name = Text.NA, RelatedResult = ExecutorResult.Undefined, IsChecked = true}
            };
        }

        public string DeviceMessage
        {
            get => _deviceMessage;
            set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        public bool IsPxProOrMax
        {
            get => isPxProOrMax;
            set { isPxProOrMax = value; RaisePropertyChanged(nameof(IsPxProOrMax)); }
        }

        public BaseTestState ActBaseTestState
        {
            get => _actBaseTestState;

            private set
            {
                _actBaseTestState = value;
                RaisePropertyChanged(nameof(ActBaseTestState));
            }
        }

        /// <summary>
        /// Runs the test whose Start method was called last; only the three started states run a
        /// test, and any other state, ReadyState included, finishes the activity.
        /// </summary>
        public async Task Proceed()
        {
            if (ActBaseTestState == BaseTestState.UsbTestStartedState)
            {
                await RunUsbTestAsync();
                return;
            }

            if (ActBaseTestState == BaseTestState.LedBuzzerTestStartedState)
            {
                await RunStatusTestAsync();
                return;
            }

            if (ActBaseTestState == BaseTestState.BarcodeTestStartedState)
            {
                await RunBarcodeTestAsync();
                return;
            }

            // The state is set to ReadyToFinish before Finish is awaited.
            State = ChecklistActivityState.ReadyToFinish;
            await Finish();
        }

        /// <summary>
        ///     Returns to the ready state once a result for the LED and buzzer test has been chosen.
        /// </summary>
        protected override void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // While the LED and buzzer test waits for a verdict, a property change on any item,
            // such as the user checking an option, returns the activity to ReadyState.
            if (ActBaseTestState == BaseTestState.LedBuzzerTestSelectResultState)
            {
                ActBaseTestState = BaseTestState.ReadyState;
            }

            base.Item_PropertyChanged(sender, e);
        }

        protected override void OnReset()
        {
            // Identifiers must match the strings passed to SetResult and DeleteResult. BarcodeTest
            // must stay last, because OnActivateAsync removes the last item for models other than
            // PX Pro and PX Max.
            _items = new[]
            {
                new ChecklistItem("A", "StatusTest", "DrabeBex:LedIndicatorAndBuzzerCriterion",
                    CreateOptions(), true),
                new ChecklistItem("B", "UsbTest", "DrabeBex:UsbTestResultReturnedFromInstrument",
                    CreateOptions(), false),
                new ChecklistItem("C", "PowerSupplyTest", "DrabeBex:PowerSupplyTestResultReturnedFromInstrument",
                    CreateOptions(), false),
                new ChecklistItem("D", "BarcodeTest", "DrabeBex:BarcodeInterfaceIWorksProperly",
                    CreateOptions(), false),
            };
            base.OnReset();
        }

        /// <summary>
        /// The base starts in the TitleChooseResult state; the record service is also kept here for
        /// CreateRecord.
        /// </summary>
        public BaseTestActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.TitleChooseResult, recordService)
        {
            _recordService = recordService;
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
        }

        /// <summary>
        ///     Called, wenn die Aktivität abgebrochen wird.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            await base.OnCancelAsync();
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }

        /// <summary>
        ///     Called, wenn die Aktivität hochgefahren wird.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Instrument info is read before the checklist is trimmed and before the base
            // activation runs.
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            // Case-sensitive substring test on the model name: for example, a name containing "PX
            // Max" sets the flag, while "px max" does not.
            IsPxProOrMax = _core.Connection.DeviceIdentification.ModelName.Contains("PX Pro") || _core.Connection.DeviceIdentification.ModelName.Contains("PX Max");
            // Drops the last item, the barcode test, so it is neither shown nor recorded; the
            // length check keeps an empty array from throwing.
            if(!isPxProOrMax && _items.Length != 0)
            {
                List<ChecklistItem> temp = _items.ToList();
                temp.RemoveAt(temp.Count - 1);
                _items = temp.ToArray();
            }
            await base.OnActivateAsync(cancellationToken);
            
        }

        /// <summary>
        ///     Testet LED und Buzzer
        /// </summary>
        private async Task RunStatusTestAsync()
        {
            // No SetResult here: after the device runs the LED and buzzer sequence, the state
            // waits for the user to pick an option, which Item_PropertyChanged turns back into
            // ReadyState.
            ActBaseTestState = BaseTestState.LedBuzzerTestRunningState;
            string parameter = DrabeBexText.LedStatusTest;
            // The cast throws InvalidCastException if the executor returns anything other than an
            // DrabeBexError for this method.
            DrabeBexError error = (DrabeBexError)await ExecuteMethod(BaseClasses.Executor.DrabeBexMethods.LedAndBuzzerTest);
            AddToErrorList(parameter, error);
            ActBaseTestState = BaseTestState.LedBuzzerTestSelectResultState;
        }

        /// <summary>
        ///  Testet Power Supply Measurements
        /// </summary>
        public async Task RunPowerTestAsync()
        {
            // Clears earlier rows, so a repeated run leaves only the latest voltage and current
            // rows.
            PowerSupplyTestResults.Clear();
            ActBaseTestState = BaseTestState.PowerSupplyTestState;
            DrabeBexPowerSupplyResults result = (DrabeBexPowerSupplyResults)await ExecuteMethod(BaseClasses.Executor.DrabeBexMethods.PowerTest);
            // The beep is sent after the measurement and before the tolerances are read.
            await ExecuteMethod(BaseClasses.Executor.DrabeBexMethods.Beep);
            // Tolerances come from the instrument with the activity's token, so cancelling the
            // activity can end this call.
            DrabeBexTolerances tolerances = await _drabeBexCommunication.GetTolerances(CancellationTokenSource.Token);

            // Voltage
            PowerSupplyTestResult powerSupplyTestResult = default(PowerSupplyTestResult);
            powerSupplyTestResult.ParameterDescription = DrabeBexText.PowerSupplyVoltage;
            // Voltage and tolerances are scaled by 0.001 and shown with one decimal in the current
            // culture: a raw 5123 shows as 5.1 before the volt unit.
            powerSupplyTestResult.ValueString = string.Format("{0:0.0}", result.voltage*0.001) + " " + DrabeBexText.VoltUnit;
            powerSupplyTestResult.ToleranceCriterionString = string.Format("{0:0.0}", tolerances.supplyVoltage_min*0.001) + " ... " +
                                                            string.Format("{0:0.0}", tolerances.supplyVoltage_max*0.001) + " " + DrabeBexText.VoltUnit;
            // Takes the instrument's own success flag; the tolerance string is only shown and is
            // not compared with the value here.
            powerSupplyTestResult.PastFailedStatus = result.voltage_success;
            PowerSupplyTestResults.Add(powerSupplyTestResult);

            // Current
            powerSupplyTestResult.ParameterDescription = DrabeBexText.PowerSupplyCurrent;
            // Current is not scaled: 12.34 shows as 12.3 before the milliampere unit.
            powerSupplyTestResult.ValueString = string.Format("{0:0.0}", result.current) + " " + DrabeBexText.MilliAmpereUnit;
            powerSupplyTestResult.ToleranceCriterionString = string.Format("{0:0.0}", tolerances.supplyCurrent_min) + " ... " +
                                                            string.Format("{0:0.0}", tolerances.supplyCurrent_max) + " " + DrabeBexText.MilliAmpereUnit;
            powerSupplyTestResult.PastFailedStatus = result.current_success;
            PowerSupplyTestResults.Add(powerSupplyTestResult);
            
            AddToErrorList(DrabeBexText.PowerSupplyTest, result.error);
            // The checklist verdict depends only on the error code being zero, not on the voltage
            // and current success flags.
            SetResult(result.error.errorCode == 0 ? ExecutorResult.Pass : ExecutorResult.Fail, "PowerSupplyTest");
            ActBaseTestState = BaseTestState.ReadyState;
        }

        /// <summary>
        ///  Testet USB-Verbindung
        /// </summary>
        private async Task RunUsbTestAsync()
        {
            ActBaseTestState = BaseTestState.UsbTestState;
            // The cast throws InvalidCastException if the executor returns another type for this
            // method.
            var result = (DrabeBexUsbResults)await ExecuteMethod(BaseClasses.Executor.DrabeBexMethods.UsbTest);
            AddToErrorList(DrabeBexText.UsbTest, result.error);
            // The verdict is set before the beep, so a failing beep command leaves the result in
            // place.
            SetResult(result.error.errorCode == 0 ? ExecutorResult.Pass : ExecutorResult.Fail, "UsbTest");
            
            await ExecuteMethod(BaseClasses.Executor.DrabeBexMethods.Beep);
            if (result.error.errorCode == 0)
            {
                ActBaseTestState = BaseTestState.ReadyState;
            }
            else
            {
                // Error message and detail are joined with a space for the view to show before the
                // failed state is entered.
                DeviceMessage = result.error.errorMessage + " " + result.error.errorDetail;
                ActBaseTestState = BaseTestState.UsbTestFailedState;
            }
        }

        /// <summary>
        ///  Testet ob das Barcode-Interface funktioniert
        /// </summary>
        private async Task RunBarcodeTestAsync()
        {
            ActBaseTestState = BaseTestState.BarcodeTestState;
            // The cast throws InvalidCastException if the executor returns another type for this
            // method.
            var result = (DrabeBexDataOptionResults)await ExecuteMethod(BaseClasses.Executor.DrabeBexMethods.RunBarcodePxTest);
            AddToErrorList(DrabeBexText.BarcodeTest, result.error);
            SetResult(result.error.errorCode == 0 ? ExecutorResult.Pass : ExecutorResult.Fail, "BarcodeTest");
            if (result.error.errorCode == 0)
            {
                ActBaseTestState = BaseTestState.ReadyState;
            }
            else
            {
                DeviceMessage = result.error.errorMessage + " " + result.error.errorDetail;
                ActBaseTestState = BaseTestState.BarcodeTestFailedState;
            }
        }

        /// <summary>
        ///  DrabeBex Commando setzt Federmechanik in die Mittelstellung
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            // Any exception from the command is caught and discarded, so the state always ends in
            // ReadyState, even when nothing reached the error list.
            ActBaseTestState = BaseTestState.RestMechanicsState;
            try
            {
                string parameter = DrabeBexText.ResetMechanics;
                DrabeBexError error = (DrabeBexError)await ExecuteMethod(BaseClasses.Executor.DrabeBexMethods.ResetMechanics);
                AddToErrorList(parameter, error);
            }
            catch (System.Exception) { }

            ActBaseTestState = BaseTestState.ReadyState;
        }

        /// <summary>
        /// Clears the USB test result and marks the USB test as started
        /// </summary>
        public async Task StartUsbTestAsync()
        {
            // The result goes back to N/A before the test is marked as started; the awaited
            // Task.FromResult is already complete, so the method finishes synchronously.
            DeleteResult("UsbTest");
            ActBaseTestState = BaseTestState.UsbTestStartedState;
            await Task.FromResult(0);
        }

        
        /// <summary>
        ///  Clears the LED and buzzer test result and marks the test as started
        /// </summary>
        public async Task StartStatusTestAsync()
        {
            DeleteResult("StatusTest");
            ActBaseTestState = BaseTestState.LedBuzzerTestStartedState;
            await Task.FromResult(0);
        }

        /// <summary>
        ///  Clears the barcode test result and marks the barcode test as started
        /// </summary>
        public async Task StartBarcodeTestAsync()
        {
            DeleteResult("BarcodeTest");
            ActBaseTestState = BaseTestState.BarcodeTestStartedState;
            await Task.FromResult(0);
        }


        /// <summary>
        /// Helps methods to execute DrabeBex methods
        /// </summary>
        private async Task<object> ExecuteMethod(BaseClasses.Executor.DrabeBexMethods drabeBexMethod)
        {
            // Runs the device command on a thread-pool thread, with a new DrabeBexCommunication
            // for each call. If the activity token is already cancelled, the task is cancelled
            // before the command starts.
            return await Task.Run(async () =>
            {
                // A new communication object is built over the shared core for each call, while
                // the executor shares the activity's CancellationTokenSource.
                var syncExecutor = new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod,
                                                           CancellationTokenSource);
                return await syncExecutor.Execute(0u);
            }, CancellationTokenSource.Token);
        }


        /// <summary>
        /// Checks the option matching the result
        /// </summary>
        private void SetResult(ExecutorResult result, string testIdentifier)
        {
            // Checks exactly the option whose RelatedResult equals the result and unchecks the
            // rest; an identifier not in Checklist, such as BarcodeTest after trimming, changes
            // nothing.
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
        /// Deletes results from checklist items
        /// </summary>
        private void DeleteResult(string testIdentifier)
        {
            foreach (IChecklistItem item in Checklist)
            {
                if (item.Identifier == testIdentifier)
                {
                    foreach (IChecklistItemOption option in item.Options)
                    {
                        // Matches the option by its display name, Text.NA, not by RelatedResult,
                        // so the N/A option must keep that name.
                        option.IsChecked = option.Name == Text.NA;
                    }
                }
            }
        }
        /// <summary>
        /// Error code 0 means success and adds nothing; empty message, source or detail strings are
        /// stored as "-" so the record shows a placeholder.
        /// </summary>
        private void AddToErrorList(string test, DrabeBexError error)
        {
            if (error.errorCode == 0)
            {
                return;
            }
            ErrorData = new DrabeBexTestError();
            ErrorData.ItemText1 = test;
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
            ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
            ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";
            ErrorList.Add(ErrorData);
        }

        protected override void CreateRecord()
        {
            // The record is keyed by this type's full name and must be started before parts are
            // appended.
            _recordService.StartRecord(GetType().FullName);

            var result = new FormattedResult();
            // The software version row comes first, ahead of the results title.
            result.AppendTableRow(new TableRow() { Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });

            result.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(result);

            AppendRemarks(result);

            // The device error section appears only when at least one non-zero error was gathered.
            if (ErrorList.Count > 0)
            {
                result.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
                // An exception while building error rows is discarded, leaving the rows added so
                // far.
                try
                {
                    foreach (IDrabeBexTestError item in ErrorList)
                    {
                        result.AppendTableRow(new TableRow()
                        {
                            Values =
                                new[] { item.ItemText1, DrabeBexText.Code + ": " + item.ItemText2, DrabeBexText.Message + ": " + item.ItemText3, DrabeBexText.Source + ": " +item.ItemText4,DrabeBexText.Detail + ": " + item.ItemText5
                                    }
                        });
                    }
                }
                catch (System.Exception) { }
            }

            try
            {
                // The raw data title is added even when no power supply test has run and the table
                // stays empty.
                result.AppendTitle(new Title { Key = "DrabeBex:RawData" });
                foreach (var measurmentValue in PowerSupplyTestResults)
                {
                    result.AppendTableRow(new TableRow()
                    {
                        Values = new[]
                        {
                            DrabeBexText.Parameter + ": " + measurmentValue.ParameterDescription,
                            DrabeBexText.MeasuredValue + ": " + measurmentValue.ValueString,
                            DrabeBexText.CriterionTolerance + ": " + measurmentValue.ToleranceCriterionString,
                            DrabeBexText.Passed + ": " + measurmentValue.PastFailedStatus,
                        }
                    });
                }
            }
            catch (System.Exception) { }

            // The formatted part is appended, then the record is finished, and only then is the
            // customer report entry created.
            _recordService.AppendPart(result);
            _recordService.FinishRecord();

            CreateCustomerReportEntry();
        }
    }
}
