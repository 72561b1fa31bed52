/*
 * Lets each of eight valves be opened and closed one at a time through the injected communication
 * object, while eight checklist items are graded Pass, Fail or N/A, with N/A preselected. Every
 * open or close command is followed by a full read of the valve states, and the eight booleans are
 * pushed into bindable properties that raise change notification. Initialization waits one second,
 * reads the valve states and fetches instrument info, and activation is refused unless the core is
 * ReadyToStart. Proceed and cancellation both run a mechanics reset, and any nonzero error code
 * from that reset is collected in ErrorList. CreateRecord then writes the software version, the
 * checklist, the remarks and any collected errors to the record service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxManValveTest;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxManValveTest
{
    /// <summary>
    /// The base is constructed in ShowChecklist state with the record service. State,
    /// CancellationTokenSource, RaisePropertyChanged, Finish and the record-append helpers are not
    /// declared in this class.
    /// </summary>
    public class PxManValveTestActivity : DrabeBexChecklistBaseActivity
    {
        #region Fields

        private readonly ICore _core;
        /// <summary>
        /// Holds only the most recently built error entry. Each nonzero reset error replaces it
        /// just before it is added to ErrorList.
        /// </summary>
        private IDrabeBexTestError ErrorData;
        /// <summary>
        /// Stays null until OnReset builds the eight checklist items, and Checklist hands out this
        /// array directly.
        /// </summary>
        private ChecklistItem[] _items;
        private readonly IRecordService _recordService;

        /// <summary>
        /// Set in OnInitializeAsync and read by CreateRecord for its software version row, so
        /// initialization must have completed before a record is made.
        /// </summary>
        private jalraRio.DrabeBexInstrumentInfo _instrumentInfo;
        private readonly IDrabeBexCommunication _drabeBexCommunication;


        /// <summary>
        /// Holds the last read state of each valve, one flag per valve. These fields are written
        /// only through their properties, and only CheckValveStatus assigns those properties.
        /// </summary>
        private bool valveStatusSample1;
        private bool valveStatusSample2;
        private bool valveStatusWaste;
        private bool valveStatusRinse1;
        private bool valveStatusRinse2;
        private bool valveStatusRinse3;
        private bool valveStatusDry;
        private bool valveStatusRinseDry;

        private string _deviceMessage;

        #endregion

        /// <summary>
        /// The record service goes to the base constructor and is also kept here, because
        /// CreateRecord calls it directly.
        /// </summary>
        public PxManValveTestActivity(IRecordService recordService, ICore core,
            IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.ShowChecklist, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        /// <inheritdoc />
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();
        /// <inheritdoc />

        public override string Name => DrabeBexText.PxManualValveTestsTitle;
        /// <inheritdoc />
        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Builds a new array on every call, so each checklist item gets its own option objects and
        /// no IsChecked state is shared between items. N/A starts checked, so an item nobody
        /// touches maps to NotEvaluated.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption {Name = Text.ChecklistResultPass, RelatedResult = ExecutorResult.Pass},
                new ChecklistItemOption {Name = Text.ChecklistResultFail, RelatedResult = ExecutorResult.Fail},
                new ChecklistItemOption
                {
                    Name = Text.NA, RelatedResult = ExecutorResult.NotEvaluated, IsChecked = true
                }
            };
        }

        #region Members

        /// <summary>
        /// The private setter raises change notification on every assignment, even when the value
        /// is unchanged. The other seven valve properties follow the same pattern.
        /// </summary>
        public bool ValveStatusSample1
        {
            get => valveStatusSample1;
            private set
            {
                valveStatusSample1 = value;
                RaisePropertyChanged(nameof(ValveStatusSample1));
            }
        }

        public bool ValveStatusSample2
        {
            get => valveStatusSample2;
            private set
            {
                valveStatusSample2 = value;
                RaisePropertyChanged(nameof(ValveStatusSample2));
            }
        }

        public bool ValveStatusWaste
        {
            get => valveStatusWaste;
            private set
            {
                valveStatusWaste = value;
                RaisePropertyChanged(nameof(ValveStatusWaste));
            }
        }

        public bool ValveStatusRinse1
        {
            get => valveStatusRinse1;
            private set
            {
                valveStatusRinse1 = value;
                RaisePropertyChanged(nameof(ValveStatusRinse1));
            }
        }

        public bool ValveStatusRinse2
        {
            get => valveStatusRinse2;
            private set
            {
                valveStatusRinse2 = value;
                RaisePropertyChanged(nameof(ValveStatusRinse2));
            }
        }

        public bool ValveStatusRinse3
        {
            get => valveStatusRinse3;
            private set
            {
                valveStatusRinse3 = value;
                RaisePropertyChanged(nameof(ValveStatusRinse3));
            }
        }

        public bool ValveStatusDry
        {
            get => valveStatusDry;
            private set
            {
                valveStatusDry = value;
                RaisePropertyChanged(nameof(ValveStatusDry));
            }
        }

        public bool ValveStatusRinseDry
        {
            get => valveStatusRinseDry;
            private set
            {
                valveStatusRinseDry = value;
                RaisePropertyChanged(nameof(ValveStatusRinseDry));
            }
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

        /// <summary>
        /// Starts as ReadyState and is switched to ResetMechanicsState only while
        /// ResetMechanicsAsync runs.
        /// </summary>
        private PxManValveState _actPxManValveState = PxManValveState.ReadyState;

        public PxManValveState ActPxManValveState
        {
            get => _actPxManValveState;
            set
            {
                _actPxManValveState = value;
                RaisePropertyChanged(nameof(ActPxManValveState));
            }
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Needed for Test WorkFlow
        /// </summary>
        public async Task Proceed()
        {
            // ResetMechanicsAsync swallows all of its own exceptions, so Finish is reached even
            // when the reset or the read-back fails.
            State = ChecklistActivityState.ReadyToFinish;
            await ResetMechanicsAsync();
            await Finish();
        }

        #endregion

        #region Inherited Methods

        /// <summary>
        /// Rebuilds all eight checklist items, each with fresh options, which discards any earlier
        /// grading.
        /// </summary>
        protected override void OnReset()
        {
            var items = new List<ChecklistItem>
            {
                new ChecklistItem(string.Empty, "Sample1ValveCheck",
                    "DrabeBex:Sample1ValveCheckIfYouCanNotifyTheValveActivity", CreateOptions(), true),
                new ChecklistItem(string.Empty, "Sample2ValveCheck",
                    "DrabeBex:Sample2ValveCheckIfYouCanNotifyTheValveActivity", CreateOptions(), true),
                new ChecklistItem(string.Empty, "WasteValveCheck",
                    "DrabeBex:WasteValveCheckIfYouCanNotifyTheValveActivity", CreateOptions(), true),
                new ChecklistItem(string.Empty, ":Rinse1ValveCheck",
                    "DrabeBex:Rinse1ValveCheckIfYouCanNotifyTheValveActivity", CreateOptions(), true),
                new ChecklistItem(string.Empty, ":Rinse2ValveCheck",
                    "DrabeBex:Rinse2ValveCheckIfYouCanNotifyTheValveActivity", CreateOptions(), true),
                new ChecklistItem(string.Empty, ":Rinse3ValveCheck",
                    "DrabeBex:Rinse3ValveCheckIfYouCanNotifyTheValveActivity", CreateOptions(), true),
                new ChecklistItem(string.Empty, "DryValveCheck",
                    "DrabeBex:DryValveCheckIfYouCanNotifyTheValveActivity", CreateOptions(), true),
                new ChecklistItem(string.Empty, "RinseDryValveCheck",
                    "DrabeBex:RinseDryValveCheckIfYouCanNotifyTheValveActivity", CreateOptions(), true),

            };

            // Assigned before the base reset runs, so Checklist already returns the new items by
            // that point.
            _items = items.ToArray();
            base.OnReset();
        }



        
        #endregion

        #region Private Methods
        
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActPxManValveState = PxManValveState.ResetMechanicsState;
                // This localized label becomes the first cell of any error entry the reset
                // produces.
                var test = DrabeBexText.ResetMechanics;
                // Runs ResetMechanics through a fresh SynchronousExecutor with speed 0 and casts
                // its boxed result to DrabeBexError, so that command must return an DrabeBexError
                // for the cast to succeed.
                jalraRio.DrabeBexError error = (jalraRio.DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics, 0);
                // A zero error code adds nothing, so a clean reset leaves ErrorList unchanged.
                AddToErrorList(test, error);
                // Reads the valve states again after the reset, so the properties show the
                // positions the valves have after it.
                await CheckValveStatus();
                ActPxManValveState = PxManValveState.ReadyState;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Check Valve Status of all Valves
        /// </summary>
        /// <returns></returns>
        private async Task CheckValveStatus()
        {
            try
            {
                // Replaces _valveStates with the fetched dictionary. Values are then taken by
                // position 0 to 7 in the dictionary's enumeration order, so the mapping to valves
                // depends on that order. If fewer than eight entries come back, ElementAt throws
                // ArgumentOutOfRangeException.
                _valveStates = await _drabeBexCommunication.GetPxAllValveStates(CancellationTokenSource.Token);
                ValveStatusSample1 = _valveStates.Values.ElementAt(0);
                ValveStatusSample2 = _valveStates.Values.ElementAt(1);
                ValveStatusWaste = _valveStates.Values.ElementAt(2);
                ValveStatusRinse1 = _valveStates.Values.ElementAt(3);
                ValveStatusRinse2 = _valveStates.Values.ElementAt(4);
                ValveStatusRinse3 = _valveStates.Values.ElementAt(5);
                ValveStatusDry = _valveStates.Values.ElementAt(6);
                ValveStatusRinseDry = _valveStates.Values.ElementAt(7);
            }
            catch (Exception e)
            {
                // Logs the exception and rethrows it, so callers of the open and close methods see
                // the failure, while ResetMechanicsAsync swallows it.
                Console.WriteLine(e);
                throw;
            }
        }
        
        /// <summary>
        /// Opens Sample Valve1
        /// </summary>
        /// <returns></returns>
        public async Task OpenSampleValve1Async()
        {
            // Sends the open command and then reads back all valve states, so the properties
            // reflect what the device reports and not what was requested. If the command throws,
            // the read-back is skipped and the exception propagates. Every open method repeats
            // this pair with its own valve.
            await _drabeBexCommunication.OpenPXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Sample1,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Opens Sample Valve2
        /// </summary>
        /// <returns></returns>
        public async Task OpenSampleValve2Async()
        {
            await _drabeBexCommunication.OpenPXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Sample2,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Opens Waste Valve
        /// </summary>
        /// <returns></returns>
        public async Task OpenWasteValveAsync()
        {
            await _drabeBexCommunication.OpenPXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Waste,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Opens Rinse Valve 1
        /// </summary>
        /// <returns></returns>
        public async Task OpenRinseValve1Async()
        {
            await _drabeBexCommunication.OpenPXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Rinse1,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Opens Rinse Valve 2 
        /// </summary>
        /// <returns></returns>
        public async Task OpenRinseValve2Async()
        {
            await _drabeBexCommunication.OpenPXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Rinse2,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Opens Rinse Valve 3
        /// </summary>
        /// <returns></returns>
        public async Task OpenRinseValve3Async()
        {
            await _drabeBexCommunication.OpenPXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Rinse3,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Opens Dry Valve
        /// </summary>
        /// <returns></returns>
        public async Task OpenDryValveAsync()
        {
            await _drabeBexCommunication.OpenPXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Dry,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Opens RinseDry Valve
        /// </summary>
        /// <returns></returns>
        public async Task OpenRinseDryValveAsync()
        {
            await _drabeBexCommunication.OpenPXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_RinseDry,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }


        /// <summary>
        /// Closes Sample Valve 1
        /// </summary>
        /// <returns></returns>
        public async Task CloseSampleValve1Async()
        {
            // The close methods mirror the open ones: one close command, then a full read-back,
            // and a failing command skips the read-back.
            await _drabeBexCommunication.ClosePXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Sample1,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Closes Sample Valve 2
        /// </summary>
        /// <returns></returns>
        public async Task CloseSampleValve2Async()
        {
            await _drabeBexCommunication.ClosePXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Sample2,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Closes Waste Valve
        /// </summary>
        /// <returns></returns>
        public async Task CloseWasteValveAsync()
        {
            await _drabeBexCommunication.ClosePXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Waste,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Closes Rinse Valve 1
        /// </summary>
        /// <returns></returns>
        public async Task CloseRinseValve1Async()
        {
            await _drabeBexCommunication.ClosePXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Rinse1,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Closes Rinse Valve 2
        /// </summary>
        /// <returns></returns>
        public async Task CloseRinseValve2Async()
        {
            await _drabeBexCommunication.ClosePXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Rinse2,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Closes Rinse Valve 3
        /// </summary>
        /// <returns></returns>
        public async Task CloseRinseValve3Async()
        {
            await _drabeBexCommunication.ClosePXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Rinse3,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Closes Dry Valve
        /// </summary>
        /// <returns></returns>
        public async Task CloseDryValveAsync()
        {
            await _drabeBexCommunication.ClosePXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_Dry,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        /// <summary>
        /// Closes RinseDry Valve
        /// </summary>
        /// <returns></returns>
        public async Task CloseRinseDryValveAsync()
        {
            await _drabeBexCommunication.ClosePXValve(jalraRio.EDrabeBexPXValve.eDrabeBexPXValve_RinseDry,
                CancellationTokenSource.Token);
            await CheckValveStatus();
        }

        #region Helper Methods


        /// <summary>
        /// Runs the executor on the thread pool with its own DrabeBexCommunication built from the
        /// core, separate from the injected _drabeBexCommunication used for valve commands.
        /// Cancelling before the task starts makes Task.Run throw.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod, uint? speed = 0)
        {
            // The same CancellationTokenSource is handed to the executor and its token to
            // Task.Run. Execute's result is returned boxed as object, and speed defaults to 0.
            var value = await Task.Run(async () =>
                    await new SynchronousExecutor(new DrabeBexCommunication(_core), drabeBexMethod,
                        CancellationTokenSource).Execute(speed),
                CancellationTokenSource.Token);
            return value;
        }

        #endregion

        /// <summary>
        /// The mechanics reset runs before base cancellation. Because the reset swallows its own
        /// exceptions, the base cancellation always runs afterwards.
        /// </summary>
        protected override async Task OnCancelAsync()
        {
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
           
            // If cancellation comes during this one-second delay, it throws. The valve read, the
            // instrument info fetch and the base initialization are then all skipped.
            await Task.Delay(1000, cancellationToken);
            await CheckValveStatus();
            // Stored for CreateRecord, which puts its software version into the record.
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
        }




        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Throws before the base activation runs, so nothing in the base happens while the
            // core is in any other state.
            if (_core.CoreState != CoreState.ReadyToStart)
            {
                throw new ConnectionRequiredException();
            }

            await base.OnActivateAsync(cancellationToken);
        }

        #region error handling

        public readonly ObservableCollection<IDrabeBexTestStepResult> ResultsList =
            new ObservableCollection<IDrabeBexTestStepResult>();

        /// <summary>
        /// Gains one entry per nonzero reset error. This class never clears it, so entries build up
        /// over repeated resets.
        /// </summary>
        public readonly ObservableCollection<IDrabeBexTestError> ErrorList =
            new ObservableCollection<IDrabeBexTestError>();

        /// <summary>
        /// Starts empty and is replaced as a whole on each successful CheckValveStatus call.
        /// </summary>
        private Dictionary<jalraRio.EDrabeBexPXValve, bool> _valveStates =
            new Dictionary<jalraRio.EDrabeBexPXValve, bool>();


        #region Error Handling

        /// <summary>
        /// checks error and adds it to error list
        /// </summary>
        private void AddToErrorList(string test, jalraRio.DrabeBexError error)
        {
            // For example, code 0x0000 returns here and adds nothing, while code 5 adds an entry
            // whose ItemText2 is "5".
            if (error.errorCode == 0x0000)
            {
                return;
            }

            ErrorData = new DrabeBexTestError();
            ErrorData.ItemText1 = test;
            ErrorData.ItemText2 = error.errorCode.ToString();
            ErrorData.ItemText2 = error.errorCode.ToString();
            // An empty message, source or detail string is stored as "-", so the record never
            // shows a blank cell for it.
            ErrorData.ItemText3 = error.errorMessage.Length > 0 ? error.errorMessage : "-";
            ErrorData.ItemText4 = error.errorSource.Length > 0 ? error.errorSource : "-";
            ErrorData.ItemText5 = error.errorDetail.Length > 0 ? error.errorDetail : "-";

            ErrorList.Add(ErrorData);
        }

        #endregion

        #endregion
        #region CreateRecord

        /// <summary>
        /// Writes, in this order, a software version row, a Results title, the checklist table, the
        /// remarks, and an error section only when ErrorList has entries. It then appends
        /// everything as one part and finishes the record.
        /// </summary>
        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);

            var result = new FormattedResult();

            result.AppendTableRow(new TableRow()
            {
                Values = new[]
                {
                    DrabeBexText.SwVersion,
                    _instrumentInfo.softwareVersion,
                }
            });
            result.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(result);
            AppendRemarks(result);
            //error only if error exists
            if (ErrorList.Count > 0)
            {
                result.AppendTitle(new Title { Key = "DrabeBex:DeviceErrorStatus" });
                try
                {
                    foreach (var error in ErrorList)
                    {
                        // Each row has five cells: the test label, then the code, message, source
                        // and detail, each prefixed with its localized label. For example, code 5
                        // with an empty source gives the cells "Code: 5" and "Source: -".
                        result.AppendTableRow(new TableRow()
                        {
                            Values = new[]
                            {
                                error.ItemText1,
                                DrabeBexText.Code + ": " + error.ItemText2,
                                DrabeBexText.Message + ": " + error.ItemText3,
                                DrabeBexText.Source + ": " + error.ItemText4,
                                DrabeBexText.Detail + ": " + error.ItemText5,
                            }
                        });
                    }
                }
                catch (Exception)
                {
                }
            }

            // The whole formatted result goes in as a single part, and only then is the record
            // finished with null.
            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);
            // The customer report entry is created after the record has been finished.
            CreateCustomerReportEntry();
        }
        #endregion
    }

    #endregion
}
