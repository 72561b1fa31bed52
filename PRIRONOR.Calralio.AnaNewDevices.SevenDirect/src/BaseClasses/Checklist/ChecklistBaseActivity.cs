/*
 * Runs a checklist that is split over several ChecklistTable objects and reports on it. While the
 * activity is active, every option's PropertyChanged is wired to Item_PropertyChanged, which
 * recomputes State over all tables. OnReset moves those handlers onto the rows the tables hold
 * after their reset. The ticked options give the executor result, the formatted result parameters
 * and the customer report tables. Initialization disconnects a connected device, and Finish
 * reconnects one whose core reports DeviceCompleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Checklist;
using Prism.Commands;
using ReportHelper = PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    #region Activity

    public abstract class ChecklistBaseActivity : WorkflowChecklistBaseActivity
    {
        /// <summary>
        /// Core state decides whether Finish reconnects and whether initialization disconnects.
        /// </summary>
        protected ICore Core { get; private set; }
        protected IDeviceCommunication DeviceCommunication { get; private set; }
        /// <summary>
        /// True from OnActivateAsync until OnDeactivate; OnReset uses it to decide whether option
        /// handlers are moved.
        /// </summary>
        private bool _watching;
        
        public IEnumerable<ChecklistTable> ChecklistTables { get; protected set; }

        public override IEnumerable<IChecklistItem> Checklist => null;

        /// <summary>
        /// Options come from the first table only; a null ChecklistTables gives null, and an empty
        /// one makes First throw.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => ChecklistTables?.First().ChecklistOptions;

        /// <summary>
        /// Past the first step, data is unsaved when a remark was typed or any option in any table
        /// is ticked; a completed checklist always counts as unsaved. Example: State NotAllChecked,
        /// empty remark, one ticked option gives true.
        /// </summary>
        public override bool HasUnsavedData =>
            (State != ChecklistActivityState.FirstStepNotComplete && (Remark.Length > 0 || ChecklistTables.Any(table =>
                table.Checklist.Any(item => item.Options.Any(option => option.IsChecked))))) ||
            State == ChecklistActivityState.Completed;

        /// <summary>
        /// The activity starts in NotAllChecked; a null core or device communication throws
        /// ArgumentNullException before anything is stored.
        /// </summary>
        public ChecklistBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(ChecklistActivityState.NotAllChecked, recordService)
        {
            Initialize(core, deviceCommunication);
        }

        private void Initialize(ICore core, IDeviceCommunication deviceCommunication)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }
            if (deviceCommunication == null)
            {
                throw new ArgumentNullException(nameof(deviceCommunication));
            }
            
            Core = core;
            DeviceCommunication = deviceCommunication;
        }

        protected override void OnReset()
        {
            // While active the handlers move from the old rows' options to the new ones.
            foreach (var option in (_watching ? ChecklistTables : Enumerable.Empty<ChecklistTable>()).SelectMany(table => table.Checklist).SelectMany(item => item.Options))
            {
                // Handlers come off the rows held before the reset, so options no longer shown
                // stop changing State.
                option.PropertyChanged -= Item_PropertyChanged;
            }
            foreach (var table in ChecklistTables)
            {
                // Each table reloads its rows from its item source and raises a Checklist change.
                table.Reset();
            }
            foreach (var option in (_watching ? ChecklistTables : Enumerable.Empty<ChecklistTable>()).SelectMany(table => table.Checklist).SelectMany(item => item.Options))
            {
                // Handlers are attached to whatever rows the tables hold now, and only while
                // active.
                option.PropertyChanged += Item_PropertyChanged;
            }
            base.OnReset();
        }

        /// <summary>
        /// The options live in the tables, so their changes are followed there while the checklist
        /// is active.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Set before subscribing so that a reset during activity rewires the handlers.
            _watching = true;
            foreach (var option in ChecklistTables.SelectMany(table => table.Checklist).SelectMany(item => item.Options))
            {
                option.PropertyChanged += Item_PropertyChanged;
            }

            // Completes at once, since nothing here is awaited.
            return Task.FromResult(0);
        }

        protected override void OnDeactivate()
        {
            // Cleared so that a reset after deactivation attaches no handlers.
            _watching = false;
            foreach (var option in ChecklistTables.SelectMany(table => table.Checklist).SelectMany(item => item.Options))
            {
                option.PropertyChanged -= Item_PropertyChanged;
            }
        }

        protected override void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any option change recomputes over all tables: one item with no tick gives
            // NotAllChecked, otherwise ReadyForCompletion. Example: two items with only the first
            // ticked gives NotAllChecked, and ticking the second gives ReadyForCompletion.
            State = ChecklistTables.Any(table => table.Checklist.Any(item => item.Options.All(option => !option.IsChecked))) ?
                ChecklistActivityState.NotAllChecked :
                ChecklistActivityState.ReadyForCompletion;
        }
        
        protected override ExecutorResult GetExecutorResult()
        {
            // Single assumes exactly one ticked option per item; a Nok answer fails the checklist,
            // and a table with no options counts as Ok.
            return ChecklistOptions.Any()
                ? ChecklistTables.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.Nok)) ? ExecutorResult.Nok
                : ChecklistTables.All(table => table.Checklist.All(item => item.Options.Single(option => option.IsChecked)
                                                       .RelatedResult != ExecutorResult.WarningOccured)) ? ExecutorResult.Ok : ExecutorResult.WarningOccured
                : ExecutorResult.Ok;
        }
        
        /// <summary>
        /// Tables without options are skipped; for the others a title is written only for a
        /// non-empty key, then one parameter for each item.
        /// </summary>
        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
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
                    foreach (var checklistItem in checklistTable.Checklist)
                    {
                        // First throws when an item has no ticked option, so this relies on Finish
                        // having required ReadyForCompletion.
                        formattedResult.AppendParameter(new ChecklistParameter
                        {
                            Key = checklistItem.TextKey,
                            Value = checklistItem.Options.First(option => option.IsChecked).NameKey
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Builds one report table for each checklist table, with Check and Result columns. Items
        /// without options are left out, but the table is still added even if it ends up with no
        /// rows.
        /// </summary>
        protected override IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
        {
            List<ICustomerReportItem> tables = new List<ICustomerReportItem>();
            foreach (var checklistTable in ChecklistTables)
            {
                ICustomerReportItem table = ReportHelper.TableBuilder.createTable(
                    "VisualChecksAndCleaning", checklistTable.TableTitle,
                    AnaSevenText.Check, AnaSevenText.Result);
                foreach (var checklistItem in checklistTable.Checklist)
                {
                    if (checklistItem.Options.Any())
                    {
                        ReportHelper.TableBuilder.addDataRowToTable(
                            (Table) table,
                            "", "", checklistItem.Text,
                            checklistItem.Options.First(option => option.IsChecked).Name);
                    }
                }
                tables.Add(table);
            }
            return tables;
        }

        protected override void AppendRemarks(FormattedResult formattedResult)
        {
            // The remarks get their own title ahead of the text the base writes.
            formattedResult.AppendTitle(new Title
            {
                Key = AnaTextKeys.ActivityTitleKeyRemarks
            });
            base.AppendRemarks(formattedResult);
        }
        
        public override async Task Finish()
        {
            // Finishing is allowed only when every item has a tick; otherwise
            // InvalidOperationException is thrown.
            if (State != ChecklistActivityState.ReadyForCompletion)
            {
                throw new InvalidOperationException();
            }
            
            try
            {
                // A completed device session is reconnected before finishing, and State shows
                // Reconnecting meanwhile.
                if (Core.CoreState == CoreState.DeviceCompleted)
                {
                    State = ChecklistActivityState.Reconnecting;
                    await DeviceCommunication.ReconnectAsync(CancellationToken.None);
                }
            }
            catch
            {
            }
            finally
            {
                // Restored whether the reconnect succeeded, failed or was skipped; any reconnect
                // error is dropped, so base.Finish always runs with ReadyForCompletion.
                State = ChecklistActivityState.ReadyForCompletion;
            }
            
            await base.Finish();
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // A connected device is disconnected before the base initializes; a failing
                // disconnect is ignored and initialization goes on.
                if (Core.CoreState == CoreState.Connected)
                {
                    await DeviceCommunication.DisconnectAsync(cancellationToken);
                }
            }
            catch
            {
            }
            
            await base.OnInitializeAsync(cancellationToken);
        }
    }

    #endregion
}
