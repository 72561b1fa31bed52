/*
 * Decides whether a loaded command list is rewritten before it is sent to the balance, using three
 * flags that must all be set. OnInitializeDataModificationCheck sets the first two by querying the
 * balance through the SICS client. OpenFile sets the third from the file's commands after
 * base.OpenFile has filled _commandList. When all three hold, ModifyCellData filters, renames and
 * sorts _commandList in place. LoadDataToBalance then sends that list and writes a record that
 * includes a modification timestamp. The check must therefore run before OpenFile, or the first
 * flag stays false and the file is loaded unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Balance.Record;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.LoadCellData
{
    public class LoadCellDataBaseTigrisActivity : LoadCellDataBaseActivity
    {
        private readonly ISicsClient _sicsClient;

        /// <summary>
        /// The first and third flags start false, so no modification happens until the balance
        /// query and a file both set them.
        /// </summary>
        private bool _1stCellDataModificationCheck;
        /// <summary>
        /// Starts true and is cleared only when the XP0238 status query gives a syntax error; no
        /// shown code sets it back to true.
        /// </summary>
        private bool _2ndCellDataModificationCheck = true;
        private bool _3rdCellDataModificationCheck;

        public LoadCellDataBaseTigrisActivity(IArmService armService,
            ITextCommandManager textCommandManager, IBalance balance, IRecordService recordService,
            IBalanceModeManager balanceModeManager, IEventNotifier eventNotifier, ICore core, ISicsClient sicsClient)
            : base(armService, textCommandManager, balance, recordService, balanceModeManager, eventNotifier, core)
        {
            _sicsClient = sicsClient;
        }

        public override string Name => Properties.Text.LoadCellData;

        private bool IsCellDataModificationNeeded =>
            _1stCellDataModificationCheck && _2ndCellDataModificationCheck && _3rdCellDataModificationCheck;

        /// <summary>
        /// Gives direct access to the base class's command list; the setter replaces the list that
        /// OpenFile and LoadDataToBalance work on.
        /// </summary>
        public List<string> CommandList
        {
            get { return _commandList; }
            set { _commandList = value; }
        }

        protected virtual async Task OnInitializeDataModificationCheck(CancellationToken cancellationToken)
        {
            string answer =
                await new SingleStringReadCommand(_sicsClient, "XP0314").ExecuteAsync(cancellationToken);
            // The first flag holds only when the XP0314 answer starts with "LO."; if the read
            // throws, the exception reaches the caller and no flag changes.
            _1stCellDataModificationCheck = answer.StartsWith("LO.");

            try
            {
                // Only a SyntaxErrorException clears the second flag; a successful reply leaves it
                // as it was, and other exceptions reach the caller.
                await new StatusCommand(_sicsClient, "XP0238").ExecuteAsync(cancellationToken);
            }
            catch (SyntaxErrorException)
            {
                _2ndCellDataModificationCheck = false;
            }
        }

        protected override async Task TestAndSetCorrectBalanceMode(CancellationToken cancellationToken)
        {
            // The loop repeats until EnsureModeAsync returns; any exception other than
            // ConnectorException ends it and reaches the caller.
            while (true)
            {
                try
                {
                    await BalanceModeManager.EnsureModeAsync(
                        BalanceMode.SingleRange, SetActivityState, cancellationToken);
                    break;
                }
                catch (ConnectorException)
                {
                    // A core whose non-blocking command failed is disconnected first, then
                    // reconnected.
                    if (Core.CoreState == CoreState.NonBlockingInterfaceCommandFailed)
                        await Core.DisconnectAsync(cancellationToken);

                    // The reconnect ignores the caller's token, so cancellation does not stop it.
                    await Core.ReconnectAsync(CancellationToken.None);
                }
            }
        }

        public override void OpenFile(string fileName)
        {
            base.OpenFile(fileName);
            // Reset for each file, so a flag set by an earlier file does not carry over.
            _3rdCellDataModificationCheck = false;

            if (_1stCellDataModificationCheck && _2ndCellDataModificationCheck)
            {
                // The third flag needs both balance flags and at least one command starting with
                // "XP0255".
                if (_commandList.Any(command => command.StartsWith("XP0255")))
                {
                    _3rdCellDataModificationCheck = true;
                }
            }

            if (IsCellDataModificationNeeded)
            {
                ModifyCellData();
            }
        }

        public void ModifyCellData()
        {
            // First pass: only commands made of exactly three space-separated parts are examined.
            // A line whose middle part is not an integer is logged and left in place.
            for (int i = 0; i < _commandList.Count; i++)
            {
                if (_commandList[i].StartsWith("XP0222") ||
                    _commandList[i].StartsWith("XP0228") ||
                    _commandList[i].StartsWith("XP0238") ||
                    _commandList[i].StartsWith("XP0242") ||
                    _commandList[i].StartsWith("XP0248") ||
                    _commandList[i].StartsWith("XP0255"))
                {
                    string[] split = _commandList[i].Split(' ');
                    if (split.Length == 3)
                    {
                        int number;
                        try
                        {
                            number = int.Parse(split[1]);
                        }
                        catch (FormatException)
                        {
                            Logger.Error("Unexpected nonnumerical data at index [1]:");
                            Logger.Error(string.Join(", ", split));
                            continue;
                        }

                        switch (split[0])
                        {
                            case "XP0238":
                            {
                                // XP0238 commands numbered 0 to 13 are removed; for example
                                // "XP0238 5 x" goes, and "XP0238 14 x" stays.
                                if (number < 0 || number > 13)
                                {
                                    continue;
                                }

                                // After RemoveAt the next command moves into index i, and i--
                                // makes the loop examine it rather than skip it.
                                _commandList.RemoveAt(i);
                                i--;
                                continue;
                            }
                            case "XP0255":
                            {
                                // The condition reads as number == 1 or (15 to 20), because &&
                                // binds tighter than ||; "XP0255 16 x" is removed and "XP0255 14
                                // x" stays.
                                if (number == 1 || number >= 15 && number <= 20)
                                {
                                    _commandList.RemoveAt(i);
                                    i--;
                                    continue;
                                }

                                break;
                            }
                            default:
                            {
                                // The other four prefixes are removed when numbered 0 to 11.
                                if (number >= 0 && number <= 11)
                                {
                                    _commandList.RemoveAt(i);
                                    i--;
                                    continue;
                                }

                                break;
                            }
                        }
                    }
                }
            }

            // Second pass: each remaining three-part XP0255 whose number is in the table becomes
            // an XP0238 with the mapped number. For example "XP0255 5 x" becomes "XP0238 7 x", and
            // "XP0255 21 x" stays unchanged.
            for (int i = 0; i < _commandList.Count; i++)
            {
                if (_commandList[i].StartsWith("XP0255"))
                {
                    string[] split = _commandList[i].Split(' ');
                    if (split.Length == 3)
                    {
                        string number = split[1];
                        string u = null;
                        switch (number)
                        {
                            case "0":
                                u = "0";
                                break;
                            case "2":
                                u = "1";
                                break;
                            case "3":
                                u = "2";
                                break;
                            case "4":
                                u = "3";
                                break;
                            case "5":
                                u = "7";
                                break;
                            case "6":
                                u = "8";
                                break;
                            case "7":
                                u = "9";
                                break;
                            case "8":
                                u = "4";
                                break;
                            case "9":
                                u = "5";
                                break;
                            case "10":
                                u = "6";
                                break;
                            case "11":
                                u = "10";
                                break;
                            case "12":
                                u = "11";
                                break;
                            case "13":
                                u = "12";
                                break;
                            case "14":
                                u = "13";
                                break;
                        }

                        if (u != null)
                        {
                            _commandList[i] = _commandList[i].Replace("XP0255 ", "XP0238 ");
                            // In a three-part line only the middle part has a space on each side,
                            // so this replaces just the number.
                            _commandList[i] = _commandList[i].Replace(" " + number + " ", " " + u + " ");
                        }
                    }
                }
            }

            // Third pass: the first run of consecutive XP0238 commands is sorted in place by
            // number, for example 7 then 1 becomes 1 then 7. Later runs are left as they are.
            for (int i = 0; i < _commandList.Count; i++)
            {
                if (_commandList[i].StartsWith("XP0238"))
                {
                    Dictionary<int, string> collection = new Dictionary<int, string>
                    {
                        {int.Parse(_commandList[i].Split(' ')[1]), _commandList[i]}
                    };
                    for (int j = 1; (i + j) < _commandList.Count; j++)
                    {
                        if (!_commandList[i + j].StartsWith("XP0238"))
                        {
                            break;
                        }

                        // Two commands with the same number make Dictionary.Add throw, and a
                        // middle part that is not an integer makes int.Parse throw.
                        collection.Add(int.Parse(_commandList[i + j].Split(' ')[1]), _commandList[i + j]);
                    }

                    int index = 0;
                    foreach (KeyValuePair<int, string> pair in collection.OrderBy(x => x.Key))
                    {
                        _commandList[i + index] = pair.Value;
                        index++;
                    }

                    break;
                }
            }
        }

        protected override async Task LoadDataToBalance()
        {
            // The record is opened before any status is read, so the start and end parts appear
            // around the load in that order.
            _recordService.StartRecord(GetType().FullName);

            NamedRecordPart part = await RecordHelper.GetBalanceStatusAtStartAsync(_balance,
                CancellationTokenSource.Token);
            _recordService.AppendPart(part);

            part = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance,
                CancellationTokenSource.Token);
            _recordService.AppendPart(part);

            ErrorCounter = 0;
            // The load's return value becomes ErrorCounter.
            ErrorCounter = await _textCommandManager.LoadCommandListAsync(_commandList,
                CancellationTokenSource.Token);
            // Taken right after the load and before the end statuses, and used only if the list
            // was modified.
            DateTime dateTimeNow = DateTime.Now;

            // The end statuses ignore the activity's token, so the record is still completed after
            // a cancelled load.
            part = await RecordHelper.GetBalanceStatusAtEndAsync(_balance, CancellationToken.None);
            _recordService.AppendPart(part);

            part = await RecordHelper.GetAdjustmentStatusAtEndAsync(_balance, CancellationToken.None);
            _recordService.AppendPart(part);

            FormattedResult result = new FormattedResult();
            result.AppendTitle(new Title
            {
                Key = "Balance:LoadCellData"
            });
            result.AppendParameter(new Parameter
            {
                Key = "Balance:FileToLoad",
                Value = FileName
            });
            if (IsCellDataModificationNeeded)
            {
                result.AppendParameter(new Parameter
                {
                    Key = "Balance:CellDataModified",
                    Value = dateTimeNow.ToString("G")
                });
            }

            _recordService.AppendPart(result);

            _recordService.FinishRecord();
        }

        private void SetActivityState(BalanceModeManagerState state)
        {
            // Used as the callback of EnsureModeAsync: success sets CompleteBalance, and any other
            // mode-manager state asks the user to configure the balance manually.
            State = state == BalanceModeManagerState.Success
                ? LoadCellDataState.CompleteBalance
                : LoadCellDataState.PleaseConfigureManually;
        }
    }
}
