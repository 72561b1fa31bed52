/*
 * Activity for reading and changing the instrument's serial number. On activation it reads the
 * current serial from the instrument and preloads the editable MainSerialNumber from the device
 * context. Connector failures are mapped to ConnectionRequiredException and other failures to a
 * busy message. Finish writes the new serial, restarts the instrument, stores a record with the
 * bridge and terminal serials, and then completes the activity. HasUnsavedData compares the edited
 * value with the device context's serial.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex.SerialNumber
{
    public class SerialNumberActivity : BaseActivity
    {
        private readonly ICore _core;
        private readonly IPeripheralInstrumentData _peripheralInstrumentData;
        private readonly IRecordService _recordService;

        public override string Name { get { return PRIRONOR.Calralio.Balance.Properties.Text.SerialNumberTitle; } }

        private SerialNumberState _state;

        public SerialNumberState State { 
            get { return _state; } 
            set {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public bool IsModularBalance { get; }

        public bool IsCompactBalance { get; }

        public string CurrentMainSerialNumber { get; private set; }

        public string CurrentTerminalSerialNumber { get; private set; } = "";

        private string _mainSerialNumber = "";

        public string MainSerialNumber
        {
            get { return _mainSerialNumber; }
            set
            {
                // Validation runs before the equality check, so an invalid value throws and the
                // field keeps its previous value.
                CheckSerialNumber(value);

                if (value != _mainSerialNumber)
                {
                    _mainSerialNumber = value;    
                    RaisePropertyChanged("MainSerialNumber");
                }
            }
        }
        private string _terminalSerialNumber = "";

        public string TerminalSerialNumber {
            get { return _terminalSerialNumber; }
            set
            {
                if (value != _terminalSerialNumber)
                {
                    _terminalSerialNumber = value;
                    RaisePropertyChanged("TerminalSerialNumber");
                }
            }
        }

        /// <summary>
        /// A serial must be 1 to 12 characters long and use only letters, digits, underscores or
        /// hyphens, in either case. For example, "ab-12" passes, "" fails the length check, and "AB
        /// 12" fails the pattern.
        /// </summary>
        private static void CheckSerialNumber(string serialNumber)
        {
            if (serialNumber.Length > 12)
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.Balance.Properties.Text.ArgumentExceptionMaxCharacters, 12));

            if (serialNumber.Length < 1)
                throw new ArgumentException(PRIRONOR.Calralio.Balance.Properties.Text.ArgumentExceptionEmptyFieldNotAllowed);

            if (!new Regex(@"^$|^[A-Z0-9_-]+$", RegexOptions.IgnoreCase).IsMatch(serialNumber))
                throw new ArgumentException(PRIRONOR.Calralio.Balance.Properties.Text.OnlyLettersAndNumbersPlus);
        }
        public SerialNumberActivity(ICore core, IPeripheralInstrumentData peripheralInstrumentData,
            IRecordService recordService)
        {
            _core = core;
            _peripheralInstrumentData = peripheralInstrumentData;
            _recordService = recordService;
            // These values are fixed, so HasUnsavedData never compares terminal serial numbers.
            IsModularBalance = false;
            IsCompactBalance = true;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                CurrentMainSerialNumber = await _peripheralInstrumentData.GetSerialNumberAsync(cancellationToken);
                // If the device serial fails CheckSerialNumber, the ArgumentException is swallowed
                // below. MainSerialNumber then keeps its previous value, which is empty on the
                // first activation.
                MainSerialNumber = _core.Context.DsmDevice.SerialNumber;
            }
            catch (PRIRONOR.Calralio.Connector.ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (ArgumentException)
            { }
            catch (Exception ex)
            {
                throw new Exception(PRIRONOR.Calralio.Balance.Properties.Text.InstrumentBusyInstruction, ex);
            }
        }

        public async Task Finish()
        {
            // Finish may start only from Editing or Error; any other state throws
            // InvalidOperationException.
            if (State != SerialNumberState.Editing &&
                State != SerialNumberState.Error)
                throw new System.InvalidOperationException();

            State = SerialNumberState.Loading;

            // If SetSerialNumberAsync or RestartAsync throws, the exception propagates, State
            // stays Loading, and no record is written.
            CurrentTask = _peripheralInstrumentData.SetSerialNumberAsync(MainSerialNumber, CancellationTokenSource.Token);
            await CurrentTask;

            CurrentTask = _peripheralInstrumentData.RestartAsync(CancellationTokenSource.Token);
            await CurrentTask;

            var appendProcessInfoResult = new FormattedResult();
            appendProcessInfoResult.AppendTitle(new Title { Key = "Balance:SerialNumberTitle" });
            appendProcessInfoResult.AppendParameter(new Parameter {Key = "Balance:BridgeSerialNumber", Value = MainSerialNumber});
            appendProcessInfoResult.AppendParameter(new Parameter {Key = "Balance:TerminalSerialNumber", Value = TerminalSerialNumber});

            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(appendProcessInfoResult);
            // The serial number record is finished with a null task name.
            _recordService.FinishRecord(null);

            // Result is set before State and before the completion event, so listeners see the
            // success result when they react.
            Result = ExecutorResult.FinishedSuccessful;
            State = SerialNumberState.Finished;
            RaiseCompleted();
        }

        public override bool HasUnsavedData
        {
            get
            {
                // Returns false only in Editing or Finished when the edited serial equals the
                // device context's serial; for modular balances the terminal serials must also
                // match. Every other state counts as unsaved.
                if (State == SerialNumberState.Editing || State == SerialNumberState.Finished)
                    if (_core.Context.DsmDevice.SerialNumber == MainSerialNumber)
                        if (IsModularBalance)
                            return CurrentTerminalSerialNumber != TerminalSerialNumber;
                        else
                            return false;
                    else
                        return true;
                else return true;
            }
        }

        public void Close()
        {
            // Completes the activity without setting Result or State.
            RaiseCompleted();
        }
   }
}
