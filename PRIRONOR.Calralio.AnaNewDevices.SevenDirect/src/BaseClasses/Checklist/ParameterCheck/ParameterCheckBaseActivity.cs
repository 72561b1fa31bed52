/*
 * Runs the parameter check as one checklist table whose items carry an extra requirement text, and
 * writes the answers to both the formatted result and a customer report table. After
 * initialization a background task polls device detection once per second: it waits for the device
 * to disappear, then counts each time it reappears. Each counted reappearance and each item change
 * re-runs Item_PropertyChanged. That method sets State from the answers to items A) and E) and
 * from whether two restarts have been seen. The polling task and the state calculation share the
 * counter and the last-seen detection flag.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.ParameterCheck
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CommonBaseClasses.DeviceCommunication;
    using CustomerReportFunctions;
    using CustomerReportFunctions.CustomerReportItems;
    using CustomerReportFunctions.Interfaces;
    using Logging;
    using Properties;
    using Record;
    using ReportHelper = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
    using Title = PRIRONOR.Calralio.Record.Title;

    public abstract class ParameterCheckBaseActivity : ChecklistBaseActivity
    {
        #region Fields and Properties
        private readonly static ILogger Logger = new Logger();

        public override string Name
        {
            get { return Properties.AnaSevenText.ParameterCheckTitle; }
        }

        /// <summary>
        /// Last detection result seen by the polling loop. It starts false, so the first detection
        /// after power-off counts as a transition.
        /// </summary>
        private bool _isDeviceDetected = false;
        /// <summary>
        /// Counts false-to-true detection transitions. It is only ever incremented, so once it
        /// reaches two the restart condition stays met for this instance.
        /// </summary>
        private int _deviceDetectedCounter = 0;
        private bool _deviceHasRestartedTwice
        {
            get
            {
                return _deviceDetectedCounter >= 2;
            }
        }

        protected override string ListId
        {
            get
            {
                return "ParameterCheck";
            }
        }

        protected override string MainTitle
        {
            get
            {
                return Properties.AnaSevenText.ParameterCheckTitle;
            }
        }
        #endregion

        public ParameterCheckBaseActivity(IParameterCheckChecklist parameterCheckChecklist, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            InitializeChecklistTables(parameterCheckChecklist);
        }

        #region Methods
        /// <summary>
        /// Throws ArgumentNullException before ChecklistTables is assigned. Exactly one table is
        /// built, of type ChecklistWithAdditionalTextTable; the casts in both report methods and
        /// ChecklistTables.First() in Item_PropertyChanged rely on that.
        /// </summary>
        private void InitializeChecklistTables(IParameterCheckChecklist parameterCheckChecklist)
        {
            if (parameterCheckChecklist == null)
            {
                throw new ArgumentNullException("parameterCheckChecklist");
            }

            ChecklistTables = new[]
            {
                new ChecklistWithAdditionalTextTable(
                    new ChecklistTableData(parameterCheckChecklist),
                    "Activities:Check",
                    "Activities:Requirement",
                    "Activities:Instrument")
            };
        }

        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            // Tables with no options are skipped entirely. A title row is written only when
            // TableTitleKey is non-empty, then one header row with the main and additional column
            // keys, then one row per item.
            foreach (var checklistTable in ChecklistTables)
            {
                if (checklistTable.ChecklistOptions.Any())
                {
                    if (checklistTable.TableTitleKey != string.Empty)
                    {
                        formattedResult.AppendTitle(new Title
                        {
                            Key = checklistTable.TableTitleKey
                        });
                    }

                    var checklistWithAdditionalTextTable = (ChecklistWithAdditionalTextTable)checklistTable;

                    formattedResult.AppendParameter(new ChecklistWithAdditionalTextParameterHeader
                    {
                        Key = checklistWithAdditionalTextTable.MainColumnTitleKey,
                        KeyAdditional = checklistWithAdditionalTextTable.AdditionalColumnTitleKey
                    });

                    foreach (var checklist in checklistTable.Checklist)
                    {
                        var checklistWithAdditionalText = (ChecklistItemWithAdditionalText)checklist;
                        // Value is the NameKey of the first checked option, so every item must
                        // have a checked option here or First throws InvalidOperationException.
                        formattedResult.AppendParameter(new ChecklistWithAdditionalTextParameter
                        {
                            Key = checklistWithAdditionalText.TextKey,
                            KeyAdditional = checklistWithAdditionalText.AdditionalTextKey,
                            Value = checklist.Options.First(option => option.IsChecked).NameKey
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Builds one customer report table per checklist table, with main text, additional text
        /// and a result column. Unlike AppendChecklistTable, items with no options are skipped one
        /// at a time rather than whole tables, and the result cell uses the option's Name rather
        /// than its NameKey.
        /// </summary>
        protected override IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
        {
            var customerReportItems = new List<ICustomerReportItem>();
            foreach (var checklistTable in ChecklistTables)
            {
                var checklistWithAdditionalTextTable = (ChecklistWithAdditionalTextTable)checklistTable;
                var table = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper.TableBuilder.createTable(
                    "ParameterCheck",
                    checklistWithAdditionalTextTable.TableTitle,
                    checklistWithAdditionalTextTable.MainColumnTitle,
                    checklistWithAdditionalTextTable.AdditionalColumnTitle,
                    Properties.AnaSevenText.Result);

                foreach (var checkList in checklistTable.Checklist)
                {
                    if (checkList.Options.Any())
                    {
                        var checklistWithAdditionalText = (ChecklistItemWithAdditionalText)checkList;
                        // The two empty strings fill the cells ahead of the text columns. The
                        // result cell takes the first checked option's Name, so again one option
                        // must be checked.
                        ReportHelper.TableBuilder.addDataRowToTable(
                            (Table)table,
                            "",
                            "",
                            checklistWithAdditionalText.Text,
                            checklistWithAdditionalText.AdditionalText,
                            checkList.Options.First(option => option.IsChecked).Name);
                    }
                }

                customerReportItems.Add(table);
            }

            return customerReportItems;
        }

        /// <summary>
        /// Starts a fire-and-forget task and returns at once; the caller does not wait for it. Both
        /// loops stop on cancellation, and a delay given the token throws TaskCanceledException
        /// inside the task when cancelled mid-wait.
        /// </summary>
        private void BackgroundWorker(int delayInMilliseconds, CancellationToken cancellationToken)
        {
            Task.Run(async () =>
            {
                while (!cancellationToken.IsCancellationRequested && DeviceCommunication.IsDeviceDetected())
                {
                    Logger.Debug("Device is still powered on. Wait for device to be powered off.");
                    await Task.Delay(TimeSpan.FromMilliseconds(delayInMilliseconds), cancellationToken);
                }

                Logger.Debug("Device is now powered off.");

                // Example: device off, then on (counter 1), off, then on again (counter 2) ends
                // the loop. Only off-to-on edges count, and each one re-evaluates State with a
                // null event argument, which the override does not read.
                while (!cancellationToken.IsCancellationRequested && !_deviceHasRestartedTwice)
                {
                    var isDeviceDetected = DeviceCommunication.IsDeviceDetected();
                    if (_isDeviceDetected != isDeviceDetected)
                    {
                        _isDeviceDetected = isDeviceDetected;
                        if (_isDeviceDetected)
                        {
                            _deviceDetectedCounter++;

                            Item_PropertyChanged(this, null);
                        }
                    }

                    Logger.Debug(string.Format("deviceDetectedCounter = {0}", _deviceDetectedCounter));
                    await Task.Delay(TimeSpan.FromMilliseconds(delayInMilliseconds), cancellationToken);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Base initialization completes first; polling then starts with a 1000 ms interval tied to
        /// the same cancellation token.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            BackgroundWorker(1000, cancellationToken);
        }

        /// <summary>
        /// Recomputes State from scratch on every item change and after each counted restart. The
        /// lookups match item Identifier and option Name against fixed values, so renaming
        /// ParameterCheckChecklist1, ParameterCheckChecklist5 or those option texts makes First
        /// throw.
        /// </summary>
        protected override void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var accessLevelNotOk = ChecklistTables.First().Checklist.First(checklist => checklist.Identifier == "ParameterCheckChecklist1").Options.First(option => option.Name == Properties.AnaSevenText.NotOk).IsChecked;
            var accessLevelReplaced = ChecklistTables.First().Checklist.First(checklist => checklist.Identifier == "ParameterCheckChecklist1").Options.First(option => option.Name == Properties.AnaSevenText.Replaced).IsChecked;
            // Example: with every item answered, A) Ok, E) Not ok and no restarts yet,
            // powerOffNotOk is true and nothing is Replaced, so State becomes AskForRestartState
            // until the counter reaches two.
            var powerOffNotOk = ChecklistTables.First().Checklist.First(checklist => checklist.Identifier == "ParameterCheckChecklist5").Options.First(option => option.Name == Properties.AnaSevenText.NotOk).IsChecked;
            var powerOffReplaced = ChecklistTables.First().Checklist.First(checklist => checklist.Identifier == "ParameterCheckChecklist5").Options.First(option => option.Name == Properties.AnaSevenText.Replaced).IsChecked;
            // Not all checked while any item is still unanswered; then completed once two restarts
            // have been seen, or if neither item A) nor E) is marked not ok, or either of them is
            // marked replaced; otherwise ask for a restart.
            State = ChecklistTables.Any(table => table.Checklist.Any(item => item.Options.All(option => !option.IsChecked)))
                ? Activity.Checklist.ChecklistActivityState.NotAllChecked
                : (_deviceHasRestartedTwice || !accessLevelNotOk && !powerOffNotOk) ||
                 accessLevelReplaced || powerOffReplaced
                ? Activity.Checklist.ChecklistActivityState.ListCompletedState
                : Activity.Checklist.ChecklistActivityState.AskForRestartState;
        }
        #endregion
    }
}
