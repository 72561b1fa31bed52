/*
 * Runs a checklist activity made of several checklists and folds their answers into one state, one
 * executor result and the report output. OnInitializeAsync fills ChecklistList through the
 * overridable GetInitializedChecklist, which by default wraps the injected items in a single
 * checklist. Most members read that list, so initialization must come before them. The overridden
 * Item_PropertyChanged handler moves State between WaitingForCompletion and WaitingForUser, and
 * Finish proceeds only from WaitingForUser. The executor result, the formatted result and the
 * customer report tables are built by walking the checklists in list order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using ModuleType = PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.ModuleType;
using Table = PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems.Table;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.MultipleChecklist
{
    public abstract class MultipleChecklistBaseActivity : AnaNewDevicesChecklistBaseActivity
    {
        private readonly ICore _core;
        private readonly IDeviceCommunication _deviceCommunication;
        private readonly IChecklistItems _checklistItems;
        /// <summary>
        /// Null until OnInitializeAsync assigns it; ChecklistList, ChecklistOptions,
        /// HasUnsavedData, OnReset and the report methods all read it.
        /// </summary>
        private IEnumerable<ISingleChecklist> _checklistList;
        protected ICore Core { get { return _core; } }
        protected IDeviceCommunication DeviceCommunication { get { return _deviceCommunication; } }

        public IEnumerable<ISingleChecklist> ChecklistList
        {
            get { return _checklistList; }
        }

        /// <summary>
        /// Returns null; the items live in each entry of ChecklistList instead.
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Exposes only the first checklist's options, or an empty list when there are no
        /// checklists. GetExecutorResult uses this to decide whether options exist at all.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get
            {
                if (!ChecklistList.Any())
                {
                    return new List<IChecklistItemOption>();
                }

                return ChecklistList.First().ChecklistOptions;
            }
        }

        /// <summary>
        /// Any remark text counts as unsaved data, even when no option is checked.
        /// </summary>
        public override bool HasUnsavedData
        {
            get
            {
                if (Remark.Length > 0)
                {
                    return true;
                }
                
                return ChecklistList.Any(checklist => checklist.HasUnsavedData);
            }
        }

        public override string Remark
        {
            get { return base.Remark; }
            set
            {
                // Rejects a value containing any character from
                // AquariusConstants.InvalidCharacters and leaves the stored remark unchanged.
                if (value.IndexOfAny(AquariusConstants.InvalidCharacters) != -1)
                {
                    throw new ArgumentException(AquariusText.NotAllowedCharacters);
                }

                base.Remark = value;
            }
        }
        
        /// <summary>
        /// The activity starts in WaitingForCompletion; recordService goes to the base without a
        /// null check here.
        /// </summary>
        public MultipleChecklistBaseActivity(IChecklistItems checklistItems, ICore core, IDeviceCommunication deviceCommunication, PRIRONOR.Calralio.Record.IRecordService recordService)
            : base(ChecklistActivityState.WaitingForCompletion, recordService)
        {
            if (checklistItems == null)
            {
                throw new ArgumentNullException("checklistItems");
            }
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            if (deviceCommunication == null)
            {
                throw new ArgumentNullException("deviceCommunication");
            }
            _checklistItems = checklistItems;
            _core = core;
            _deviceCommunication = deviceCommunication;
        }
        
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The list is assigned before base initialization continues.
            _checklistList = await GetInitializedChecklist(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// By default builds one checklist with identifier "1" over the injected items and an empty
        /// module record; derived activities override this to build several.
        /// </summary>
        protected virtual Task<List<ISingleChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            return Task.FromResult(new List<ISingleChecklist>()
            {
                new SingleChecklist("1", _checklistItems, new ModuleData("", "", ModuleType.None, false, ""))
            });
        }
        
        protected override void OnReset()
        {
            // Resets each checklist in place; the list itself is kept.
            foreach (var item in _checklistList)
            {
                item.Reset();
            }
        }

        protected override void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // WaitingForUser only when every item of every checklist has at least one checked
            // option; a single item with nothing checked keeps WaitingForCompletion. An empty
            // ChecklistList also yields WaitingForUser.
            State = ChecklistList.Any(checklist => checklist.Checklist.Any(item => item.Options.All(option => !option.IsChecked))) ? ChecklistActivityState.WaitingForCompletion : ChecklistActivityState.WaitingForUser;
        }
        
        protected override ExecutorResult GetExecutorResult()
        {
            ExecutorResult returnResult;
            if (ChecklistOptions.Any())
            {
                // Any Fail makes the result Fail. Example: Success and Unknown give Success, and
                // Fail and Success give Fail. Unknown and Unknown pass this line as Success and
                // become Unknown below.
                returnResult = ChecklistList.All(checklist => checklist.GetExecutorResult() != ExecutorResult.Fail) ? ExecutorResult.Success : ExecutorResult.Fail;
                if (ChecklistList.All(checklist => checklist.GetExecutorResult() == ExecutorResult.Unknown))
                {
                    returnResult = ExecutorResult.Unknown;
                }
            }
            else
            {
                // With no options in the first checklist there is nothing to judge, so the result
                // is Success.
                returnResult = ExecutorResult.Success;
            }
            return returnResult;
        }

        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            // Checklists without options are skipped; the title uses the section name when one is
            // set and falls back to the title key otherwise.
            foreach (var checklist in _checklistList)
            {
                if (checklist.ChecklistOptions.Any())
                {
                    if (checklist.SectionName != string.Empty)
                    {
                        formattedResult.AppendTitle(new Title() {Key = checklist.SectionName});
                    }
                    else
                    {
                        formattedResult.AppendTitle(new Title() { Key = checklist.TitleNameKey });
                    }
                    foreach (var item in checklist.Checklist)
                    {
                        // First throws if an item has no checked option; Finish runs only from
                        // WaitingForUser, where every item has one.
                        formattedResult.AppendParameter(new ChecklistParameter { Key = item.TextKey, Value = item.Options.First(option => option.IsChecked).NameKey });
                    }
                }
            }
        }

        protected override IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
        {
            var items = new List<ICustomerReportItem>();
            foreach (var checklist in ChecklistList)
            {
                // Unlike AppendChecklistTable, every checklist gets a table, even one with no
                // options; rows are added only for items that have options.
                var customerReportTable = TableBuilder.createTable("VisualChecksAndCleaning", checklist.SectionName, AquariusText.Step, AquariusText.Result);
                foreach (var item in checklist.Checklist)
                {
                    if (item.Options.Any())
                    {
                        TableBuilder.addDataRowToTable((Table)customerReportTable, "", "", item.Text, item.Options.First(option => option.IsChecked).Name);
                    }
                }
                items.Add(customerReportTable);
            }
            return items;
        }

        public override async Task Finish()
        {
            // Finishing is allowed only once every item has a checked option.
            if (State != ChecklistActivityState.WaitingForUser)
            {
                throw new InvalidOperationException();
            }
            try
            {
                // In activation mode the device is reconnected first, shown as SendingWakeupCall.
                // A reconnect error is caught and ignored, and the finally block restores
                // WaitingForUser so base.Finish still runs.
                if (_core.CoreState == CoreState.ActivationMode)
                {
                    State = ChecklistActivityState.SendingWakeupCall;
                    await _deviceCommunication.ReconnectAsync(CancellationToken.None);
                }
            }
            catch
            {
            }
            finally
            {
                State = ChecklistActivityState.WaitingForUser;
            }
            await base.Finish();
        }

        protected override void AppendRemarks(FormattedResult formattedResult)
        {
            // An empty-key parameter is written ahead of the base remarks.
            formattedResult.AppendParameter(new ChecklistParameter{ Key = ""});
            base.AppendRemarks(formattedResult);
        }
    }
}
