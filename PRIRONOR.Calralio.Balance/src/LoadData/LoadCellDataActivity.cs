using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using System.Xml;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Record;


namespace PRIRONOR.Calralio.Balance.LoadData
{
    /// <summary>
    /// How to use:
    /// User admisintator has to create in ArmCubService its own profile. In XML file there is specified KIND, ACTION and ATTRIBUTE which he pick up.
    /// Example:
    /// <ArmProfileClass>
    ///		<Id>
    ///			<Kind>Balance</Kind>
    ///			<Action>HistoryPipe</Action>
    ///			<Attribute>HistoryData1</Attribute>
    ///		</Id>
    ///		<VersionMajor>1</VersionMajor>
    ///		<VersionMinor>0</VersionMinor>
    ///		<BalanceCondition>ReadyForWeighingFunction</BalanceCondition>
    ///	</ArmProfileClass>
    /// Picked up values has to be filed in CONST part of the KIND code in following constants:
    /// internal const string Service = "Balance";
    /// internal const string ArmActionDataPipe = "HistoryPipe";
    /// internal const string ArmAttribDataPipe1 = "HistoryData1";
    /// </summary>
    public class LoadCellDataActivity : BaseActivity
    {
        #region Private fields

        private const string LoadCellText = "LoadCell";
        private readonly IArmService _armService;
        private readonly ITextCommandManager _textCommandManager;
        private readonly IBalance _balance;
        private readonly IRecordService _recordService;
        private readonly IBalanceModeManager _balanceModeManager;
        private readonly ICore _core;
        private string _fileName;
        private string _actCellId;
        private string _xmlCellId;
        private string _contentType;
        private LoadCellDataState _state = LoadCellDataState.None;
        /// <summary>
        /// Holds the text commands taken from the opened file; it is replaced on every OpenFile and
        /// sent to the scale as a whole in LoadDataToBalance.
        /// </summary>
        private List<string> _commandList = new List<string>();
        private readonly ILogger _logger = new Logger();

        #endregion

        #region Constructor

        public LoadCellDataActivity(IArmService armService, ITextCommandManager textCommandManager, IBalance balance, IRecordService recordService, IBalanceModeManager balanceModeManager, ICore core)
        {

            if (armService == null) throw new System.ArgumentNullException(nameof(armService));
            if (textCommandManager == null) throw new System.ArgumentNullException(nameof(textCommandManager));
            if (balance == null) throw new System.ArgumentNullException(nameof(balance));
            if (recordService == null) throw new System.ArgumentNullException(nameof(recordService));
            if (balanceModeManager == null) throw new ArgumentNullException(nameof(balanceModeManager));
            if (core == null) throw new ArgumentNullException(nameof(core));

            _armService = armService;
            _textCommandManager = textCommandManager;
            _balance = balance;
            _recordService = recordService;
            _balanceModeManager = balanceModeManager;
            _core = core;
        }

        #endregion

        #region LoadCellData

        public override string Name => Properties.Text.LoadCellData;
        /// <summary>
        /// Holds the count returned by the command loader for the last load; a value above zero
        /// makes Proceed choose LoadedWithWarnings instead of ReadyToFinish.
        /// </summary>
        public int ErrorCounter { get; private set; } = 0;

