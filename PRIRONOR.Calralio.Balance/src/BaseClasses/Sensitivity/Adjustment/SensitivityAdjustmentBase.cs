namespace PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment
{
    using PRIRONOR.Calralio.Balance.Weighing;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public abstract class SensitivityAdjustmentBase : ObservableObject, ISensitivityAdjustmentBase, ISharedExtension
    {
        private SensitivityAdjustmentState _state;
        private readonly IBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        public string ResultString { get; set; } = string.Empty;
        public virtual bool HasResult { get { return true; } }
        public abstract Task Execute(CancellationToken cancellationToken);
        public abstract Task EnsureModeAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Current state
        /// </summary>
        public SensitivityAdjustmentState State
        {
            get { return _state; }
            set
            {
                // No equality check, so every assignment raises PropertyChanged, even for the same
                // value; the activity's UpdateStepLog filters repeats through _lastState.
                _state = value;
                RaisePropertyChanged(() => State);
            }
        }

        /// <summary>
        /// The IBalance
        /// </summary>
        protected IBalance Balance {  get { return _balance; } }

        /// <summary>
        /// The current balancemode
        /// </summary>
        protected IBalanceModeManager BalanceModeManager { get { return _balanceModeManager;} }

        public ExecutorResult Result { get; protected set; }

        private EErrorType _typeOfError;

        /// <summary>
        /// return wich error
        /// </summary>
        /// <returns></returns>
        public EErrorType ErrorType()
        {
            // Exposed as a method and set through the write-only TypeOfError, so only derived
            // classes can change it.
            return _typeOfError;
        }

        /// <summary>
        /// Type of error
        /// </summary>
        protected EErrorType TypeOfError
        {
            set { _typeOfError = value; }
        }

        /// <summary>
        /// Gets auto-property
        /// </summary>
        public Weight ReferenceWeight { get; set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public SensitivityAdjustmentBase(IBalance balance, IBalanceModeManager balanceModeManager)
        {
            if (balance == null) throw new ArgumentNullException("balance");
            if (balanceModeManager == null) throw new ArgumentNullException("balanceModeManager");
            _balanceModeManager = balanceModeManager;
            _balance = balance;

        }

        /// <summary>
        /// new response on result
        /// </summary>
        /// <param name="data"></param>
        protected virtual void OnNewResponse(IReadOnlyList<string> data)
        {
            //R:0/1/2/3/4/5;0/4 Autocal/Extcal ref/Extcal G/Extcal A/MC A/Monitoring check	0 = (GPS/LARS standard) 1 = (GPS) 
            //	2 = (GWP) 3 = (GLP) 4 = GDP)		PAE	M.Ax./ ID code Measured value	Option legic
            //C:(+++883.9466 g)	Calibration results output with deviation from target value (in case of manual	
            //	calibration with known calibration weight, see coding custom-specific calibration procedure), 	
            //	Output triggered by “¨CR1000¨“, “¨CR2000¨“, “¨CR4000 ¨“, “¨CR4000 1¨“ or ¨CR2800 1¨

            //D:(??)  only debug info

            switch (data[(int)EIndexAdjustmentResult.Indentifier])
            {
                case "C":
                    // The delta is kept as the raw reply text; the activity later swaps the
                    // decimal separator and adds " %".
                    ResultString = data[(int)EIndexAdjustmentResult.DeltaValue];
                    State = SensitivityAdjustmentState.TakingMeasurement;
                    break;
                case "D":
                    State = SensitivityAdjustmentState.TakingMeasurement;
                    break;
                case "R":
                    switch (data[(int)EIndexAdjustmentResult.OddEven])
                    {
                        // Checked before the parity rule: "1" with an empty Pae field asks for the
                        // internal weight, not ActivateAdjustment.
                        case "1" when data[(int)EIndexAdjustmentResult.Pae] == string.Empty:
                            //Indicates weigting mode IntCal or CoC please prompt for weight
                            State = SensitivityAdjustmentState.PushInternalWeight;
                            break;
                        default:
                            // int.Parse throws FormatException on a non-numeric field. Even codes
                            // with empty Pae go to printing, otherwise to success; odd codes with
                            // empty Pae activate adjustment, otherwise ask for an external weight,
                            // e.g. "3" with a value becomes PushExternalWeight.
                            if (int.Parse(data[(int)EIndexAdjustmentResult.OddEven]) % 2 == 0)
                                State = data[(int)EIndexAdjustmentResult.Pae] == string.Empty ? SensitivityAdjustmentState.ActivatePrinting : SensitivityAdjustmentState.CalibrationSucceed;
                            else
                                State = data[(int)EIndexAdjustmentResult.Pae] == string.Empty ? SensitivityAdjustmentState.ActivateAdjustment : SensitivityAdjustmentState.PushExternalWeight;
                            break;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The answer lines of the last calibration command.
        /// </summary>
        protected List<IReadOnlyList<string>> CalibrationData { get; } = new List<IReadOnlyList<string>>();

        /// <summary>
        /// Whether the balance took the new sensitivity in the last calibration.
        /// </summary>
        protected bool Calibrated { get; private set; }

        /// <summary>
        /// Whether a calibration whose deviation the balance reports is accepted as it is.
        /// </summary>
        protected bool CalibrationTolerate { get; set; }

        /// <summary>
        /// The sensitivity factor the linearity starts from in the next calibration; null when cleared.
        /// </summary>
        protected decimal? LinearitySensitivityNew { get; private set; }

        protected void SetCalibrated(bool calibrated)
        {
            Calibrated = calibrated;
        }

        protected void ClearLinearitySensitivityNew()
        {
            LinearitySensitivityNew = null;
        }

        protected void UpdateLinearitySensitivityNew(decimal sensitivity)
        {
            LinearitySensitivityNew = sensitivity;
        }

        /// <summary>
        /// Sends a calibration command (request code and arguments in one line), hands every answer
        /// line the filter accepts to OnNewResponse and keeps it in data, then works out the result:
        /// the balance took the calibration when its last "R" line carries an even code. A line the
        /// filter refuses fails the command; an error status of the balance fails the calibration.
        /// </summary>
        protected async Task SendCommandGetDataAndRecalc(PRIRONOR.Calralio.Sics.ISicsClient sicsClient, string command, IList<IReadOnlyList<string>> data,
            Func<IReadOnlyList<string>, bool> isValidLine, CancellationToken cancellationToken, int timeoutMs = 100000)
        {
            Result = ExecutorResult.InProgress;
            ResultString = string.Empty;
            TypeOfError = EErrorType.None;
            data.Clear();

            int blank = command.IndexOf(' ');
            var sicsCommand = new PRIRONOR.Calralio.Sics.ListReadCommand(sicsClient, line =>
            {
                if (!isValidLine(line))
                {
                    throw new PRIRONOR.Calralio.Sics.ResponseParsingException();
                }
                data.Add(line);
                OnNewResponse(line);
            }, blank < 0 ? command : command.Substring(0, blank)) { TimeoutMs = timeoutMs };
            if (blank >= 0)
            {
                sicsCommand.AddArgumentNoQuotes(command.Substring(blank));
            }

            try
            {
                await sicsCommand.ExecuteAsync(cancellationToken);
            }
            catch (PRIRONOR.Calralio.Sics.CommandFailedException)
            {
                TypeOfError = EErrorType.Failed;
                Result = ExecutorResult.Failed;
                return;
            }

            IReadOnlyList<string> last = null;
            foreach (var line in data)
            {
                if (line.Count > (int)EIndexAdjustmentResult.OddEven && line[(int)EIndexAdjustmentResult.Indentifier] == "R")
                {
                    last = line;
                }
            }
            SetCalibrated(last != null && int.TryParse(last[(int)EIndexAdjustmentResult.OddEven], out int code) && code % 2 == 0);
            TypeOfError = Calibrated ? EErrorType.None : EErrorType.Failed;
            Result = Calibrated ? ExecutorResult.Passed : ExecutorResult.Failed;
        }

        /// <summary>
        ///     Must this adjustment display measurements to the user
        ///     Default value is true
        /// </summary>
        public virtual bool ShowMeasurements { get { return true; } }
    }
}
