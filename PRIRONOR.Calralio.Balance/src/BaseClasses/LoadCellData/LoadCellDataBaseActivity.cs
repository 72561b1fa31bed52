/*
 * Runs a step-by-step flow that loads a file of text commands into a connected balance. Activation
 * switches the balance on, enters service mode if needed and reads the current cell id, then waits
 * for a file name. OpenFile turns the file into a command list plus a content type and key. Each
 * Proceed call moves State one step: it checks the type and id, sends the commands through the
 * text command manager, records the balance status before and after, and restarts the balance.
 * Every State change also raises HasUnsavedData so listeners can react, and ErrorCounter carries
 * the load result into the choice of the final state.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Connector;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.Balance.Record;
using CommonText = PRIRONOR.Calralio.Properties.Text;

namespace PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData
{
    public class LoadCellDataBaseActivity : BaseActivity
    {
        #region fields

        /// <summary>
        /// Proceed accepts a file only when ContentType equals this value; OpenFile assigns it to
        /// plain-line files that contain a line starting with XP0361.
        /// </summary>
        protected const string LoadCellText = "LoadCell";
        private string _fileName;
        private string _actCellId;
        private string _xmlCellId;
        private string _contentType;

        protected readonly IRecordService _recordService;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly IEventNotifier _eventNotifier;
        private readonly ICore _core;
        private readonly IArmService _armService;
        protected readonly ITextCommandManager _textCommandManager;
        protected readonly IBalance _balance;

        /// <summary>
        /// Starts at None and is first moved on by OnActivatedAsync.
        /// </summary>
        private LoadCellDataState _state = LoadCellDataState.None;
        /// <summary>
        /// Each entry is one non-empty line; OpenFile clears or replaces the list on every call and
        /// LoadDataToBalance sends it to the balance.
        /// </summary>
        protected List<string> _commandList = new List<string>();
        protected readonly ILogger Logger = new Logger();

        #endregion fields

        public override string Name
        {
            get { return Text.LoadCellData; }
        }

        /// <summary>
        /// Holds the value returned by LoadCommandListAsync; in FileLoadedToDevice a value above
        /// zero leads to LoadedWithWarnings instead of ReadyToFinish.
        /// </summary>
        public int ErrorCounter { get; protected set; }

        public LoadCellDataState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Notifications fire only on a real change, so setting the same state again does
                // not re-run listeners that advance the flow.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                    RaisePropertyChanged("HasUnsavedData");
                }
            }
        }

        protected IBalance Balance
        {
            get
            {
                return _balance;
            }
        }

        protected IBalanceModeManager BalanceModeManager
        {
            get
            {
                return _balanceModeManager;
            }
        }

        protected ICore Core
        {
            get
            {
                return _core;
            }
        }

        protected IEventNotifier EventNotifier
        {
            get
            {
                return _eventNotifier;
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
                RaisePropertyChanged("FileName");
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentException(CommonText.ArgumentExceptionCannotBeEmpty);
            }
        }

        public override bool HasUnsavedData
        {
            // A null file name gives false through the null-conditional comparison, as does an
            // empty one.
            get { return FileName?.Length > 0;}
        }

        public string ActCellId
        {
            get
            {
                return _actCellId;
            }

            set
            {
                if (_actCellId != value)
                {
                    _actCellId = value;
                    RaisePropertyChanged("ActCellId");
                }
            }
        }

        public string XmlCellId
        {
            get
            {
                return _xmlCellId;
            }
            set
            {
                if (_xmlCellId != value)
                {
                    _xmlCellId = value;
                    RaisePropertyChanged("XmlCellId");
                }
            }
        }

        public string ContentType
        {
            get
            {
                return _contentType;
            }
            set
            {
                if (_contentType != value)
                {
                    _contentType = value;
                    RaisePropertyChanged("ContentType");
                }
            }
        }

        #region constructors

        /// <summary>
        /// All seven dependencies are required; a null one throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public LoadCellDataBaseActivity(IArmService armService,ITextCommandManager textCommandManager, IBalance balance, IRecordService recordService, IBalanceModeManager balanceModeManager, IEventNotifier eventNotifier, ICore core)  
        {
            if (armService == null) throw new ArgumentNullException("armService");
            if (textCommandManager == null) throw new ArgumentNullException("textCommandManager");
            if (balance == null) throw new ArgumentNullException("balance");
            if (recordService == null) throw new ArgumentNullException("recordService");
            if (balanceModeManager == null) throw new ArgumentNullException("balanceModeManager");
            if (eventNotifier == null) throw new ArgumentNullException("eventNotifier");
            if (core == null) throw new ArgumentNullException("core");

            _armService = armService;
            _textCommandManager = textCommandManager;
            _balance = balance;
            _recordService = recordService;
            _balanceModeManager = balanceModeManager;
            _eventNotifier = eventNotifier;
            _core = core;
        }
        #endregion constructors

        /// <summary>
        /// Service mode is requested only when the balance says manual switching is needed,
        /// otherwise State is left alone; the callback maps a Busy manager state to SwitchingMode
        /// and any other state to AwaitingApprovedModeSwitch.
        /// </summary>
        protected virtual async Task TestAndSetCorrectBalanceMode(CancellationToken cancellationToken)
        {
            var isManualSwitchingToServiceModeRequired = await _balance.IsManualSwitchingToServiceModeRequired(cancellationToken);
            if (isManualSwitchingToServiceModeRequired)
            {
                await _balanceModeManager.EnsureModeAsync(BalanceMode.Service, ( state) => State = state == BalanceModeManagerState.Busy ? LoadCellDataState.SwitchingMode:LoadCellDataState.AwaitingApprovedModeSwitch,
                    cancellationToken);
            }
        }



        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Initialization stops with ConnectionRequiredException before base initialization
            // unless the core is connected.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
           await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Set first so listeners see the waiting state while the balance switches on.
            State = LoadCellDataState.AwaitBalanceIsReady;

            // A failure here is ignored; if the balance is really unusable, the mode test or cell
            // id read below fails and sets NotPossibleToContinue.
            try
            {
                await _balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (Exception ex)
            {
                //we carry on, state will be set correctly in the next try
            }
            try
            {
                await TestAndSetCorrectBalanceMode(cancellationToken);
                // This id is compared in Proceed with the key read from the file.
                ActCellId = await _balance.GetCellIdAsync(cancellationToken);
                State = LoadCellDataState.AwaitingFileName;

            }
            catch (Exception y)
            {
                // Any failure in the mode switch or id read ends the flow in this state, and the
                // exception is still passed to the caller.
                State = LoadCellDataState.NotPossibleToContinue;
                throw;
            }

        }

        /// <summary>
        /// Being async void, callers resume at the first await and cannot observe exceptions; only
        /// the AwaitingFinishLoadFile branch awaits, and its own catch turns failures into NotOk.
        /// States not listed, such as AwaitingFileName, leave State unchanged.
        /// </summary>
        public virtual async void Proceed()
        {
            switch (State)
            {
                case LoadCellDataState.FileIsOpen:
                        // The type check comes before the id check; for example ContentType
                        // LoadCell, XmlCellId A and ActCellId B give AwaitingWrongIdConfirmation,
                        // while an empty ActCellId skips the id comparison.
                        if (LoadCellText != ContentType)
                        {
                            State = LoadCellDataState.AwaitingWrongFileTypeConfirmation;
                        } 
                        else if (XmlCellId != ActCellId && ActCellId != "")
                        {
                            State = LoadCellDataState.AwaitingWrongIdConfirmation;
                        }
                        else
                        {
                            State = LoadCellDataState.AwaitingLoadFileConfirmation;
                        }
                    
                    break;

                case LoadCellDataState.AwaitingWrongIdConfirmation:
                    // Confirming an id mismatch continues to the normal load confirmation.
                    State = LoadCellDataState.AwaitingLoadFileConfirmation;
                    break;

                case LoadCellDataState.AwaitingWrongFileTypeConfirmation:
                        // A wrong file type sends the flow back to file selection.
                        State = LoadCellDataState.AwaitingFileName;
                        break;

                case LoadCellDataState.AwaitingLoadFileConfirmation:
                    // Only an intermediate state; the next Proceed call does the actual load.
                    State = LoadCellDataState.AwaitingFinishLoadFile;
                    break;

                case LoadCellDataState.AwaitingFinishLoadFile:
                    try
                    {
                        // Commands are loaded before the restart, and Result becomes Ok only when
                        // both complete.
                        await LoadDataToBalance();
                        await RestartBalance();
                        Result = ExecutorResult.Ok;
                        State = LoadCellDataState.FileLoadedToDevice;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                        Result = ExecutorResult.NotOk;
                        State = LoadCellDataState.NotPossibleToContinue;
                    }                   
                    break;

                case LoadCellDataState.FileLoadedToDevice:
                    // For example, an ErrorCounter of 3 leads to LoadedWithWarnings.
                    if (ErrorCounter > 0)
                    {
                        State = LoadCellDataState.LoadedWithWarnings;
                    }
                    else
                    {
                        State = LoadCellDataState.ReadyToFinish;
                    }
                    break;
                    
                // These three states all end with Finished and the Completed notification.
                case LoadCellDataState.ReadyToFinish:
                case LoadCellDataState.NotPossibleToContinue:
                case LoadCellDataState.LoadedWithWarnings:
                    State = LoadCellDataState.Finished;
                    RaiseCompleted();
                    break;

            }
        }

        public virtual void OpenFile(string fileName)
        {
            // The previous file's values are reset before the name check, so they are cleared even
            // when an empty name throws.
            ContentType = "";
            XmlCellId = "";
            _commandList.Clear();
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentException(CommonText.ArgumentExceptionCannotBeEmpty);

            // Only the first line is read; any later lines in the file are ignored.
            StreamReader sr = new StreamReader(fileName);
            string cmds = "";
            while (!sr.EndOfStream)
            {
                cmds = sr.ReadLine();
                break;
            }
            sr.Close();

            try
            {
                // If decryption fails the file is treated as the wrong type and parsing stops
                // here.
                cmds = _armService.Decrypt(cmds); //encrypted file version - not for 2.8
            }
            catch (Exception ex)
            {
                State = LoadCellDataState.AwaitingWrongFileTypeConfirmation;
                return;
            }

            if (cmds != null)
            {
                try
                {
                    //xml file version - not for 2.8
                    System.IO.MemoryStream docStream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(cmds));

                    XmlReader reader = XmlReader.Create(docStream);

                    // ReadToFollowing only moves forward, so the elements are found in the order
                    // context, key, parameters; if context is absent the reader runs to the end
                    // and key and parameters are not found either.
                    reader.Read();
                    if (reader.ReadToFollowing("context"))
                    {
                        // Read steps into the element's text node so Value returns its content.
                        reader.Read();
                        ContentType = reader.Value;
                    }
                    if (reader.ReadToFollowing("key"))
                    {
                        reader.Read();
                        XmlCellId = reader.Value;
                    }

                    if (reader.ReadToFollowing("parameters"))
                    {
                        reader.Read();
                        string arg1 = reader.Value;
                        // Lines split on CRLF, CR or LF with empty ones dropped; for example
                        // "A\r\n\r\nB" becomes A and B.
                        _commandList = (Regex.Split(arg1, "\\r\\n|\\r|\\n")).Where(s => s != String.Empty).ToList();
                    }
                }
                catch (Exception rx) //old (2.8) version without xml format around
                {
                    try
                    {
                        _commandList = (Regex.Split(cmds, "\\r\\n|\\r|\\n")).Where(s => s != String.Empty).ToList();
                       
                    }
                    catch (Exception exception)
                    {
  
                        State = LoadCellDataState.AwaitingWrongFileTypeConfirmation;
                        Console.WriteLine(exception);
                        return;
                    }

                    if (_commandList.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(_commandList.Find(x => x.StartsWith("XP0361"))))
                        {
                            try
                            {
                                string arg1 = _commandList.Find(x => x.StartsWith("XP0361"));
                                // The id is the text from the first double quote on with quotes
                                // trimmed, so a line XP0361 "123" gives 123; with no quote IndexOf
                                // returns -1, Substring throws and the id stays empty.
                                arg1 = arg1.Substring(arg1.IndexOf('"')).Trim(new char[] {'"'});
                                XmlCellId = arg1;
                            }
                            catch (Exception ex)
                            {
                                XmlCellId = "";
                            }
                            // The content type is set whenever the prefixed line exists, even if
                            // extracting the id failed.
                            ContentType = LoadCellText;
                        }
                    }
                }
               // Both parsing paths end here: more than one command opens the file, while zero or
               // one marks it as the wrong type.
               if (_commandList.Count > 1) //2.8 parameter
               {
                   State = LoadCellDataState.FileIsOpen;
                   return;
               }

               State = LoadCellDataState.AwaitingWrongFileTypeConfirmation;
            }
        }

        protected virtual async Task LoadDataToBalance()
        {
            // The record is built in order: balance and adjustment status before, the command
            // load, both statuses after, then a summary with the file name.
            _recordService.StartRecord(GetType().FullName);

            var statusAtStart = await RecordHelper.GetBalanceStatusAtStartAsync(_balance, CancellationTokenSource.Token);
            _recordService.AppendPart(statusAtStart);

            var adjStatusAtStart = await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, CancellationTokenSource.Token);
            _recordService.AppendPart(adjStatusAtStart);

            ErrorCounter = 0;
            // If LoadCommandListAsync throws, the counter keeps the 0 set just before.
            ErrorCounter = await _textCommandManager.LoadCommandListAsync(_commandList, CancellationTokenSource.Token);

            // The end statuses use CancellationToken.None so they are read even when cancellation
            // has been requested.
            var statusAtEnd = await RecordHelper.GetBalanceStatusAtEndAsync(_balance, CancellationToken.None);
            _recordService.AppendPart(statusAtEnd);

            var adjStatusAtEnd = await RecordHelper.GetAdjustmentStatusAtEndAsync(_balance, CancellationToken.None);
            _recordService.AppendPart(adjStatusAtEnd);

            var summary = new FormattedResult();
            summary.AppendTitle(new Title
            {
                Key = "Balance:LoadCellData"
            });
            summary.AppendParameter(new Parameter
            {
                Key = "Balance:FileToLoad",
                Value = FileName
            });
            _recordService.AppendPart(summary);

            // An exception in any step above skips this call.
            _recordService.FinishRecord(null);


        }

        /// <summary>
        /// A ConnectorException from the restart is logged and answered by disconnecting if still
        /// connected, then reconnecting without cancellation; other exceptions go to Proceed's
        /// catch.
        /// </summary>
        protected virtual async Task RestartBalance()
        {
            try
            {
                await _balance.RestartAsync(CancellationTokenSource.Token, true);
            }
            catch (ConnectorException cx)
            {
                Logger.Error(cx);
                if (Core.CoreState == CoreState.Connected)
                {
                    await Core.DisconnectAsync(CancellationTokenSource.Token);
                }
                await Core.ReconnectAsync(CancellationToken.None);
            }
        }
    }
}
