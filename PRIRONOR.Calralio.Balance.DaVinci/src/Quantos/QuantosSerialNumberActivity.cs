/*
 * Reads the serial numbers of two devices from the balance over SICS, lets the operator edit them,
 * then validates them and writes them back, logging the written values in a record.
 * OnActivateAsync reads the current Q3 number, asks whether an auto sampler is fitted, and only
 * then reads the QS30 number. OnActivatedAsync copies both numbers into the editable properties
 * and enters EditState. Proceed is the only path that writes: it moves between EditState and
 * ErrorState, and on success it sets FinishedState and completes the activity. Every read and
 * write uses the XM1104 command with a device id as its first argument.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    ///     Represents the activity to set the serial number of a balance
    /// </summary>
    public class QuantosSerialNumberActivity : BaseActivity
    {
        /// <summary>
        /// Used only to ask whether an auto sampler is fitted.
        /// </summary>
        private readonly IModularBalance _modularBalance;
        private readonly ISicsClient _sicsClient;
        /// <summary>
        /// Device ids sent as the first XM1104 argument; the Q3 id is always used, the QS30 id only
        /// when HasSampleChanger is true.
        /// </summary>
        private const int Q3Id = 6;
        private const int QS30Id = 8;
        private readonly IRecordService _recordService;
        /// <summary>
        /// Set in OnActivateAsync and read later by Proceed, CreateRecord and the view model; it
        /// keeps its default of false if activation fails before the query.
        /// </summary>
        public bool HasSampleChanger;

        /// <summary>
        /// Apart from the initial InitializeState, the shown code enters only EditState, ErrorState
        /// and FinishedState; Proceed throws for any state other than EditState and ErrorState.
        /// </summary>
        public enum QuantosSetSerialNumberState
        {
            ReadyState,
            ErrorState,
            FinishedState,
            ReadyToFinishState,
            InitializeState,
            EditState
        }

        public QuantosSetSerialNumberState ActQuantosSetSerialNumberState
        {
            get { return _actQuantosSetSerialNumberState; }
            // Raises PropertyChanged on every assignment, even for an unchanged value, and the
            // view model's handler reacts to each such event.
            set
            {
                _actQuantosSetSerialNumberState = value;
                RaisePropertyChanged(nameof(ActQuantosSetSerialNumberState));
            }
        }
        private readonly I14Reader _i14Reader;


        private QuantosSetSerialNumberState _actQuantosSetSerialNumberState = QuantosSetSerialNumberState.InitializeState;
        private string _newQ3SerialNumber;
        private string _newQS30SerialNumber;

        /// <summary>
        ///     Instantiates a new activity to set the serial number of a balance.
        /// </summary>
        public QuantosSerialNumberActivity(IModularBalance modularBalance, IRecordService recordService, ISicsClient sicsClient, I14Reader i14Reader)
        {
            _sicsClient = sicsClient;
            _i14Reader = i14Reader;
            _modularBalance = modularBalance;
            _recordService = recordService;
        }

        /// <inheritdoc />
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // A ConnectorException becomes ConnectionRequiredException, and an ArgumentException
            // is swallowed so activation continues with whatever was read. Any other failure is
            // rethrown, wrapped with the instrument-busy text.
            try
            {
                await GetQ3SerialNumberAsync(cancellationToken);
                // Queried after the Q3 read, so a failed Q3 read leaves HasSampleChanger false.
                HasSampleChanger = await _modularBalance.HasAutoSampler(cancellationToken);
                if (HasSampleChanger)
                {
                    await GetQS3SerialNumberAsync(cancellationToken);
                }
            }

            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (ArgumentException)
            {
            }

            catch (Exception ex)
            {
                throw new Exception(Text.InstrumentBusyInstruction, ex);
            }
        }

        /// <inheritdoc />
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Assigning through the setters raises PropertyChanged and runs CheckSerialNumber, so
            // an empty current Q3 value throws ArgumentException here after it has been stored,
            // while an empty QS30 value is accepted.
            NewQ3SerialNumber = CurrentQ3SerialNumber;
            NewQS30SerialNumber = CurrentQS30SerialNumber;
            ActQuantosSetSerialNumberState = QuantosSetSerialNumberState.EditState;
            await Task.FromResult(0);
        }

        public async Task Proceed()
        {
            switch (ActQuantosSetSerialNumberState)
            {
                // Leaving the error screen returns to editing without sending anything to the
                // device.
                case QuantosSetSerialNumberState.ErrorState:
                    ActQuantosSetSerialNumberState = QuantosSetSerialNumberState.EditState;
                    break;
                case QuantosSetSerialNumberState.EditState:
                    try
                    {
                        // The setters keep a refused entry, so both are checked again before
                        // anything is written.
                        CheckSerialNumber(NewQ3SerialNumber);
                        CheckSerialNumber(NewQS30SerialNumber, true);
                        // Q3 is written before QS30, so if the QS30 write fails, the Q3 number has
                        // already changed on the device while the state still goes to ErrorState.
                        await SetQ3SerialNumberAsync(CancellationTokenSource.Token);

                        if (HasSampleChanger)
                        {
                            // A null entry becomes an empty string before writing;
                            // CheckSerialNumber accepts an empty value only for QS30.
                            if (string.IsNullOrEmpty(NewQS30SerialNumber))
                                NewQS30SerialNumber = "";

                            await SetQs30SerialNumberAsync(CancellationTokenSource.Token);
                        }
                        // Makes the I14 reader fetch parameters again through the same SICS client
                        // after the writes; a failure here also ends in ErrorState with no record.
                        await _i14Reader.ForceGetParameterAsync(_sicsClient, CancellationTokenSource.Token);

                        // The record, Success and completion happen only after every write and the
                        // reread have succeeded.
                        ActQuantosSetSerialNumberState = QuantosSetSerialNumberState.FinishedState;
                        CreateRecord();
                        Result = ExecutorResult.Success;
                        RaiseCompleted();
                    }
                    catch (Exception)
                    {
                        // Any failure, including validation, a command timeout or cancellation,
                        // lands in ErrorState, and the exception is not rethrown.
                        ActQuantosSetSerialNumberState = QuantosSetSerialNumberState.ErrorState;
                    }
                    break;
                default:
                    // ReadyState, InitializeState, ReadyToFinishState and FinishedState all throw
                    // here.
                    throw new ArgumentOutOfRangeException();
            }
        }
        public string CurrentQ3SerialNumber { get; private set; }
        public string NewQ3SerialNumber
        {
            get { return _newQ3SerialNumber; }
            set
            {
                _newQ3SerialNumber = value;
                RaisePropertyChanged(nameof(NewQ3SerialNumber));
                // Validation runs after the value is stored and the change is raised, and its
                // ArgumentException then propagates out of the setter.
                CheckSerialNumber(value);
            }
        }
        public string CurrentQS30SerialNumber { get; private set; }
        public string NewQS30SerialNumber
        {
            get { return _newQS30SerialNumber; }
            set
            {
                _newQS30SerialNumber = value;
                RaisePropertyChanged(nameof(NewQS30SerialNumber));
                // Passes emptyIsOkay, so the QS30 field may be cleared.
                CheckSerialNumber(value, true);
            }
        }
        /// <summary>
        /// The rules are: empty is rejected unless emptyIsOkay, the value may have at most 12
        /// characters, and only letters, digits, underscore and hyphen in either case are allowed.
        /// For example, "ab-12_C" passes, "AB 12" fails the pattern on the space, and a
        /// 13-character entry fails the length check before the pattern is tried.
        /// </summary>
        private static void CheckSerialNumber(string serialNumber, bool emptyIsOkay = false)
        {
            if (string.IsNullOrEmpty(serialNumber) && emptyIsOkay)
                return;
            if (string.IsNullOrEmpty(serialNumber))
                throw new ArgumentException(string.Format(Text.ArgumentExceptionMinCharacters, 1));

            if (serialNumber.Length > 12)
                throw new ArgumentException(string.Format(Text.ArgumentExceptionMaxCharacters, 12));

            var regex = new Regex(@"^$|^[A-Z0-9_-]+$", RegexOptions.IgnoreCase);
            if (!regex.IsMatch(serialNumber))
                throw new ArgumentException(Text.OnlyLettersAndNumbersPlus);
        }
        private async Task SetQ3SerialNumberAsync(CancellationToken cancellationToken)
        {
            await SetNewValue(Q3Id, NewQ3SerialNumber, cancellationToken);
        }

        private async Task SetQs30SerialNumberAsync(CancellationToken cancellationToken)
        {
            await SetNewValue(QS30Id, NewQS30SerialNumber, cancellationToken);
        }

        private async Task GetQ3SerialNumberAsync(CancellationToken cancellationToken)
        {
            var answer = await GetActValue(Q3Id, cancellationToken);
            CurrentQ3SerialNumber = answer;
        }

        private async Task GetQS3SerialNumberAsync(CancellationToken cancellationToken)
        {
            var answer = await GetActValue(QS30Id, cancellationToken);
            CurrentQS30SerialNumber = answer;
        }
        private async Task SetNewValue(int deviceId, string actValue, CancellationToken cancellationToken)
        {
            var command = new Sics.StatusCommand(_sicsClient, "XM1104");
            // Sends XM1104 with the device id and the new value under a 3000 ms timeout; no reply
            // content is read.
            command.TimeoutMs = 3000;
            await command
                .AddArgument(deviceId)
                .AddArgument(actValue)
                .ExecuteAsync(cancellationToken, waitForIdle: true);
        }

        /// <summary>
        /// Reads with XM1104 and only the device id. The reply must split into exactly three fields
        /// and the third is returned, so a two- or four-field reply throws
        /// ResponseParsingException; the result stays empty if the callback never runs.
        /// </summary>
        private async Task<string> GetActValue(int deviceId, CancellationToken cancellationToken)
        {
            string actValue = "";
            await new Sics.ListReadCommand(_sicsClient, (data) =>
            {
                if (data.Count != 3)
                    throw new ResponseParsingException();

                actValue = data[2];
            }, "XM1104")
                .AddArgument(deviceId)
                .ExecuteAsync(cancellationToken, waitForIdle: true);
            return actValue;
        }

        /// <inheritdoc />
        public override string Name { get { return DaVinciText.LoadQuantosDevicesSerialNumber; } }
        /// <inheritdoc />
        public override bool HasUnsavedData => NewQS30SerialNumber != CurrentQS30SerialNumber ||
                    NewQ3SerialNumber != CurrentQ3SerialNumber;
        /// <summary>
        /// Builds one record with a title and the Q3 number, adding the QS30 number only when a
        /// sample changer exists, and tags it with the activity's full type name. StartRecord,
        /// AppendPart and FinishRecord run in that order.
        /// </summary>
        private void CreateRecord()
        {
            var result = new FormattedResult();
            result.AppendTitle(new Title { Key = "Balance:SerialNumberTitle" });
            result.AppendParameter(new Parameter() { Key = "DaVinci:Q3SerialNumber", Value = NewQ3SerialNumber});
            if (HasSampleChanger)
            {
                result.AppendParameter(new Parameter() { Key = "DaVinci:QS3SerialNumber", Value = NewQS30SerialNumber });
            }

            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(result);
            _recordService.FinishRecord();
        }
    }
}
