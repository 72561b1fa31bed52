/*
 * Runs a checklist activity that takes balance readings over a fixed sequence of weighing jobs,
 * fits them with a native least-squares routine and writes the eight fitted values back to the
 * balance. Activation builds the job list and switches the balance to service mode. After that,
 * each Proceed call does one step, chosen from ActLeastSquareLinState. A step either waits for
 * stability and reads one block-seven value, runs main_LSLinLars after the last job, or writes the
 * results. Finish stores start and end status plus both value lists in a record. The two value
 * lists are static, so all instances share them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;
using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare
{
    public class LeastSquareActivity : ChecklistActivity
    {
        private readonly ICore _core;
        private readonly IModularBalance _modularBalance;
        private readonly IRecordService _recordService;

        private NamedRecordPart _balanceStartStatus;
        private NamedRecordPart _balanceEndStatus;
        private bool _dataChanged;
        private readonly IBalanceModeManager _balanceModeManager;

        private int _selectedNumberOfSeries = 10;

        /// <summary>
        /// File name of the native library bound by the three DllImport declarations below, all
        /// using the Cdecl calling convention.
        /// </summary>
        private const string dllName = "LSLinLars.dll";

        public ObservableCollection<ILeastSquareValue> RepeatabilityList = new ObservableCollection<ILeastSquareValue>();
        private ILeastSquareValue Data = new LeastSquareValue();
        private static readonly ILogger _logger = new Logger();
        /// <summary>
        /// Fitted values from the native routine, later written to the balance and to the record.
        /// </summary>
        private static readonly List<double> _blockSevenMatlabValues = new List<double>();
        /// <summary>
        /// Raw block-seven readings, one per reading job; they become the native input array and a
        /// record section.
        /// </summary>
        private static List<double> _blockSevenWeightValues = new List<double>();
        /// <summary>
        /// Ordered measuring jobs filled on activation; ActJobPos is a 1-based position into it,
        /// with 0 meaning no job taken yet.
        /// </summary>
        public ObservableCollection<LeastSquareLinMeasurementState> JobCollection = new ObservableCollection<LeastSquareLinMeasurementState>();

        private int actJobPos;

        private Unit _dsmUnit = Unit.Gram;
        private readonly ITestSpecificationProvider _testSpecificationProvider;

        private ITestSpecification _testSpecification;
        private ChecklistItem[] _items;
        private LeastSquareLinState _actLeastSquareLinState;
        private int _repeatabilityLoopCounter;

        /// <summary>
        /// Allocates a native rows-by-cols array descriptor and returns its pointer;
        /// argInit_Unboundedx1_real_T fills it and emxDestroyArray_real_T releases it.
        /// </summary>
        [DllImport(dllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr emxCreate_real_T(int rows, int cols);

        /// <summary>
        /// Native fit: takes the readings array, a model flag and wstd, fills xp0207 and status,
        /// and writes a message into msgPtr whose length the caller takes from sz[1].
        /// </summary>
        [DllImport(dllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void LSLinLarsMsg(IntPtr win, double modelFlag, double wstd, double[] xp0207, ref double status, IntPtr msgPtr, int[] sz);


        [DllImport(dllName, CallingConvention = CallingConvention.Cdecl)]
        private static extern void emxDestroyArray_real_T(IntPtr win);

        /// <inheritdoc />
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get { return CreateOptions(); }
        }
 
        public int ActJobPos
        {

            set
            {
                actJobPos = value;
                RaisePropertyChanged();
            }
            get => actJobPos;
        }


        /// <inheritdoc />
        public override string Name
        {
            get { return Text.LeastSquareLinearizationTitle; }
        }

        /// <summary>
        /// Pass maps to Approved and Fail to Refused; each call, including every ChecklistOptions
        /// get, builds a new array.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new[]
                   {
                       new ChecklistItemOption {
                           Name = Text.ChecklistResultPass,
                           RelatedResult = ExecutorResult.Approved
                       },
                       new ChecklistItemOption {
                           Name = Text.ChecklistResultFail,
                           RelatedResult = ExecutorResult.Refused
                       }
                   };
        }

        /// <inheritdoc />
        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        public Unit DsmUnit
        {
            get { return _dsmUnit; }
            set
            {
                _dsmUnit = value;
                RaisePropertyChanged();
            }
        }

        public int SelectedNumberOfSeries
        {
            get { return _selectedNumberOfSeries; }
            set
            {
                _selectedNumberOfSeries = value;
                _dataChanged = true;
                RaisePropertyChanged();
            }
        }

        public int RepeatabilityLoopCounter
        {
            get { return _repeatabilityLoopCounter; }
            set
            {
                _repeatabilityLoopCounter = value;
                RaisePropertyChanged();
            }
        }

        public LeastSquareLinState ActLeastSquareLinState
        {
            get { return _actLeastSquareLinState; }
            set
            {
                _actLeastSquareLinState = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Two-stage finish: the first call only marks ReadyToFinish, and a later call raises
        /// completion only once State has also reached Finished, which Finish sets.
        /// </summary>
        public void SetFinishState()
        {
            if (ActLeastSquareLinState == LeastSquareLinState.ReadyToFinish && State == ChecklistActivityState.Finished)
            {
                RaiseCompleted();
            }
            else
            {
                ActLeastSquareLinState = LeastSquareLinState.ReadyToFinish;
            }
        }


        /// <summary>
        /// A state combination without a case here, such as LsLinRunning while a job is still
        /// waiting, makes the call do nothing.
        /// </summary>
        public async Task Proceed()
        {
            switch (State)
            {
                case ChecklistActivityState.Started:
                    switch (ActLeastSquareLinState)
                    {
                        case LeastSquareLinState.LsLinError:
                            break;

                        // First step: moves ActJobPos from 0 to 1 and empties both shared lists,
                        // so a run starts without readings or results from an earlier one.
                        case LeastSquareLinState.Ready:

                            ActJobPos++;
                            _blockSevenWeightValues.Clear();
                            _blockSevenMatlabValues.Clear();
                            await DoActJob();
                            break;

                        case LeastSquareLinState.LsLinStarted:
                            // Stops advancing at Count-1. With 22 jobs, the call after the reading
                            // at position 20 moves to 21, RemoveWeight_Last. DoActJob skips that
                            // to 22, the last job, so no call starts from 21.
                            if (ActJobPos < JobCollection.Count-1)
                            {
                                ActJobPos++;
                                await DoActJob();
                            }

                            break;

                        // WriteLsLinToDevice is set before the await, so a Proceed call that
                        // arrives during the write matches no case and has no effect.
                        case LeastSquareLinState.ReadyToWriteLsLinToDevice:
                            ActLeastSquareLinState = LeastSquareLinState.WriteLsLinToDevice;
                            _logger.Debug("Starte mit schreiben");
                            try
                            {
                                await _modularBalance.SetBlockSevenValuesAsync(_blockSevenMatlabValues, CancellationTokenSource.Token);
                            }
                            catch (Exception e)
                            {
                                _logger.Debug("Anzahl  gefundener XP Werte: " + _blockSevenMatlabValues.Count);
                                _logger.Debug("Gefundene XP Werte:");
                                foreach (var workp in _blockSevenMatlabValues)
                                {
                                    _logger.Debug(workp);
                                }

                                _logger.Debug("Fehler beim Schreiben" + e);
                                // A failed write leaves State at Started; the next Proceed reaches
                                // the Error branch and raises completion without a record.
                                ActLeastSquareLinState = LeastSquareLinState.Error;
                                return;
                            }
                           

                            _logger.Debug("schreiben beendet");
                            ActLeastSquareLinState = LeastSquareLinState.ReadyToFinish;
                            // Setting State to ReadyToFinish routes the following Proceed call to
                            // Finish.
                            State = ChecklistActivityState.ReadyToFinish;
                            break;

                        case LeastSquareLinState.Error:
                            RaiseCompleted();
                            break;
                    }

                    break;

                case ChecklistActivityState.ReadyToFinish:
                    await Finish();
                    break;
            }
        }

        /// <summary>
        /// Performs the job at ActJobPos: skips removal steps, which take no reading, waits for a
        /// stable balance, reads one block-seven value and, at the last job, runs the fit.
        /// </summary>
        private async Task DoActJob()
        {
            // ActJobPos is 1-based, hence the -1. In the list built on activation, a GetZero step
            // follows every removal step, so the skip loop below advances at most one position.
            var actJob = JobCollection[ActJobPos-1];
            while ((actJob==LeastSquareLinMeasurementState.RemoveWeight_1)
                || (actJob==LeastSquareLinMeasurementState.RemoveWeight_2) 
                || (actJob==LeastSquareLinMeasurementState.RemoveWeight_3) 
                || (actJob==LeastSquareLinMeasurementState.RemoveWeight_4) 
                || (actJob==LeastSquareLinMeasurementState.RemoveWeight_5) 
                || (actJob==LeastSquareLinMeasurementState.RemoveWeight_6) 
                || (actJob==LeastSquareLinMeasurementState.RemoveWeight_7) 
                || (actJob==LeastSquareLinMeasurementState.RemoveWeight_Last))
            {
                ActJobPos++;
                actJob = JobCollection[ActJobPos-1];
            }

            // LsLinRunning disables the grid through IsGridEnabledConverter while the balance
            // settles and is read.
            ActLeastSquareLinState = LeastSquareLinState.LsLinRunning;
            _logger.Debug("Starte Stabilisation");
            // Polls block 97 every 100 ms until it reports at least 1, then waits a further 5 s
            // before reading; cancelling CancellationTokenSource makes Task.Delay throw and ends
            // the job.
            while (await _modularBalance.GetStabilityFromBlock97(CancellationTokenSource.Token) < 1)
            {
                await Task.Delay(100, CancellationTokenSource.Token);
            }
            await Task.Delay(5000, CancellationTokenSource.Token);
            _logger.Debug("Stabilisation erreicht");
            _logger.Debug("Lese Block sieben");
            _blockSevenWeightValues.Add((double) await _modularBalance.GetBlockSevenValue(CancellationTokenSource.Token));
            ActLeastSquareLinState = LeastSquareLinState.LsLinStarted;
            _logger.Debug("Block sieben gelesen");
            // With the list built on activation this is position 22, and 17 of the 22 jobs take a
            // reading, so the fit receives 17 values.
            if (ActJobPos==JobCollection.Count)
            {
                _logger.Debug("Starte Berechnungen");
                var fitted = main_LSLinLars();
                _logger.Debug("Berechnungen abgeschlossen");
                // A nonzero native status becomes Error, so the next Proceed completes without
                // writing anything to the balance.
                ActLeastSquareLinState = fitted ? LeastSquareLinState.ReadyToWriteLsLinToDevice : LeastSquareLinState.Error;
            }
        }


        /// <inheritdoc />
        protected override void OnReset()
        {
            // Recreated on every reset with a single checklist item offering the Pass and Fail
            // options.
            _items = new[]
                     {
                         new ChecklistItem(
                             "A",
                             "PerformTheRepeatabilityTest",
                             "DaVinci:LiftingLeverTestResultIs",
                             CreateOptions(),
                             true)
                     };
            base.OnReset();
        }

        public LeastSquareActivity(
            IBalanceModeManager balanceModeManager,
            IRecordService recordService,
            ICore core,
            ITestSpecificationProvider testSpecificationProvider,
            IModularBalance modularBalance
           )
            : base(ChecklistActivityState.Started, recordService)
        {
            _core = core;
            _modularBalance = modularBalance;
            _balanceModeManager = balanceModeManager;
            // Goes through the property setter, which also sets _dataChanged, so HasUnsavedData is
            // true right from construction.
            SelectedNumberOfSeries = 10;
            _recordService = recordService;
            _testSpecificationProvider = testSpecificationProvider;
        }

        /// <inheritdoc />
        public override bool HasUnsavedData
        {
            get { return _dataChanged; }
        }

        /// <inheritdoc />
        protected override async Task OnCancelAsync()
        {
            // Cancelling counts as Completed rather than Refused, and the Error state makes a
            // later Proceed call raise completion.
            this.Result = ExecutorResult.Completed;
            ActLeastSquareLinState = LeastSquareLinState.Error;
            await base.OnCancelAsync();
        }

        /// <inheritdoc />
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
           await base.OnActivatedAsync(cancellationToken);

            // The sequence has four rounds of zero, load and removal, then a zero, seven weight
            // combinations, a final removal and a last zero: 22 jobs in all.
            JobCollection.Add(LeastSquareLinMeasurementState.GetZero_1);
            JobCollection.Add(LeastSquareLinMeasurementState.InitWeight_1);
            JobCollection.Add(LeastSquareLinMeasurementState.RemoveWeight_1);

            JobCollection.Add(LeastSquareLinMeasurementState.GetZero_2);
            JobCollection.Add(LeastSquareLinMeasurementState.InitWeight_2);
            JobCollection.Add(LeastSquareLinMeasurementState.RemoveWeight_2);

            JobCollection.Add(LeastSquareLinMeasurementState.GetZero_3);
            JobCollection.Add(LeastSquareLinMeasurementState.InitWeight_3);
            JobCollection.Add(LeastSquareLinMeasurementState.RemoveWeight_3);

            JobCollection.Add(LeastSquareLinMeasurementState.GetZero_4);
            JobCollection.Add(LeastSquareLinMeasurementState.InitWeight_4);
            JobCollection.Add(LeastSquareLinMeasurementState.RemoveWeight_4);

            JobCollection.Add(LeastSquareLinMeasurementState.GetZero_5);
            JobCollection.Add(LeastSquareLinMeasurementState.WeightCombination_4_1);
            JobCollection.Add(LeastSquareLinMeasurementState.WeightCombination_4_2);
            JobCollection.Add(LeastSquareLinMeasurementState.WeightCombination_4_3);
            JobCollection.Add(LeastSquareLinMeasurementState.WeightCombination_4_4);
            JobCollection.Add(LeastSquareLinMeasurementState.WeightCombination_4_5);
            JobCollection.Add(LeastSquareLinMeasurementState.WeightCombination_4_6);
            JobCollection.Add(LeastSquareLinMeasurementState.WeightCombination_4_7);
            JobCollection.Add(LeastSquareLinMeasurementState.RemoveWeight_Last);
            JobCollection.Add(LeastSquareLinMeasurementState.GetZero_6);
            // Position 0 means no job yet; the Ready branch of Proceed moves it to 1.
            ActJobPos = 0;
            try
            {
                // The callback maps Preparing to PreparingDevice and every other mode-manager
                // state to PreparingDeviceFailed, so the view follows the mode change.
                await _balanceModeManager.EnsureModeAsync(BalanceMode.Service,
                    state => ActLeastSquareLinState = (state == BalanceModeManagerState.Preparing ? LeastSquareLinState.PreparingDevice : LeastSquareLinState.PreparingDeviceFailed),
                    cancellationToken);

                State = State;
                
                Data.Index = 1;
            }
            catch (Exception)
            {
                // Returns early, leaving ActLeastSquareLinState at Error instead of Ready, so
                // Proceed takes the Error branch.
                ActLeastSquareLinState = LeastSquareLinState.Error;
                return;
            }

            State = ChecklistActivityState.Started;
            ActLeastSquareLinState = LeastSquareLinState.Ready;           
        }

        /// <inheritdoc />
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation needs a connected core; otherwise ConnectionRequiredException stops it
            // before any balance access.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                // The repeatability specification is fetched only to check its unit and the result
                // is discarded; an unsupported unit becomes an InvalidOperationException with a
                // localized message.
                await _testSpecificationProvider.GetRepeatabilitySpecification(cancellationToken);
            }
            catch (UnsupportedUnitException exception)
            {
                throw new InvalidOperationException(Text.UnitDefinedInDsmNotSupported, exception);
            }

            try
            {
                // Exceptions here and in reading the start status are caught, and activation goes
                // on with the field left as it was.
                _testSpecification = await _testSpecificationProvider.GetSpecification(cancellationToken);
            }
            catch (Exception)
            {
            }

            try
            {
                _balanceStartStatus = await RecordHelper.GetBalanceStatusAtStartAsync(_modularBalance, cancellationToken);
            }
            catch (Exception)
            {
            }

            await base.OnActivateAsync(cancellationToken);
        }

        /// <inheritdoc />
        public override async Task Finish()
        {
            // Reads the end status first so CreateRecord can append both status parts; then the
            // record is written, State becomes Finished and completion is raised.
            _balanceEndStatus = await RecordHelper.GetBalanceStatusAtEndAsync(_modularBalance, CancellationTokenSource.Token);
            CreateRecord();
            State = ChecklistActivityState.Finished;
            RaiseCompleted();
        }

        /// <summary>
        /// Polls the display unit every 500 ms until it matches DsmUnit or CancellationTokenSource
        /// is cancelled; the passed token governs each read and delay.
        /// </summary>
        private async Task WaitForCorrectUnitAsync(CancellationToken cancellationToken)
        {
            while (CancellationTokenSource.Token.IsCancellationRequested == false && await _modularBalance.GetDisplayUnitAsync(cancellationToken) != DsmUnit)
            {
                await Task.Delay(500, cancellationToken);
            }
        }
 
        /// <summary>
        /// One check of the display unit against DsmUnit, without waiting.
        /// </summary>
        private async Task<bool> BalanceUnitIsDsmUnitAsync(CancellationToken cancellationToken)
        {
            var unit = await _modularBalance.GetDisplayUnitAsync(cancellationToken);
            return unit == DsmUnit;
        }

        /// <inheritdoc />
        protected override void CreateRecord()
        {
            // The record holds start and end status, then fitted values keyed Value 0 to Value 7,
            // then readings keyed from Value 0 upward, all in invariant culture. Exceptions are
            // caught and not passed on.
            try
            {
                _recordService.StartRecord(GetType().FullName);
                _recordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
                _recordService.AppendPart(_balanceStartStatus);
                _recordService.AppendPart(_balanceEndStatus);

                var result = new FormattedResult();
                result.AppendTitle(new Title {Key = "Balance:CalculatedXpCommandValues"});

                var i = 0;
                foreach (double resMatlabValues in _blockSevenMatlabValues)
                {
                    result.AppendParameter(new ParameterWithFixedWidth()
                        {
                            Key = "Value " + i, Value = resMatlabValues.ToString(CultureInfo.InvariantCulture)
                        }

                    );
                    i++;
                }

                result.AppendTitle(new Title {Key = "Balance:BlockSevenValues"});
                i = 0;
                foreach (double xpValues in _blockSevenWeightValues)
                {
                    result.AppendParameter(new ParameterWithFixedWidth()
                        {
                            Key = "Value " + i, Value = xpValues.ToString(CultureInfo.InvariantCulture)
                        }
                    );
                    i++;
                }


                _recordService.AppendPart(result);
                _recordService.FinishRecord(null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds a native rows×1 array holding the collected readings and returns the native
        /// descriptor pointer. That pointer is handed to the native code as the array pointer.
        /// </summary>
        private static IntPtr argInit_Unboundedx1_real_T()
        {
            var ptrNative = emxCreate_real_T(_blockSevenWeightValues.Count, 1);
            // The structure is a managed copy whose data field points at the native buffer from
            // emxCreate_real_T. Marshal.Copy therefore writes the readings there directly; with 17
            // readings, 17 doubles are copied.
            var emxArray = Marshal.PtrToStructure<emxArray_real_T>(ptrNative);
            _logger.Debug("Gesammelte Werte");
            foreach (double d in _blockSevenWeightValues)
            {
                _logger.Debug(d.ToString(CultureInfo.InvariantCulture));
            }

            double[] delArray = _blockSevenWeightValues.ToArray();
            Marshal.Copy(delArray, 0, emxArray.data, delArray.Length);
            var ptrEmxArray = ptrNative;
            // Writes the copied structure back over the native descriptor; fDeleteOld is false, so
            // nothing is freed first.
            Marshal.StructureToPtr(emxArray, ptrEmxArray, false);
            return ptrEmxArray;
        }

        private static bool main_LSLinLars()
        {
            IntPtr win;
            double modelFlag;
            const double wstd = 0.0001;
            // The native call overwrites status through ref, and only a returned 0 counts as a
            // fit.
            double status = 0.0;
            // On a fit (status 0) the native routine fills exactly eight result values; all eight
            // are appended to the write list, which is written only after a fit.
            double[] xp0207 = new double[8];
            char[] msg = new char[100];
            int[] sz = new int[2];
            // Unmanaged buffer for the native message, sized from the 100-element char array.
            IntPtr ptrMsg = Marshal.AllocHGlobal(msg.Length * Marshal.SizeOf((msg[0])));
            win = argInit_Unboundedx1_real_T();
            modelFlag = 4;
            LSLinLarsMsg(win, modelFlag, wstd, xp0207, ref status, ptrMsg, sz);
            _logger.Debug("MatlabStatus");
            _logger.Debug(status);
            try
            {
                // sz[1] gives the message length; any exception while reading the text is ignored,
                // so the fit result never depends on the message.
                string msgOut = Marshal.PtrToStringAnsi(ptrMsg, sz[1]);
                _logger.Debug("MatlabMessage");
                _logger.Debug(msgOut);
            }
            catch
            {
                // ignored
            }

            foreach (double xp in xp0207)
            {
                _blockSevenMatlabValues.Add(xp);
            }

            // Releases the native input array built by argInit_Unboundedx1_real_T once the call
            // has returned.
            emxDestroyArray_real_T(win);
            return status == 0;
        }
    }

}
