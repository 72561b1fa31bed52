/*
 * Reads a device's current serial number, lets a new one be edited and validated, then writes it
 * to the peripheral, restarts the device and records the result. Activation loads the current
 * serial from the peripheral and fills both the editable copy and the stored copy from the core
 * context's device serial. Validation runs inside the NewDeviceSerialNumber setter and throws on
 * bad input. Finish moves State from Editing or Error through Loading to Finished, or back to
 * Error on failure, and HasUnsavedData compares the edited value with the stored copy.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using BalanceProperties = PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.SerialNumber
{
    public class SerialNumberActivity : Activity.BaseActivity
    {
        #region Private Fields

        /// <summary>
        /// Maximum serial length: a 13-character value is rejected before the pattern check runs.
        /// </summary>
        private const int MaxCharacterLimit = 12;
        /// <summary>
        /// Matches an empty string, or one or more letters, digits, underscores or hyphens. It is
        /// applied case-insensitively, so "ab-12" passes while "AB 12" fails on the space.
        /// </summary>
        private const string LettersAndNumbersOnly = "^$|^[A-Z0-9_-]+$";
        /// <summary>
        /// The same key names both the record title and the parameter that carries the new serial.
        /// </summary>
        private const string SerialNumberKey = "Balance:SerialNumber";

        private readonly ICore _core;
        private readonly IPeripheralInstrumentData _peripheralInstrumentData;
        private readonly IRecordService _recordService;
        private SerialNumberState _state;
        /// <summary>
        /// Baseline copy set on activation; HasUnsavedData compares the edited value against it.
        /// </summary>
        private string _storedNewDeviceSerialNumber;
        private string _currentDeviceSerialNumber;

        #endregion Private Fields

        #region Public Properties

        public override string Name => BalanceProperties.Text.SerialNumber;

        public SerialNumberState State
        {
            get { return _state; }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public bool IsModularBalance { get; }

        public bool IsCompactBalance { get; }
        #endregion Public Properties

        #region Constructors

        private string _newDeviceSerialNumber = "";
        public SerialNumberActivity(ICore core, IPeripheralInstrumentData peripheralInstrumentData, IRecordService recordService)
        {
            _core = core;
            _peripheralInstrumentData = peripheralInstrumentData;
            _recordService = recordService;

            // Both are getter-only and set only here: the activity always reports a compact
            // balance, never a modular one.
            IsModularBalance = false;
            IsCompactBalance = true;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Gets or sets the store new device serial number.
        /// </summary>
        /// <value>
        /// The store new device serial number.
        /// </value>
        public string StoredNewDeviceSerialNumber
        {
            get { return _storedNewDeviceSerialNumber; }
            // Raises a change on every assignment, even when the new value equals the old one,
            // unlike the other setters in this class.
            set
            {
                _storedNewDeviceSerialNumber = value;
                RaisePropertyChanged(nameof(StoredNewDeviceSerialNumber));
            }
        }
        /// <summary>
        /// Gets or sets the new device serial number.
        /// </summary>
        /// <value>
        /// The new device serial number.
        /// </value>
        public string NewDeviceSerialNumber
        {
            get { return _newDeviceSerialNumber; }
            set
            {
                // Validation runs before the equality check, so an invalid value throws
                // ArgumentException and leaves the field and its notification untouched; a null
                // value fails as soon as Length is read.
                CheckSerialNumber(value);
                if (value != _newDeviceSerialNumber)
                {
                    _newDeviceSerialNumber = value;
                    RaisePropertyChanged(nameof(NewDeviceSerialNumber));
                }
            }
        }

        /// <summary>
        /// Gets or sets the current device serial number.
        /// </summary>
        /// <value>
        /// The current device serial number.
        /// </value>
        public string CurrentDeviceSerialNumber
        {
            get { return _currentDeviceSerialNumber; }
            set
            {
                if (value != _currentDeviceSerialNumber)
                {
                    _currentDeviceSerialNumber = value;
                    RaisePropertyChanged(nameof(CurrentDeviceSerialNumber));
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Checks the serial number.
        /// </summary>
        /// <param name="serialNumber">The serial number.</param>
        /// <exception cref="ArgumentException">
        /// </exception>
        private static void CheckSerialNumber(string serialNumber)
        {
            //Dont allow empty fields or over 12 characters
            if (serialNumber.Length > MaxCharacterLimit)
            {
                throw new ArgumentException(string.Format(BalanceProperties.Text.ArgumentExceptionMaxCharacters, MaxCharacterLimit));
            }

            // An empty string is rejected here, so the pattern's empty alternative never admits a
            // value.
            if (serialNumber.Length < 1)
            {
                throw new ArgumentException(string.Format(BalanceProperties.Text.ArgumentExceptionEmptyFieldNotAllowed));
            }
            // Runs last, after both length checks. For example, "SN_01" passes, while "SN#01"
            // throws with the letters-and-numbers message.
            if (!new Regex(LettersAndNumbersOnly, RegexOptions.IgnoreCase).IsMatch(serialNumber))
            {
                throw new ArgumentException(BalanceProperties.Text.OnlyLettersAndNumbersPlus);
            }

        }

        /// <summary>
        /// Reads the current serial from the peripheral, then fills the editable and stored copies
        /// from the core context's device serial. If that serial fails validation, the
        /// ArgumentException is ignored: CurrentDeviceSerialNumber is already set, but the new and
        /// stored copies keep their previous values. A connector failure becomes
        /// ConnectionRequiredException, and any other failure is rethrown wrapped with the
        /// instrument-busy message.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                var serialNumber = await _peripheralInstrumentData.GetSerialNumberAsync(cancellationToken);
                CurrentDeviceSerialNumber = serialNumber;
                NewDeviceSerialNumber = _core.Context.DsmDevice.SerialNumber;
                StoredNewDeviceSerialNumber = _core.Context.DsmDevice.SerialNumber;
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (ArgumentException)
            {
                //Ignore since this should not happen at this point in the procedure.
            }
            catch (Exception e)
            {
                throw new Exception(BalanceProperties.Text.InstrumentBusyInstruction, e);
            }
        }


        /// <summary>
        /// Finishes this instance.
        /// </summary>
        /// <exception cref="System.InvalidOperationException"></exception>
        public async Task Finish()
        {
            // Finish is valid only from Editing or Error, which also allows a failed attempt to be
            // retried; any other state throws before State is changed.
            if (State != SerialNumberState.Editing && State != SerialNumberState.Error)
                throw new InvalidOperationException();

            // Loading is set before the device calls, so the view model shows the download
            // instruction and disables both editing and proceeding.
            State = SerialNumberState.Loading;

            try
            {
                // CurrentTask holds each device operation in turn. The serial is written first and
                // the device is restarted afterwards, both with the activity's cancellation token.
                CurrentTask = _peripheralInstrumentData.SetSerialNumberAsync(NewDeviceSerialNumber, CancellationTokenSource.Token);
                await CurrentTask;

                CurrentTask = _peripheralInstrumentData.RestartAsync(CancellationTokenSource.Token);
                await CurrentTask;
                // The record is built only after both device calls succeed; it carries the
                // serial-number key as its title and the new serial as its parameter value.
                var formattedResult = new FormattedResult();
                formattedResult.AppendTitle(new Title { Key = SerialNumberKey });
                formattedResult.AppendParameter(new Parameter { Key = SerialNumberKey, Value = NewDeviceSerialNumber });

                // Start, append and finish run in this order, and the record is named with this
                // class's full type name.
                _recordService.StartRecord(GetType().FullName);
                _recordService.AppendPart(formattedResult);
                _recordService.FinishRecord(null);

                // Result and State are set before RaiseCompleted, so listeners see the final
                // values.
                Result = ExecutorResult.Success;
                State = SerialNumberState.Finished;
                RaiseCompleted();
            }
            catch (Exception)//not picking any specific exception, when any exceptoion is coming this shoud be in ERROR state son can complete succesfully 
            {
                // Any failure, including one from the record service, leaves the activity in
                // Error, from which Finish may be called again; the exception is not rethrown.
                State = SerialNumberState.Error;
            }
        }

        /// <summary>
        /// True in any state other than Editing or Finished, or when the edited serial differs from
        /// the stored one. For example, Editing with stored "A1" and new "A2" gives true, while
        /// Finished with both at "A1" gives false.
        /// </summary>
        public override bool HasUnsavedData => (State != SerialNumberState.Editing && State != SerialNumberState.Finished) ||
                                               StoredNewDeviceSerialNumber != NewDeviceSerialNumber;

        #endregion Private Methods
    }
}
