/*
 * Runs a level-sensitivity adjustment on a balance by sending one list-read command through the
 * SICS client and turning its outcome into an ExecutorResult and an EErrorType. Execute clears the
 * previous outcome, awaits the command, and the command passes each response line to
 * OnNewResponse, which only checks the line's shape. When the command fails, the exception message
 * selects the error type and result. State and ReferenceWeight are kept for callers and are not
 * changed by this class, and ResultString is only cleared here.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity
{
    public class LevelSensitivityAdjustment : ObservableObject, ILevelSensitivityAdjustment
    {
        #region Fields

        /// <summary>
        /// Written only through the State setter, so every change is announced.
        /// </summary>
        private LevelSensitivityAdjustmentState _state;
        private readonly IBalance _balance;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly ISicsClient _sicsClient;
        /// <summary>
        /// Written through the set-only TypeOfError and read through ErrorType(); reset to None at
        /// the start of every Execute.
        /// </summary>
        private EErrorType _typeOfError;

        #endregion

        #region Properties

        /// <summary>
        /// Derived classes may override this; here it is fixed to true.
        /// </summary>
        public virtual bool HasResult => true;

        public LevelSensitivityAdjustmentState State
        {
            get { return _state; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                _state = value;
                RaisePropertyChanged("State");
            }
        }

        protected IBalance Balance => _balance;

        protected IBalanceModeManager BalanceModeManager => _balanceModeManager;


        public ExecutorResult Result { get; protected set; }

        public EErrorType ErrorType()
        {
            return _typeOfError;
        }

        protected EErrorType TypeOfError
        {
            set { _typeOfError = value; }
        }

        public Weight ReferenceWeight { get; set; }

        public virtual bool ShowMeasurements => true;

        public string ResultString { get; set; } = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// All three dependencies are required, and a null one throws ArgumentNullException naming
        /// that parameter. The balance and mode manager are only exposed to derived classes, while
        /// Execute uses the SICS client.
        /// </summary>
        public LevelSensitivityAdjustment(ISicsClient sicsClient, IBalance balance, IBalanceModeManager balanceModeManager)
        {
            if (balance == null)
            {
                throw new ArgumentNullException("balance");
            }
            if (balanceModeManager == null)
            {
                throw new ArgumentNullException("balanceModeManager");
            }
            if (sicsClient == null)
            {
                throw new ArgumentNullException("sicsClient");
            }
            _balance = balance;
            _balanceModeManager = balanceModeManager;
            _sicsClient = sicsClient;
        }

        #endregion

        #region Public Methods

        public async Task Execute(CancellationToken cancellationToken)
        {
            // Clears the last run's outcome, so a run that throws on an unmapped failure leaves
            // Result at None rather than a stale value.
            Result = ExecutorResult.None;
            ResultString = string.Empty;
            TypeOfError = EErrorType.None;
            try
            {
                // The command hands each response line to OnNewResponse, and the 100000 ms timeout
                // allows up to 100 seconds for the balance to finish.
                await new ListReadCommand(_sicsClient, OnNewResponse, "XP0602")
                {
                    TimeoutMs = 100000 
                }.ExecuteAsync(cancellationToken);
                // Reached only when the command completes without throwing.
                Result = ExecutorResult.Success;
            }
            catch (CommandFailedException e)
            {
                // The failure code arrives as the exception message. A timeout maps to Failed, a
                // cancel maps to Cancel, and codes 2 to 5 map to Aborted, each with its own error
                // type.
                switch (e.Message)
                {
                    case "0": //FAIL_TIMEOUT
                        TypeOfError = EErrorType.TimeOut;
                        Result = ExecutorResult.Failed;
                        break;
                    case "1": //FAIL_CANCEL
                        TypeOfError = EErrorType.Cancel;
                        Result = ExecutorResult.Cancel;
                        break;
                    case "2": //FAIL_BUILTIN_WEIGHT_NOT_SUPPORTED
                        TypeOfError = EErrorType.BuiltinWeightNotSupported;
                        Result = ExecutorResult.Aborted;
                        break;
                    case "3": //FAIL_ADJUSTMENT_NOT_AVAILABLE
                        TypeOfError = EErrorType.AdjustmentNotAvailable;
                        Result = ExecutorResult.Aborted;
                        break;
                    case "4": //FAIL_CAL_NOT_LOADED
                        TypeOfError = EErrorType.CalibrationAdjustmentLoadError;
                        Result = ExecutorResult.Aborted;
                        break;
                    case "5": //FAIL_BUSY
                        TypeOfError = EErrorType.Busy;
                        Result = ExecutorResult.Aborted;
                        break;
                    default:
                        // A message with this prefix maps to the generic Failed error; any other
                        // message is rethrown as ArgumentOutOfRangeException, with Result still
                        // None.
                        if (e.Message.StartsWith("Command failed with status I"))
                        {
                            TypeOfError = EErrorType.Failed;
                            Result = ExecutorResult.Aborted;
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                        break;
                }
            }
        }
        #endregion
        #region Private Methods
        protected void OnNewResponse(IReadOnlyList<string> data)
        {
            // A one-field line marks the end of the list and is skipped.
            if (data.Count == 1)
            {
                // end of list
                return;
            }
            // Every other line must have exactly three fields, for example an id B followed by two
            // values; the second and third fields are not read here.
            if (data.Count != 3)
            {
                throw new ResponseParsingException();
            }

            // sics id
            string sicsId = data[0];
            // Only the id B is accepted; any other id throws ArgumentOutOfRangeException.
            switch (sicsId)
            {
                case "B":
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion
    }
}
