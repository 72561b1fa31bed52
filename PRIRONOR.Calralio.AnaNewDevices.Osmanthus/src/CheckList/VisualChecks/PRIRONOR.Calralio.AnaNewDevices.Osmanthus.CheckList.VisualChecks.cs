/*
 * Runs a visual-check checklist of seven items covering the power supply, lid locker, housing,
 * screws, display, cuvette carousels and lamp, without talking to the instrument. Cancel sets a
 * Cancel result, and Finish moves to the VisualChecksFinish state before the base logic runs. The
 * customer report gets a table of every item with its checked option, followed by a separate text
 * item that repeats the lamp check's answer. The view model maps State to an instruction that asks
 * the user to unplug the instrument first, and it refreshes that instruction and the proceed
 * command when State changes.
 */
using PRIRONOR.Calralio.Activity.Checklist;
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
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CheckList.VisualChecks
{
    /// <summary>
    /// Interaction logic for VisualChecksActivityView.xaml
    /// </summary>
    public partial class VisualChecksActivityView
    {
        public VisualChecksActivityView()
        {
            InitializeComponent();
        }
    }


    public class VisualChecksActivity : WorkflowChecklistBaseActivity
    {
        /// <summary>
        /// Stays null until OnReset runs, so Checklist and the report code need a reset first.
        /// </summary>
        ChecklistItem[] _items;

        public override string Name => OsmanthusText.VisualChecksTitle;

        protected override string ListId => OsmanthusTest.VisualChecks.ToString();

        public VisualChecksActivity(IRecordService recordService) : base(ChecklistActivityState.Start, recordService, null, "", "", "", "")
        {
        }

        public override IEnumerable<IChecklistItemOption> ChecklistOptions => CreateOptions();

        /// <summary>
        /// Replaced counts as Pass, Need Attention maps to Incomplete and NA maps to NotApplicable.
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
            // Every item gets its own option array so that checked states stay separate. The lamp
            // item's identifier must match the one the report code searches for.
            _items = new[]
            {
                new ChecklistItem("A", "PowerSupplyIsOriginal", "CommonBaseClasses:PowerSupplyIsOriginal", CreateOptions(), true),
                new ChecklistItem("B", "LidLockerInGoodCondition", "Osmanthus:LidLockerInGoodCondition", CreateOptions(), true),
                new ChecklistItem("C", "HousingLidAndBackCover", "CommonBaseClasses:HousingLidAndBackCover", CreateOptions(), true),
                new ChecklistItem("D", "ScrewsAreTight", "CommonBaseClasses:ScrewsAreTight", CreateOptions(), true),
                new ChecklistItem("E", "DisplayHasNoDamages", "CommonBaseClasses:DisplayHasNoDamages", CreateOptions(), true),
                new ChecklistItem("F", "CuvetteCarouselsHasNoDamages", "CommonBaseClasses:CuvetteCarouselsHasNoDamages", CreateOptions(), true),
                new ChecklistItem("G", "LampIsInGoodCondition", "CommonBaseClasses:LampIsInGoodCondition", CreateOptions(), true),
            };

            base.OnReset();
        }

        public override IEnumerable<IChecklistItem> Checklist => _items;

        /// <summary>
        /// Only delegates to the base class and adds no behaviour.
        /// </summary>
        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            return base.OnActivateAsync(cancellationToken);
        }

        protected override async Task OnCancelAsync()
        {
            // Result is set to Cancel before the base cancel runs.
            Result = ExecutorResult.Cancel;
            await base.OnCancelAsync();
        }

        public override async Task Finish()
        {
            // Changing State raises PropertyChanged, so the view model refreshes before the base
            // finish runs.
            State = ChecklistActivityState.VisualChecksFinish;
            await base.Finish();
        }

        protected override IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
        {
            var listToReturn = new List<ICustomerReportItem>();
            // The table title is the activity's Name, whereas the functional checks use a fixed
            // checklist title.
            var checklist = TableBuilder.createTable(ListId, Name, OsmanthusText.Check, OsmanthusText.Result);
            foreach (var item in Checklist)
            {
                // Items without options are skipped. Each of the others needs a checked option, or
                // First throws InvalidOperationException.
                if (item.Options.Any())
                {
                    TableBuilder.addDataRowToTable((Table)checklist, "", "", item.Text, item.Options.First(option => option.IsChecked).Name);
                }
            }
            listToReturn.Add(checklist);

            // for proper text line break
            var identifier = "LampIsInGoodCondition";
            // First throws if no item carries this identifier, so renaming the lamp item in
            // OnReset without changing this string breaks the report.
            var lampCheck = Checklist.First(x => x.Identifier == identifier);
            // The lamp answer is added again as a separate text item after the table, so it
            // appears twice in the report items.
            ICustomerReportItem textItem = new CustomerReportFunctions.CustomerReportItems.Text(identifier, "", lampCheck.Options.First(x => x.IsChecked).Name);
            listToReturn.Add(textItem);

            return listToReturn;
        }
    }

    public class VisualChecksActivityViewModel : ChecklistActivityViewModel
    {
        private readonly VisualChecksActivity _activity;

        public override Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    // Start, VisualChecksFinish and Cancelling share one instruction, Waiting
                    // shows a please-wait text, and any other state throws.
                    case ChecklistActivityState.Start:
                    case ChecklistActivityState.VisualChecksFinish:
                    case ChecklistActivityState.Cancelling:
                        // The unplug text and the steps text are joined with a newline, so they
                        // show on two lines of the instruction's first part.
                        return new Instruction(CommonBaseClasses.Properties.CommonBaseClassesText.UnplugTheInstrument + "\n" +
                            CommonBaseClasses.Properties.CommonBaseClassesText.PerformTheStepsBelow,
                            CommonBaseClasses.Properties.CommonBaseClassesText.AfterCompletionPressFinish);
                    case ChecklistActivityState.Waiting:
                        return new Instruction("", Balance.Properties.Text.PleaseWait);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public VisualChecksActivityViewModel(VisualChecksActivity activity) : base(activity)
        {
            _activity = activity;

            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only State changes refresh the instruction and the proceed command.
            if (e.PropertyName == nameof(_activity.State))
            {
                RaisePropertyChanged(nameof(Instruction));
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
