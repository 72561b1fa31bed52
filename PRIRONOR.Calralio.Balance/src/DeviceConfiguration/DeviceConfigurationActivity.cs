/*
 * Loads a device configuration file into a list of command/value pairs and sends each pair to the
 * connected balance as a text command. The file is an XML document, decrypted first when possible.
 * Activation picks up a previously downloaded file, and setting FileName at any time reloads the
 * list through LoadConfiguration. State moves from AwaitingFileName to ReadyToDownload, or to
 * ReadyToDownloadWithWarning when the file's key differs from the device serial number.
 * LoadConfigurationToBalanceAsync is allowed only in those two states; it switches to service
 * mode, sends the items, counts syntax errors and writes a record of the run. Every State change
 * raises PropertyChanged, which the view model uses to refresh the UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.FileDownload;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Encryption;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.DeviceConfiguration
{
    public class DeviceConfigurationActivity : BaseActivity
    {
        public override string Name => Properties.Text.DeviceConfigurationTitle;

        private readonly ICore _core;
        private readonly ISicsClient _sicsClient;
        private readonly IBalanceModeManager _modeManager;
        private readonly IRecordService _recordService;
        private readonly FileDownloader _fileDownloader;
        private State _state;
        /// <summary>
        /// File name set during activation. HasUnsavedData compares FileName against it, and it
        /// stays null when activation found no usable file.
        /// </summary>
        private string _initialFileName;

        public class Item
        {
            public string Command { get; }
            public string Value { get; }

            public Item(string command, string value)
            {
                Command = command;
                Value = value;
            }
        }

        public State State
        {
            get => _state;
            // Raises PropertyChanged on every assignment, even when the value does not change.
            private set
            {
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        private string _fileName;

        public string FileName
        {
            get => _fileName;
            // The field is assigned and announced before loading, so a file that fails to load
            // still becomes FileName while LoadConfiguration resets State to AwaitingFileName.
            // Every failure, including a rejected state, surfaces as ArgumentException with the
            // original as inner exception.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }

                try
                {
                     _fileName = value;
                    RaisePropertyChanged(nameof(FileName));
                    LoadConfiguration();
                }
                catch (Exception ex)
                {
                    throw new ArgumentException(Properties.Text.FileCannotBeRead, ex);
                }
            }
        }

        /// <summary>
        /// Counts commands the balance rejected with SyntaxErrorException. It is reset only when a
        /// file is loaded, not when a download starts.
        /// </summary>
        public int Errors { get; private set; }

        private readonly List<Item> _items = new List<Item>();
        public List<Item> Items => _items;

        /// <summary>
        /// Only nodes whose command attribute is in this list are kept; ReadConfigurationNode
        /// silently skips the others.
        /// </summary>
        protected static readonly IList<string> RelevantCommands = new List<string>
        {
            "XP0378", "XM1022", "XP0320", "XP0321", "XP0366", "XP0928", "XP0358", "XP0382", "XP0333", "XP0610"
        };

        public DeviceConfigurationActivity(ISicsClient sicsClient, IBalanceModeManager modeManager, ICore core, IRecordService recordService, FileDownloader fileDownloader)
        {
            _sicsClient = sicsClient;
            _modeManager = modeManager;
            _core = core;
            _recordService = recordService;
            _fileDownloader = fileDownloader;
        }

        /// <summary>
        /// Activation only loads a previously downloaded configuration file if one is available.
        /// No commands are sent to the device at this point.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // A connected core is required because the device serial number is read from its
            // context, both here and during loading.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            try
            {
                // Assigning FileName runs LoadConfiguration. If the lookup throws, or the setter
                // rejects its result, _initialFileName is not set.
                FileName = _fileDownloader.GetDownloadedFile(FileType.DeviceConfigurationFile, _core.Context.DsmDevice.SerialNumber);
                _initialFileName = FileName;
            }
            catch (Exception)
            {
                // Cannot easily verify the result of the request this way.
                // We will assume the file is not available in case exception is thrown here.
            }

            await base.OnActivateAsync(cancellationToken);
        }

        private void LoadConfiguration()
        {
            // Loading is allowed only before a download or after a previous load. During a mode
            // switch or a download it throws, and the FileName setter wraps that into
            // ArgumentException.
            if (State != State.AwaitingFileName && State != State.ReadyToDownload &&
                State != State.ReadyToDownloadWithWarning)
            {
                throw new InvalidOperationException();
            }

            // Errors and items are reset before reading, so a failed load leaves no partial list.
            Errors = 0;
            _items.Clear();
            try
            {
                string commandString;
                using (var reader = new StreamReader(FileName))
                {
                    commandString = reader.ReadToEnd();
                }

                // Attempt to decrypt in case the file is encrypted
                // Unecrypted files will throw exception -> handle decryption error anyhow
                // File load is not aborted here.
                try
                {
                    // When decryption throws, commandString keeps the raw file text, so plain XML
                    // files load unchanged.
                    commandString = Cryptor.DecryptString(commandString);
                }
                catch (Exception)
                {
                }

                var document = new XmlDocument();
                document.LoadXml(commandString);

                // Load header/key as id-field
                var serialNumberElement = document.SelectSingleNode("file/header/key");
                // The file must contain file/header/key and file/parameters. A missing element
                // throws ArgumentException, which the catch below handles.
                if (serialNumberElement == null)
                {
                    throw new ArgumentException();
                }

                var parameters = document.SelectSingleNode("file/parameters");
                if (parameters == null)
                {
                    throw new ArgumentException();
                }

                // Every child of parameters is read, and one bad node throws and discards the
                // whole file.
                for (var i = 0; i < parameters.ChildNodes.Count; i++)
                {
                    ReadConfigurationNode(parameters.ChildNodes[i]);
                }

                // Allow downloading still in case serial number does not match
                if (serialNumberElement.InnerText != _core.Context.DsmDevice.SerialNumber)
                {
                    // A key that differs from the device serial number still leaves the items
                    // loaded; only the state differs, and the view model shows a notice for it.
                    State = State.ReadyToDownloadWithWarning;
                }
                else
                {
                    State = State.ReadyToDownload;
                }
            }
            catch (Exception)
            {
                // On any failure the list is emptied and the state reset before rethrowing, so a
                // half-read file cannot be downloaded.
                _items.Clear();
                State = State.AwaitingFileName;
                throw;
            }
        }

        /// <summary>
        /// Reads a single node and save the command to the list
        /// </summary>
        protected virtual void ReadConfigurationNode(XmlNode node)
        {
            // Read the command name
            string commandName = null;
            // Attributes is null for nodes without an attribute collection; the nullable
            // comparison is then false and the loop does not run. A node without a "command"
            // attribute is not skipped here and continues with commandName null.
            for (var index = 0; index < node.Attributes?.Count; index++)
            {
                if (node.Attributes[index].Name == "command")
                {
                    if (!RelevantCommands.Contains(node.Attributes[index].Value))
                    {
                        // Ignore non-defined commands
                        return;
                    }

                    commandName = node.Attributes[index].Value;
                    break;
                }
            }

            // Read the command values
            var values = node.SelectNodes("values/value");
            var valuesToSend = new List<string>();
            if (values != null)
            {
                foreach (XmlElement value in values)
                {
                    valuesToSend.Add(value.InnerText);
                }
            }

            // Allow single value mode only for now
            if (valuesToSend.Count != 1)
            {
                // Zero or several value elements throw, which makes LoadConfiguration reject the
                // entire file.
                throw new ArgumentException("Only commands with exactly one value supported.");
            }

            _items.Add(new Item(commandName, valuesToSend.First()));
        }

        public async Task LoadConfigurationToBalanceAsync()
        {
            // Requires a successfully loaded file, and the items sent are those of the last load.
            if (State != State.ReadyToDownload && State != State.ReadyToDownloadWithWarning)
            {
                throw new InvalidOperationException();
            }

            // The record opened here is closed in the finally block, on success and on failure.
            _recordService.StartRecord(GetType().FullName);
            try
            {
                // Switch to service mode
                CurrentTask = _modeManager.EnsureModeAsync(BalanceMode.Service,
                    s => State = s == BalanceModeManagerState.SwitchingMode ? State.SwitchingMode : State.AwaitingModeSwitch,
                    CancellationTokenSource.Token);
                // The callback maps the mode manager's SwitchingMode to State.SwitchingMode and
                // every other report to AwaitingModeSwitch, so the UI follows the switch before
                // any command is sent.
                await CurrentTask;

                State = State.Downloading;

                foreach (var item in _items)
                {
                    try
                    {
                        // Each item goes out as the command and its value separated by one space.
                        var cmd = new TextCommand(_sicsClient, item.Command + " " + item.Value);
                        CurrentTask = cmd.ExecuteAsync(CancellationTokenSource.Token);
                        await CurrentTask;
                    }
                    catch (SyntaxErrorException)
                    {
                        // A syntax error is counted and the loop moves on to the next item. Any
                        // other exception stops the loop and goes to the handlers below.
                        Errors++;
                    }
                }

                // The run counts as successful even with syntax errors; only the state tells the
                // two outcomes apart.
                Result = ExecutorResult.SuccessfulCompletion;
                State = Errors > 0 ? State.DownloadFinishedWithErrors : State.DownloadFinished;

                // Record the activity successful completion
                var formattedResult = new FormattedResult();
                formattedResult.AppendTitle(new Title { Key = "MarcoPolo:DeviceConfigurationTitle" });
                formattedResult.AppendParameter(new Parameter { Key = "Balance:FileToLoad", Value = FileName });

                _recordService.AppendPart(formattedResult);
            }
            catch (ConnectorException)
            {
                // A lost connection returns to ReadyToDownload, also when the file had a
                // serial-number warning, and the exception is passed on to the caller.
                State = State.ReadyToDownload;
                throw;
            }
            catch (Exception)
            {
                // Record the error result
                Result = ExecutorResult.CompletedWithError;
                State = State.DownloadFailed;
                throw;
            }
            finally
            {
                _recordService.FinishRecord();
            }
        }

        /// <summary>
        /// Marks the activity as successfully completed
        /// </summary>
        public void Finish()
        {
            RaiseCompleted();
        }

        /// <summary>
        /// True once FileName differs from the file found during activation, including when
        /// activation found none and a file was chosen later.
        /// </summary>
        public override bool HasUnsavedData => _initialFileName != FileName;
    }
}
