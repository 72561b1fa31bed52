using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Executor.SynchronousExecutor;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Adjustments.Tower
{
    /// <summary>
    /// Adjusts the height of the towers (Z adjustment) to the beaker height: the adjustment is
    /// started for the height, the lifts are moved down onto the adjustment beakers of the rack
    /// one after the other, and the adjustment is saved. Proceed walks through the states: ready,
    /// started, adjusted and saved, finished.
    /// </summary>
    public class TowerAdjustmentActivity : DrabeBexChecklistBaseActivity
    {
        private const string TowerAdjustmentItem = "TowerAdjustment";

        /// <summary>
        /// The instrument adjusts the towers on four beakers of the rack.
        /// </summary>
        private const uint AdjustmentBeakers = 4;

        private readonly ICore _core;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private readonly IRecordService _recordService;
        private ChecklistItem[] _items;
        private DrabeBexInstrumentInfo _instrumentInfo;
        private TowerAdjustmentState _actTowerAdjustmentState = TowerAdjustmentState.ReadyState;
        private uint? _beakerHeight;
        private string _deviceMessage;

        public ObservableCollection<IDrabeBexTestStepResult> ResultsList = new ObservableCollection<IDrabeBexTestStepResult>();
        public ObservableCollection<IDrabeBexTestError> ErrorList = new ObservableCollection<IDrabeBexTestError>();

        public TowerAdjustmentActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.Ready, recordService)
        {
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
            _recordService = recordService;
        }

        public override string Name => DrabeBexText.TowerAdjustmentTitle;

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreatePassFailNaOptions();

        public override IEnumerable<IChecklistItem> Checklist => _items;

        public TowerAdjustmentState ActTowerAdjustmentState
        {
            get => _actTowerAdjustmentState;
            private set
            {
                _actTowerAdjustmentState = value;
                RaisePropertyChanged(nameof(ActTowerAdjustmentState));
            }
        }

        /// <summary>
        /// The beaker height in mm the towers are adjusted to; null uses the height stored in the
        /// instrument.
        /// </summary>
        public uint? BeakerHeight
        {
            get => _beakerHeight;
            set
            {
                _beakerHeight = value;
                RaisePropertyChanged(nameof(BeakerHeight));
            }
        }

        public string DeviceMessage
        {
            get => _deviceMessage;
            private set
            {
                _deviceMessage = value;
                RaisePropertyChanged(nameof(DeviceMessage));
            }
        }

        protected override void OnReset()
        {
            _items = new[] { new ChecklistItem(string.Empty, TowerAdjustmentItem, "DrabeBex:TowerAdjustmentDone", CreatePassFailNaOptions(), false) };
            base.OnReset();
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            BeakerHeight = await _drabeBexCommunication.GetBeakerHeightInMmAsync(cancellationToken);
            _instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            await base.OnActivateAsync(cancellationToken);
        }

        protected override async Task OnCancelAsync()
        {
            await ResetMechanicsAsync();
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Ready starts the adjustment, a started adjustment is run and saved, a rack that had to
        /// be mounted returns to ready; after the save or a fatal error the activity finishes.
        /// </summary>
        public async Task Proceed()
        {
            switch (ActTowerAdjustmentState)
            {
                case TowerAdjustmentState.ReadyState:
                    await StartZAdjustmentAsync();
                    break;
                case TowerAdjustmentState.StartZAdjustmentDoneState:
                    await SaveZAdjustmentAsync();
                    break;
                case TowerAdjustmentState.MountRackState:
                    ActTowerAdjustmentState = TowerAdjustmentState.ReadyState;
                    break;
                default:
                    if (ActTowerAdjustmentState == TowerAdjustmentState.FatalZAdjustmentError)
                    {
                        SetResult(ExecutorResult.Failed);
                    }
                    await ResetMechanicsAsync();
                    State = ChecklistActivityState.ReadyToFinish;
                    await Finish();
                    break;
            }
        }

        /// <summary>
        /// The towers are adjusted over a mounted rack: without one the technician is asked to
        /// mount it first.
        /// </summary>
        public async Task StartZAdjustmentAsync()
        {
            SetResult(ExecutorResult.Skipped);
            ActTowerAdjustmentState = TowerAdjustmentState.StartZAdjustmentState;
            if ((EModernTimes_RackType)await ExecuteMethod(DrabeBexMethods.GetRackType) == EModernTimes_RackType.eModernTimes_RackType_None)
            {
                ActTowerAdjustmentState = TowerAdjustmentState.MountRackState;
                return;
            }
            await DoFunctionAsync(DrabeBexText.StartAdjustment, DrabeBexMethods.StartZAdjustment, TowerAdjustmentState.StartZAdjustmentFailedState, TowerAdjustmentState.StartZAdjustmentDoneState);
        }

        /// <summary>
        /// Moves the lifts onto each adjustment beaker (the instrument measures the height there),
        /// then saves the adjustment. A beaker the instrument cannot reach ends the adjustment.
        /// </summary>
        public async Task SaveZAdjustmentAsync()
        {
            ActTowerAdjustmentState = TowerAdjustmentState.RunZAdjustmentState;
            for (uint beaker = 0; beaker < AdjustmentBeakers; beaker++)
            {
                var error = (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ZAdjustmentMoveToBeaker, beaker);
                DrabeBexTestError.AddTo(ErrorList, DrabeBexText.TowerAdjustmentInProgress, error);
                if (error.errorCode != 0)
                {
                    DeviceMessage = error.errorMessage + " " + error.errorDetail;
                    ActTowerAdjustmentState = TowerAdjustmentState.FatalZAdjustmentError;
                    return;
                }
            }
            ActTowerAdjustmentState = TowerAdjustmentState.SaveZAdjustmentState;
            await DoFunctionAsync(DrabeBexText.SaveAdjustment, DrabeBexMethods.SaveZAdjustment, TowerAdjustmentState.FatalZAdjustmentError, TowerAdjustmentState.ReadyToFinishState);
            if (ActTowerAdjustmentState == TowerAdjustmentState.ReadyToFinishState)
            {
                SetResult(ExecutorResult.Passed);
            }
        }

        public async Task ResetZAdjustmentAsync()
        {
            ActTowerAdjustmentState = TowerAdjustmentState.ResetZAdjustmentState;
            await DoFunctionAsync(DrabeBexText.ResetTowerAdjustment, DrabeBexMethods.ResetZAdjustment, TowerAdjustmentState.ResetZAdjustmentFailedState, TowerAdjustmentState.ReadyState);
        }

        /// <summary>
        /// Exceptions are swallowed so that cancel and finish go on; the state then stays at
        /// ResetMechanicsState.
        /// </summary>
        public async Task ResetMechanicsAsync()
        {
            try
            {
                ActTowerAdjustmentState = TowerAdjustmentState.ResetMechanicsState;
                DrabeBexTestError.AddTo(ErrorList, DrabeBexText.ResetMechanics, (DrabeBexError)await ExecuteMethod(DrabeBexMethods.ResetMechanics));
                ActTowerAdjustmentState = TowerAdjustmentState.ReadyState;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A zero error code moves to the end state, any other shows the device's message and
        /// moves to the error state.
        /// </summary>
        private async Task DoFunctionAsync(string errorText, DrabeBexMethods method, TowerAdjustmentState errorState, TowerAdjustmentState endState)
        {
            var error = (DrabeBexError)await ExecuteMethod(method, BeakerHeight);
            DrabeBexTestError.AddTo(ErrorList, errorText, error);
            if (error.errorCode == 0)
            {
                ActTowerAdjustmentState = endState;
            }
            else
            {
                DeviceMessage = error.errorMessage + " " + error.errorDetail;
                ActTowerAdjustmentState = errorState;
            }
        }

        /// <summary>
        /// The value is the beaker height for the start, the beaker index for a move.
        /// </summary>
        private async Task<object> ExecuteMethod(DrabeBexMethods drabeBexMethod, uint? value = null)
        {
            return await Task.Run(async () => await new SynchronousExecutor(_drabeBexCommunication, drabeBexMethod, CancellationTokenSource) { UintValue = value }.Execute(), CancellationTokenSource.Token);
        }

        private void SetResult(ExecutorResult result)
        {
            foreach (var option in _items[0].Options)
            {
                option.IsChecked = option.RelatedResult == result;
            }
        }


        protected override void CreateRecord()
        {
            _recordService.StartRecord(GetType().FullName);
            var result = new FormattedResult();
            result.AppendTableRow(new TableRow { Values = new[] { DrabeBexText.SwVersion, _instrumentInfo.softwareVersion } });
            result.AppendTableRow(new TableRow { Values = new[] { DrabeBexText.BeakerHeight, BeakerHeight.ToString() } });
            result.AppendTitle(new Title { Key = "Base:Results" });
            AppendChecklistTable(result);
            AppendRemarks(result);
            DrabeBexTestError.AppendTo(result, ErrorList);
            _recordService.AppendPart(result);
            _recordService.FinishRecord(null);
            CreateCustomerReportEntry();
        }
    }
}
