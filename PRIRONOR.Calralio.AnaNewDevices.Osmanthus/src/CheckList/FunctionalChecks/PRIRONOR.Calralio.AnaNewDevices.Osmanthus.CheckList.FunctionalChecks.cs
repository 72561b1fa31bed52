/*
 * Runs a functional-check checklist of two items, touchscreen response and fan rotation, each
 * answered with one of five options. On initialize the activity disconnects the instrument when
 * the core is logged in, and on cancel or finish it reconnects when the core reports Disconnected.
 * The customer report gets one table with each item's text and its checked option. The view model
 * turns the activity's State into the on-screen instruction and refreshes that instruction and the
 * proceed command whenever State changes.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Checklist;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CheckList.FunctionalChecks
{
    /// <summary>
    /// Interaction logic for FunctionalChecksActivityView.xaml
    /// </summary>
    public partial class FunctionalChecksActivityView
    {
        public FunctionalChecksActivityView()
        {
            InitializeComponent();
        }
    }


    public class FunctionalChecksActivity : WorkflowChecklistBaseActivity
    {
        /// <summary>
        /// Stays null until OnReset runs, so Checklist returns null before the first reset.
        /// </summary>
        ChecklistItem[] _items;
        readonly ICore _core;
        readonly IDeviceCommunication _deviceCommunication;
        public override string Name => CommonBaseClasses.Properties.CommonBaseClassesText.FunctionalChecksTitle;

        protected override string ListId => OsmanthusTest.FunctionalChecks.ToString();

        public FunctionalChecksActivity(IRecordService recordService, ICore core, IDeviceCommunication deviceCommunication) : base(ChecklistActivityState.Start, recordService, null, "", "", "", "")
        {
            // Both dependencies are used in the initialize and reconnect paths, so a null is
            // rejected here instead of failing later.
            if (core == null)
                throw new ArgumentNullException(nameof(core));
            if (deviceCommunication == null)
                throw new ArgumentNullException(nameof(deviceCommunication));

            _core = core;
            _deviceCommunication = deviceCommunication;
        }

        /// <summary>
        /// Builds a new option array on every read, so no caller shares option instances with the
        /// checklist items.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Replaced counts as Pass, Need Attention maps to Incomplete and NA maps to NotApplicable,
        /// so only the Fail option yields Fail.
        /// </summary>
        static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption {Name = "Balance:ChecklistResultPass", RelatedResult = ExecutorResult.Pass},
                new ChecklistItemOption {Name = "Balance:ChecklistResultFail", RelatedResult = ExecutorResult.Fail},
                new ChecklistItemOption {Name = "Balance:Replaced", RelatedResult = ExecutorResult.Pass},
                new ChecklistItemOption {Name = "Balance:ChecklistResultNeedAttention", RelatedResult = ExecutorResult.Incomplete},
                new ChecklistItemOption {Name = "Balance:NA", RelatedResult = ExecutorResult.NotApplicable}
            };
        }

        protected override void OnReset()
        {
            // Each item gets its own CreateOptions array because the options carry IsChecked
            // state, so checking an option on item A does not mark it on item B.
            _items = new[]
            {
                new ChecklistItem("A", "TouchScreenIsResponsive", "CommonBaseClasses:TouchScreenIsResponsive", CreateOptions(), true),
                new ChecklistItem("B", "FanIsRotatingNormally", "CommonBaseClasses:FanIsRotatingNormally", CreateOptions(), true),
            };

            base.OnReset();
        }

        public override IEnumerable<IChecklistItem> Checklist => _items;

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Disconnects only in the CoreLoggedIn state, and any exception is discarded so
                // the base initialization below still runs.
                if (_core.CoreState == CoreState.CoreLoggedIn)
                {
                    await _deviceCommunication.DisconnectAsync(cancellationToken);
                }
            }
            catch { }

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override void AppendRemarks(FormattedResult formattedResult)
        {
            // The free-text Remark is added to the formatted result under the Base:RemarksTitle
            // key.
            formattedResult.AppendParameter(new Parameter
            {
                Key = "Base:RemarksTitle",
                Value = Remark
            });
        }

        protected override async Task OnCancelAsync()
        {
            // Result is set to Cancel before the reconnect and the base cancel run.
            Result = ExecutorResult.Cancel;
            await TakeBackInstrumentAsync();
            await base.OnCancelAsync();
        }

        public override async Task Finish()
        {
            // Setting State first raises PropertyChanged, so the view model refreshes its
            // instruction and proceed command before the reconnect is awaited.
            State = ChecklistActivityState.FunctionalChecksFinish;
            await TakeBackInstrumentAsync();
            await base.Finish();
        }

        // The instrument released on start is connected again, as the other checklists that release it do; a
        // failed reconnect leaves it to the shell's reconnect prompt.
        private async Task TakeBackInstrumentAsync()
        {
            try
            {
                // Reconnects only when the state is exactly Disconnected. Neither caller has a
                // token, so the reconnect cannot be cancelled, and any exception is discarded.
                if (_core.CoreState == CoreState.Disconnected)
                    await _deviceCommunication.ReconnectAsync(CancellationToken.None);
            }
            catch { }
        }

        protected override IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
        {
            var listToReturn = new List<ICustomerReportItem>();
            var checklist = TableBuilder.createTable(ListId, OsmanthusText.Checklist, OsmanthusText.Check, OsmanthusText.Result);
            foreach (var item in Checklist)
            {
                // Items without options are skipped. Every other item must have a checked option
                // by now, or First throws InvalidOperationException.
                if (item.Options.Any())
                {
                    TableBuilder.addDataRowToTable((Table)checklist, "", "", item.Text, item.Options.First(option => option.IsChecked).Name);
                }
            }
            // The list always holds exactly one table, even when no rows were added.
            listToReturn.Add(checklist);
            return listToReturn;

        }
    }

    public class FunctionalChecksActivityViewModel : ChecklistActivityViewModel
    {
        private readonly FunctionalChecksActivity _activity;

        public override Instruction Instruction
        {
            get
            {
                // Start, FunctionalChecksFinish and Cancelling all show the same instruction,
                // Waiting shows a please-wait text, and any other state throws.
                switch (_activity.State)
                {
                    case ChecklistActivityState.Start:
                    case ChecklistActivityState.FunctionalChecksFinish:
                    case ChecklistActivityState.Cancelling:
                        return new Instruction(CommonBaseClasses.Properties.CommonBaseClassesText.PerformTheStepsBelow,
                            CommonBaseClasses.Properties.CommonBaseClassesText.AfterCompletionPressFinish);
                    case ChecklistActivityState.Waiting:
                        return new Instruction("", Balance.Properties.Text.PleaseWait);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public FunctionalChecksActivityViewModel(FunctionalChecksActivity activity) : base(activity)
        {
            _activity = activity;

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only State changes matter, because Instruction and the proceed command's
            // availability both depend on State.
            if (e.PropertyName == nameof(_activity.State))
            {
                RaisePropertyChanged(nameof(Instruction));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
