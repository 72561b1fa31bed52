/*
 * Loads a device configuration file and sends its settings to the connected balance as text
 * commands. Setting FileName reads the file, decrypts it when possible, parses the XML and keeps
 * one command and value per relevant parameter in _items. State then moves to ReadyToDownload, or
 * to ReadyToDownloadWithWarning when the file's key differs from the device serial number.
 * LoadConfigurationToBalanceAsync switches the balance to service mode, sends each kept item,
 * counts rejected ones in Errors and writes a record. State gates both steps: a load only from
 * AwaitingFileName, a ready state or DownloadFailed, and a download only from a ready state or
 * DownloadFailed.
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
using PRIRONOR.Calralio.Encryption;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DeviceConfiguration
{
    public class DeviceConfigurationActivity : BaseActivity
    {
        private readonly ICore _core;
        private readonly ISicsClient _sicsClient;
        private readonly IBalanceModeManager _modeManager;
        private readonly IRecordService _recordService;
        private readonly FileDownloader _fileDownloader;
        private string _initialFileName;
        private State _state;
        private string _fileName;

        public override string Name { get { return PRIRONOR.Calralio.Balance.Properties.Text.DeviceConfigurationTitle; } }

        public State State
        {
            get { return _state; }
            private set
            {
                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                }

                // _fileName is assigned and announced before loading, so it keeps a name whose
                // load failed; any load failure, including the state guard's
                // InvalidOperationException, surfaces as ArgumentException with the original as
                // inner exception.
                try
                {
                    _fileName = value;
                    RaisePropertyChanged(nameof(FileName));

                    LoadConfiguration();
                }
                catch (Exception e)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Balance.Properties.Text.FileCannotBeRead, e);
                }
            }
        }

        public int Errors { get; private set; }

        private readonly List<Item> _items = new List<Item>();
        /// <summary>
        /// Parameters whose command attribute is not in this list are dropped while the file is
        /// read.
        /// </summary>
        private static readonly IList<string> RelevantCommands = new List<string>
        { 
            "XP0378",
            "XM1022",
            "XP0320",
            "XP0321",
            "XP0366",
            "XP0928",
            "XP0358",
            "XP0382",
            "XP0333",
            "XP0610",
            "XA1002"
        };

        public DeviceConfigurationActivity(
            ISicsClient sicsClient, 
            IBalanceModeManager modeManager, 
            ICore core, 
            IRecordService recordService,
            FileDownloader fileDownloader)
        {
            _sicsClient = sicsClient;
            _modeManager = modeManager;
            _core = core;
            _recordService = recordService;
            _fileDownloader = fileDownloader;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Activation needs a connected core, since the downloaded file is looked up by the
            // connected device's serial number.
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            // Any failure to find or load the downloaded file is swallowed so activation still
            // completes; _initialFileName is then left unset.
            try
            {
                FileName = _fileDownloader
                    .GetDownloadedFile(FileType.DeviceConfiguration, _core.Context.DsmDevice.SerialNumber);
                _initialFileName = FileName;
            }
            catch (Exception)
            {
            }

            await base.OnActivateAsync(cancellationToken);
        }

        private void LoadConfiguration()
        {
            // The guard sits outside the try below, so a refused load leaves State and _items
            // unchanged.
            if (State != State.AwaitingFileName
                && State != State.ReadyToDownload
                && State != State.ReadyToDownloadWithWarning
                && State != State.DownloadFailed)
            {
                throw new InvalidOperationException();
            }

            Errors = 0;
            _items.Clear();
            try
            {
                string content;
                using (var reader = new StreamReader(FileName))
                {
                    content = reader.ReadToEnd();
                }

                // Decrypt
                try
                {
                    // A file that fails to decrypt is taken as plain XML text; if it is neither,
                    // LoadXml below throws.
                    content = Cryptor.DecryptString(content);
                }
                catch (Exception)
                {
                    // Decrypt failed, use the original content
                }

                // Load xml
                var xml = new XmlDocument { XmlResolver = null };
                // With XmlResolver null, external DTDs and entities the document refers to are not
                // fetched.
                xml.LoadXml(content);

                // Read deviceId
                var keyNode = xml.SelectSingleNode("file/header/key");
                // Both file/header/key and file/parameters must exist; a missing one ends the load
                // like any other failure.
                if (keyNode == null)
                {
                    throw new ArgumentException();
                }

                // Read parameters
                var parameterNode = xml.SelectSingleNode("file/parameters");
                if (parameterNode == null)
                {
                    throw new ArgumentException();
                }

                // Each child of file/parameters gives at most one item, in file order, which is
                // also the order the commands are sent in.
                for (int i = 0; i < parameterNode.ChildNodes.Count; i++)
                {
                    ReadConfigurationNode(parameterNode.ChildNodes[i]);
                }

                // Does the device configuration match the balance?
                if (keyNode.InnerText != _core.Context.DsmDevice.SerialNumber)
                {
                    // A key that differs from the serial number still allows the download; e.g.
                    // key 1234 on a device with serial 5678 gives ReadyToDownloadWithWarning.
                    State = State.ReadyToDownloadWithWarning;
                }
                else
                {
                    State = State.ReadyToDownload;
                }
            }
            catch (Exception)
            {
                // On any failure no half-read items remain, and State returns to AwaitingFileName
                // before the exception goes back to the FileName setter.
                _items.Clear();
                State = State.AwaitingFileName;
                throw;
            }
        }

        /// <summary>
        /// A node whose command is not relevant returns before its values are read, so it may hold
        /// any number of them; a kept node must have exactly one values/value element, or the whole
        /// load fails. An irrelevant command with two values is ignored, while a relevant one with
        /// two values aborts the load.
        /// </summary>
        private void ReadConfigurationNode(XmlNode node)
        {
            // Read Command
            string command = null;
            if (node.Attributes != null)
                for (int i = 0; i < node.Attributes.Count; i++)
                {
                    if (node.Attributes[i].Name == "command")
                    {
                        // Only keep relevant commands
                        if (!RelevantCommands.Contains(node.Attributes[i].Value))
                        {
                            return;
                        }

                        command = node.Attributes[i].Value;
                        break;
                    }
                }

            // Read Values
            var valuesNode = node.SelectNodes("values/value");
            var values = new List<string>();
            if (valuesNode != null)
            {
                foreach (var value in valuesNode)
                {
                    values.Add(((XmlElement)value).InnerText);
                }
            }

            if (values.Count != 1)
            {
                throw new ArgumentException("Only commands with exactly one value supported.");
            }

            _items.Add(new Item(command, values.First()));
        }

        public async Task LoadConfigurationToBalanceAsync()
        {
            // Also allowed from DownloadFailed, so a failed download can be retried without
            // reloading the file.
            if (State != State.ReadyToDownload
                && State != State.ReadyToDownloadWithWarning
                && State != State.DownloadFailed)
            {
                throw new InvalidOperationException();
            }

            try
            {
                // Switch to service mode to be able to run 'Service' commands
                CurrentTask = _modeManager.EnsureModeAsync(
                    BalanceMode.Service,
                    state =>
                        State = state == BalanceModeManagerState.RequestInProgress
                            ? State.SwitchingMode
                            : State.AwaitingModeSwitch,
                    CancellationTokenSource.Token);
                // The mode manager reports progress through the callback, which maps a running
                // request to SwitchingMode and any other reported state to AwaitingModeSwitch.
                await CurrentTask;

                // Switch to downloading state
                State = State.Downloading;

                // Now load the configurations
                foreach (var item in _items)
                {
                    try
                    {
                        // Each item is sent as its command, a space and its value, e.g. command C
                        // with value 12 becomes "C 12".
                        var command = new TextCommand(_sicsClient, item.Command + " " + item.Value);
                        CurrentTask = command.ExecuteAsync(CancellationTokenSource.Token, true, false);
                        await CurrentTask;
                    }
                    catch (SyntaxErrorException)
                    {
                        // A syntax error only counts against Errors, and the next item is still
                        // sent; any other exception ends the download.
                        Errors++;
                    }
                }

                // Result is Successful even when items were rejected; State tells DownloadFinished
                // apart from DownloadFinishedWithErrors.
                Result = ExecutorResult.Successful;

                State = Errors > 0
                            ? State.DownloadFinishedWithErrors
                            : State.DownloadFinished;

                CreateRecord();
            }
            catch (Connector.ConnectorException)
            {
                // A connector error returns to ReadyToDownload with the items kept, so the
                // download can be started again once connected.
                State = State.ReadyToDownload;
                throw;
            }
            catch (Exception)
            {
                // Any other exception marks the result Failed; DownloadFailed still allows a new
                // load or a new download.
                Result = ExecutorResult.Failed;
                State = State.DownloadFailed;
                throw;
            }
        }

        private void CreateRecord()
        {
            _recordService.StartRecord(this.GetType().FullName);

            var resultsInfo = new FormattedResult();
            resultsInfo.AppendTitle(new Title { Key = "Balance:DeviceConfigurationTitle" });
            resultsInfo.AppendParameter(new Parameter { Key = "Balance:FileToLoad", Value = FileName});
            _recordService.AppendPart(resultsInfo);

            _recordService.FinishRecord();
        }

        public void Finish()
        {
            RaiseCompleted();
        }

        /// <summary>
        /// True once FileName differs from the name set on activation, including after a file that
        /// failed to load, since the setter assigns the name before loading.
        /// </summary>
        public override bool HasUnsavedData
        {
            get { return _initialFileName != FileName; }
        }

        private class Item
        {
            public string Command { get; }
            public string Value { get; }

            public Item(string command, string value)
            {
                Command = command;
                Value = value;
            }
        }
    }
}
