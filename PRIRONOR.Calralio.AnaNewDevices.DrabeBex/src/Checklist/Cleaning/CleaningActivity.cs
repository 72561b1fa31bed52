/*
 * Runs a cleaning checklist for a connected device and records its outcome. The constructor reads
 * the device-info exclusion list once to decide which boards are present. OnReset uses those flags
 * to build the item list: a fixed head, a middle block chosen by board, and two closing items
 * lettered to follow that block. Finish checks the device link with a status test before the base
 * finish runs. CreateRecord adds a customer-report entry, and the remark feeds both the formatted
 * result and a comments table.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Record;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using jalraRio;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseTestActivity;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.Cleaning
{
    /// <summary>
    /// Cleaning DrabeBex
    /// </summary>
    public class CleaningActivity : DrabeBexChecklistBaseActivity
    {
        public override string Name => Text.CleaningTitle;

        public override string Remark
        {
            get => base.Remark;

            set
            {
                // Any of these path, wildcard, quote or markup characters makes the setter throw
                // ArgumentException with translated text, and the stored remark is left unchanged.
                if (value.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(Text.NotAllowedCharacters);
                }

                base.Remark = value;
            }
        }

        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Each read builds a new option array through CreateOptions.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Null until OnReset first runs; Checklist returns this array directly.
        /// </summary>
        private ChecklistItem[] _items;

        private readonly ICore _core;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        private readonly bool _hasKfBoard, _hasPxBoard;

        /// <summary>
        /// Set when a check finds the core disconnected, so the next check that finds it connected
        /// refreshes the connection once.
        /// </summary>
        private bool _needsConnectionUpdate;

        /// <summary>
        /// Each call returns new option objects, so no two checklist items share an option
        /// instance; only the N/A option carries a related result, NotAvailable.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption { Name = "Balance:ChecklistResultDone" },
                new ChecklistItemOption { Name = "Balance:NA", RelatedResult = ExecutorResult.NotAvailable },
            };
        }

        public CleaningActivity(IRecordService recordService, ICore core, IDrabeBexCommunication drabeBexCommunication)
            : base(ChecklistActivityState.Reset, recordService)
        {
            List<string> exclusionList = core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();
            // A board counts as present unless its manual-test title is in the exclusion list;
            // Find returns null when the title is absent, which never equals the title, so the
            // flag is true.
            _hasKfBoard = exclusionList.Find(x => x.Equals(DrabeBexText.KfSpecificTestsManualTitle)) != DrabeBexText.KfSpecificTestsManualTitle;
            _hasPxBoard = exclusionList.Find(x => x.Equals(DrabeBexText.PxPumpsManualTestTitle)) != DrabeBexText.PxPumpsManualTestTitle;
            _core = core;
            _drabeBexCommunication = drabeBexCommunication;
        }

        private async Task EnsureConnection(CancellationToken cancellationToken)
        {
            try
            {
                DrabeBexError resultStatusTest = await _drabeBexCommunication.RunStatusTestAsync(cancellationToken);
                // A non-empty error detail means the device answered with an error, so the link is
                // dropped before the core state is checked below.
                if (resultStatusTest.errorDetail != string.Empty)
                {
                    // Device is turned off but still connected
                    // Disconnect now to make Device Assignment show up.
                    await ((DrabeBexCommunication) _drabeBexCommunication).DisconnectAsync(cancellationToken);
                }
            }
            catch(CommandFailedException)
            {
                // Device already turned off and handled next
            }
            catch (InvalidOperationException)
            {
                // Device already lost connection and handled next
            }

            // Exceptions from the status test are swallowed above, so the core state decides: when
            // it is not connected the flag is set and ConnectorException stops the caller.
            if (_core.CoreState != CoreState.Connected)
            {
                _needsConnectionUpdate = true;
                throw new ConnectorException();
            }

            // Reached only while connected; a refresh is owed only after an earlier call threw,
            // and the flag is cleared so it happens once.
            if (_needsConnectionUpdate)
            {
                _needsConnectionUpdate = false;
                ((DrabeBexCommunication) _drabeBexCommunication).UpdateConnection();
            }
        }

        public override async Task Finish()
        {
            // If EnsureConnection throws, base.Finish is skipped and the activity stays
            // unfinished.
            await EnsureConnection(CancellationTokenSource.Token);
            await base.Finish();
        }

        protected override void CreateRecord()
        {
            base.CreateRecord();
            // Runs after the base record is created.
            CreateCustomerReportEntry();
        }

        protected override void OnReset()
        {
            var items = new List<ChecklistItem>()
            {
                new ChecklistItem("A)", "SwitchOffInstrument", "DrabeBex:SwitchOffInstrument", CreateOptions(), true),
                new ChecklistItem("B)", "CleanAllCables", "DrabeBex:CleanAllCables", CreateOptions(), true),
                new ChecklistItem("C)", "CleanCompleteHousing", "DrabeBex:CleanCompleteHousing", CreateOptions(), true),
                new ChecklistItem("D)", "CleanPowerButtonAndStatusLed", "DrabeBex:CleanPowerButtonAndStatusLed", CreateOptions(), true),
            };
            List<ChecklistItem> prettyColumns;
            string[] letters;
            if (_hasKfBoard)
            {
                prettyColumns = new List<ChecklistItem>()
                {
                    new ChecklistItem("E)", "CleanSampleRack", "DrabeBex:CleanSampleRack", CreateOptions(), true),
                    new ChecklistItem("F)", "CleanOvenVialCompartment", "DrabeBex:CleanOvenVialCompartment", CreateOptions(), true),
                    new ChecklistItem("G)", "CleanNeedleUnit", "DrabeBex:CleanNeedleUnit", CreateOptions(), true),
                    new ChecklistItem("H)", "CleanProtectiveCover", "DrabeBex:CleanProtectiveCover", CreateOptions(), true),
                };
                letters = new[] { "I)", "J)" };
            }
            else if (_hasPxBoard)
            {
                // A model name containing "One" gets a sampling-position item as E instead of the
                // sample rack.
                prettyColumns = new List<ChecklistItem>()
                {
                    _core.Connection.DeviceIdentification.ModelName.Contains("One")
                        ? new ChecklistItem("E)", "CleanSamplingPosition", "DrabeBex:CleanSamplingPosition", CreateOptions(), true)
                        : new ChecklistItem("E)", "CleanSampleRack", "DrabeBex:CleanSampleRack", CreateOptions(), true),
                    new ChecklistItem("F)", "CleanNeedleUnit", "DrabeBex:CleanNeedleUnit", CreateOptions(), true),
                    new ChecklistItem("G)", "CleanProtectiveCover", "DrabeBex:CleanProtectiveCover", CreateOptions(), true),
                    new ChecklistItem("H)", "CleanRinsingStation", "DrabeBex:CleanRinsingStation", CreateOptions(), true),
                    new ChecklistItem("I)", "CleanDryingUnit", "DrabeBex:CleanDryingUnit", CreateOptions(), true),
                };
                letters = new[] { "J)", "K)" };
            }
            else
            {
                prettyColumns = new List<ChecklistItem>()
                {
                    new ChecklistItem("E)", "CleanSampleRack", "DrabeBex:CleanSampleRack", CreateOptions(), true),
                    new ChecklistItem("F)", "CleanTitrationHead", "DrabeBex:CleanTitrationHead", CreateOptions(), true),
                };
                letters = new[] { "G)", "H)" };
            }

            // The closing letters continue from the last letter of the chosen middle block.
            var remainingItems = new List<ChecklistItem>()
            {
                new ChecklistItem(letters[0], "CleanPeripheralsIncludingTubes", "DrabeBex:CleanPeripheralsIncludingTubes", CreateOptions(), true),
                new ChecklistItem(letters[1], "SwitchOnInstrumentAndContinue", "DrabeBex:SwitchOnInstrumentAndContinue", CreateOptions(), true),
            };
            // The head list has exactly four items, so Take(4) keeps all of them.
            _items = items.Take(4).Concat(prettyColumns).Concat(remainingItems).ToArray();

            base.OnReset();
        }

        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (IChecklistItem checklistItem in Checklist)
            {
                // Items without options are skipped; any item with options must have one checked,
                // or First throws InvalidOperationException.
                if (checklistItem.Options.Any())
                {
                    formattedResult.AppendParameter(new TranslatableParameter
                    {
                        Key = checklistItem.TextKey,
                        Value = checklistItem.Options.First(option => option.IsChecked).NameKey,
                    });
                }
            }
        }

        protected override void AppendRemarks(FormattedResult formattedResult)
        {
            // Writes the remark as entered, which may be empty.
            formattedResult.AppendParameter(new Parameter { Key = "Base:RemarksTitle", Value = Remark });
        }

        protected override ICustomerReportItem AddComments()
        {
            ICustomerReportItem comments = TableBuilder.createTable("Comments", "", DrabeBexText.Comments);

            // An empty or null remark is shown as the translated N/A text.
            TableBuilder.addDataRowToTable((Table)comments, "", "", string.IsNullOrEmpty(Remark) ? Text.NA : Remark);

            return comments;
        }
    }
}