        public LoadCellDataState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged();
                    // HasUnsavedData is computed, so it has to be announced whenever State
                    // changes.
                    RaisePropertyChanged(nameof(HasUnsavedData));
                }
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
                // The value is stored and announced before the check, so an empty name still ends
                // up in the field even though the setter throws.
                _fileName = value;
                RaisePropertyChanged();
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
            }
        }

        /// <summary>
        /// Counts as unsaved as soon as any file name is set, whatever state the load is in.
        /// </summary>
        public override bool HasUnsavedData => FileName?.Length > 0;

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
                    RaisePropertyChanged();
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
                    RaisePropertyChanged();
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
                    RaisePropertyChanged();
                }
            }
        }

        private async Task TestAndSetCorrectBalanceMode(CancellationToken cancellationToken)
        {
            // Check and switch balance mode do service mode if required.
            bool switchingToServiceModeIsRequired = await _balance.IsManualSwitchingToServiceModeRequired(cancellationToken).ConfigureAwait(false);
            if (switchingToServiceModeIsRequired)
            {
                // The callback turns mode-manager progress into activity states, so the view can
                // prompt for removing the weighing pan while the switch waits for the user.
                await _balanceModeManager.EnsureModeAsync(BalanceMode.Service, state => State = state == BalanceModeManagerState.WaitingForUserConfirmationOfWeighingPanRemoval ? LoadCellDataState.AwaitingWeighingPanRemoval : LoadCellDataState.TransitionToServiceMode, cancellationToken).ConfigureAwait(false);
            }
        }

        #endregion

        #region Overrides

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Needs a live connection to run, so the activity fails early instead of partway
            // through.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }
            await base.OnInitializeAsync(cancellationToken).ConfigureAwait(false);
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            State = LoadCellDataState.AwaitBalanceIsReady;
            try
            {
                // Errors from switching the scale on are swallowed; if the scale is still
                // unusable, the mode check or the cell ID read below will fail and move the
                // activity to NotPossibleToContinue.
                await _balance.SwitchBalanceOnAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }

            try
            {
                await TestAndSetCorrectBalanceMode(cancellationToken).ConfigureAwait(false);

                // The cell ID of the connected scale is compared with the one in the file when the
                // file is opened.
                ActCellId = await _balance.GetCellIdAsync(cancellationToken).ConfigureAwait(false);
                State = LoadCellDataState.AwaitingFileName;
            }
            catch (Exception)
            {
                State = LoadCellDataState.NotPossibleToContinue;
                throw;
            }
        }

        /// <summary>
        /// This method has more than 4-times called using BalanceView button. Every step the State is compared with the actual state
        ///  of the activity. In the first run the LoadCell string is compared with the LoadCellText constant.
        /// </summary>
        public async void Proceed()
        {
            // Each call moves the state one step forward, so the view can drive the whole flow
            // with a single button.
            switch (State)
            {
                case LoadCellDataState.FileIsOpen:
                    // File type is checked before cell ID, so a file of the wrong type is never
                    // offered for loading, even when its ID matches.
                    if (LoadCellText != ContentType)
                        State = LoadCellDataState.AwaitingWrongFileTypeConfirmation;
                    else if (XmlCellId != ActCellId && ActCellId != "")
                    {
                        // An empty ActCellId skips the ID check, so a scale that reports no cell
                        // ID accepts any ID.
                        State = LoadCellDataState.AwaitingWrongIdConfirmation;
                    }
                    else
                        State = LoadCellDataState.AwaitingLoadFileConfirmation;
                    break;
                case LoadCellDataState.AwaitingWrongIdConfirmation:
                    State = LoadCellDataState.AwaitingLoadFileConfirmation;
                    break;
                case LoadCellDataState.AwaitingWrongFileTypeConfirmation:
                    // Confirming a wrong file type leads back to choosing a file, never on to
                    // loading.
                    State = LoadCellDataState.AwaitingFileName;
                    break;
                case LoadCellDataState.AwaitingLoadFileConfirmation:
                    State = LoadCellDataState.AwaitingFinishLoadFile;
                    break;
                case LoadCellDataState.AwaitingFinishLoadFile:
                    bool fileIsLoaded = false;
                    try
                    {
                        await LoadDataToBalance();
                        // Set between load and restart, so a failure in the restart alone still
                        // counts as a successful load.
                        fileIsLoaded = true;
                        await RestartBalance();
                        Result = ExecutorResult.Ok;
                        State = LoadCellDataState.FileLoadedToDevice;
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e);
                        if (fileIsLoaded)
                        {
                            Result = ExecutorResult.Ok;
                            State = LoadCellDataState.FileLoadedToDevice;
                            break;
                        }
                        Result = ExecutorResult.Error;
                        State = LoadCellDataState.NotPossibleToContinue;
                    }
                    break;
                case LoadCellDataState.FileLoadedToDevice:
                    if (ErrorCounter > 0)
                    {
                        State = LoadCellDataState.LoadedWithWarnings;
                    }
                    else
                    {
                        State = LoadCellDataState.ReadyToFinish;
                    }
                    break;
                case LoadCellDataState.ReadyToFinish:
                case LoadCellDataState.NotPossibleToContinue:
                case LoadCellDataState.LoadedWithWarnings:
                    State = LoadCellDataState.Finished;
                    RaiseCompleted();
                    break;
            }
        }

        /// <summary>
        /// Opens .brd file from the selected location (dialog with the Path is open after the Open file button was clicked at the Balance window).
        /// </summary>
        /// <param name="fileName">Path to the .brd file.</param>
        public void OpenFile(string fileName)
        {
            // Fields are cleared first so a file that fails partway never keeps the type, ID or
            // commands of the file opened before it.
            ContentType = "";
            XmlCellId = "";
            _commandList.Clear();
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);

            // Get cell id or command list if used any other file then the correct one.

            // Read the beginning of the file and decrypt it to check file type
            StreamReader fs = new StreamReader(fileName);
            string outputFile = "";
            while (!fs.EndOfStream)
            {
                // Only the first line is read; the whole encrypted content is expected to be on
                // one line.
                outputFile = fs.ReadLine();
                break;
            }
            fs.Close();

            try
            {
                // Decrypt
                outputFile = _armService.Decrypt(outputFile);
            }
            catch (Exception)
            {
                // A first line that cannot be decrypted is treated as a wrong file type instead of
                // an error.
                State = LoadCellDataState.AwaitingWrongFileTypeConfirmation;
                return;
            }
            if (outputFile != null)
            {
                try
                {
                    // File cannot be read by the XmlReader.Read() method. If cannot be read it will throw the Exception and change the state.
                    var reader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(outputFile)));
                    // Moves the reader onto the document, so a non-XML payload throws here and
                    // goes to the line-by-line fallback below.
                    reader.Read();

                    // Try to read "context" from XML and set it as the ContentType variable which will be checked with the LoadCellText constant
                    if (reader.ReadToFollowing("context"))
                    {
                        reader.Read();
                        ContentType = reader.Value;
                    }

                    // Try to read "key" from XML and set it as the XmlCellId variable which will be checked with the connected balance
                    if (reader.ReadToFollowing("key"))
                    {
                        reader.Read();
                        XmlCellId = reader.Value;
                    }

                    // Try to read "parameters" from XML and set it to the "value" variable
                    if (reader.ReadToFollowing("parameters"))
                    {
                        reader.Read();
                        // The splitted string have to be saved to the List
                        string value = reader.Value;
                        // Splits on CRLF, CR or LF and drops empty lines; for example "A\r\n\r\nB"
                        // gives two commands, A and B.
                        _commandList = Regex.Split(value, "\\r\\n|\\r|\\n").Where(s => s != string.Empty).ToList();
                    }
                }
                catch (Exception)
                {
                    // File cannot be read by XmlReader.Read() method. Read line by line
                    try
                    {
                        // Fallback for a payload that is not XML: every non-empty line is taken as
                        // a command.
                        _commandList = Regex.Split(outputFile, "\\r\\n|\\r|\\n").Where(s => s != string.Empty).ToList();
                    }
                    catch (Exception e)
                    {
                        State = LoadCellDataState.AwaitingWrongFileTypeConfirmation;
                        Console.WriteLine(e);
                        return;
                    }

                    // The splitted string have to be saved to the List
                    if (_commandList.Count > 0)
                        if (!String.IsNullOrEmpty(_commandList.Find(x => x.StartsWith("XP0361"))))
                        {
                            // Look for the cell ID
                            try
                            {
                                string line = _commandList.Find(x => x.StartsWith("XP0361"));
                                // Takes the text from the first double quote on, then trims quotes
                                // from both ends; a line with no quote makes Substring throw and
                                // leaves the ID empty.
                                line = line.Substring(line.IndexOf('"')).Trim('"');
                                XmlCellId = line;
                            }
                            catch (Exception)
                            {
                                XmlCellId = "";
                            }
                            // A plain command list that contains such a line is accepted as a
                            // load-cell file.
                            ContentType = LoadCellText;
                        }
                }

                // Change the view to AwaitingLoadFileConfirmation if everything was fine, otherwise return to the AwaitingWrongFileTypeConfirmation
                if (_commandList.Count > 1)
                {
                    State = LoadCellDataState.FileIsOpen;
                }
                else State = LoadCellDataState.AwaitingWrongFileTypeConfirmation;
            }
        }

        /// <summary>
        /// Load the data from the file to the balance and write the reults to "Record". While the loading "Record" the LoadCell file location is saved as well.
        /// </summary>
        /// <returns></returns>
        private async Task LoadDataToBalance()
        {
            // The record is opened before any command is sent, so the start snapshots show the
            // scale as it was before loading.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(await RecordHelper.GetBalanceStatusAtStartAsync(_balance, CancellationTokenSource.Token).ConfigureAwait(false));
            _recordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtStartAsync(_balance, CancellationTokenSource.Token).ConfigureAwait(false));
            // Reset before the awaited load so a failed load does not leave an old warning count
            // behind.
            ErrorCounter = 0;
            // Send the list to the Balance
            ErrorCounter = await _textCommandManager.LoadCommandListAsync(_commandList, CancellationTokenSource.Token).ConfigureAwait(false);
            // End snapshots use CancellationToken.None so the record still receives its closing
            // parts after the commands have already been sent.
            _recordService.AppendPart(await RecordHelper.GetBalanceStatusAtEndAsync(_balance, CancellationToken.None).ConfigureAwait(false));
            _recordService.AppendPart(await RecordHelper.GetAdjustmentStatusAtEndAsync(_balance, CancellationToken.None).ConfigureAwait(false));
            FormattedResult result = new FormattedResult();
            result.AppendTitle(new Title { Key = "Balance:LoadCellData" });
            result.AppendParameter(new Parameter { Key = "Balance:FileToLoad", Value = FileName });
            _recordService.AppendPart(result);
            _recordService.FinishRecord();
        }


        /// <summary>
        ///  After the LoadCell file is loaded, it is necessary to manually "Restart" the balance with SICS command 40 "Restart". 
        ///  The command restarts connected device in metrological form.
        /// </summary>
        /// <returns></returns>
        private async Task RestartBalance()
        {
            try
            {
                await _balance.RestartAsync(CancellationTokenSource.Token).ConfigureAwait(false);
            }
            catch (ConnectorException ex)
            {
                _logger.Error(ex);
                if (_core.CoreState == CoreState.Connected)
                {
                    // Disconnects only while still connected, then always reconnects, since the
                    // restart drops the link the restart command used.
                    await _core.DisconnectAsync(CancellationTokenSource.Token).ConfigureAwait(false);
                }
                // Uses CancellationToken.None so the reconnect still happens if the activity is
                // cancelled at this point.
                await _core.ReconnectAsync(CancellationToken.None).ConfigureAwait(false);
            }
        }

        #endregion
    }
}
