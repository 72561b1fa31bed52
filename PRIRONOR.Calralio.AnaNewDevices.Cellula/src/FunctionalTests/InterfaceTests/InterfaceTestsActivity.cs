/*
 * Runs Cellula interface tests through a method executor and records each outcome by checking one
 * option of a checklist item. StartInterfaceTestJob maps a button index to a test. DoCellulaJob
 * resets that item to not-executed, stores its identifier in actTestString and starts the executor
 * on a background task. When the executor reports MethodExecutorState changes, the handler writes
 * pass or fail into the stored item and clears TestIsRunning. The checklist items are built only
 * in OnReset. In a workflow, three of them are mandatory, and AreAllMandatoryTestsDone checks
 * those three.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.StdChecklistReportActivity;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.InterfaceTests
{
    public class InterfaceTestsActivity : ChecklistReportActivity
    {
        /// <summary>
        /// Read only on activation, to decide whether the activity runs at all.
        /// </summary>
        private readonly ICore _core;
        /// <summary>
        /// Subscribed to on activation and unsubscribed from on cancel; its state changes drive the
        /// result recording.
        /// </summary>
        public IMethodExecutor MethodExecutor;
        private bool testIsRunning;
        /// <summary>
        /// Null until OnReset assigns it, so Checklist and every method that loops over it depend
        /// on a prior reset.
        /// </summary>
        private ChecklistItem[] _items;

        public override string Name
        {
            get { return CellulaText.InterfaceTestsTitle; }
        }

        /// <summary>
        /// The activity part of the id of its report section: its type and its name.
        /// </summary>
        public static string Name_InterfaceTestsCustomerReportBasePropertyController => typeof(InterfaceTestsActivity).FullName + "::" + PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report.BinSection.replaceUnallowedNameChar(CellulaText.InterfaceTestsTitle);

        /// <summary>
        /// Returns the live items, so SetResult and GetResult read and change the same option
        /// objects that the report and UI use.
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist
        {
            get { return _items; }
        }

        /// <summary>
        /// Builds a new array on each get, so checking an option here does not reach any checklist
        /// item.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get
            {
                return CreateOptions();
            }
        }

        /// <summary>
        /// Set per test in StartInterfaceTestJob; the view model reads it to choose between the two
        /// running instructions.
        /// </summary>
        public bool NeedsDeviceGuiAttention { get; set; }

        public bool TestIsRunning
        {
            get { return testIsRunning; }
            set
            {
                testIsRunning = value;
                // The view model reacts to any property change of this activity by re-evaluating
                // its commands and instruction.
                RaisePropertyChanged("TestIsRunning");
            }
        }

        /// <summary>
        /// A fresh set of three options with NA checked, so a new item reads as
        /// TestResultNotExecuted in GetResult. Each ExecutorResult that SetResult receives matches
        /// exactly one option.
        /// </summary>
        private static IChecklistItemOption[] CreateOptions()
        {
            return new IChecklistItemOption[]
            {
                new ChecklistItemOption
                {
                    Name = "Balance:ChecklistResultPass",
                    RelatedResult = ExecutorResult.TestResultPass
                },
                new ChecklistItemOption
                {
                    Name = "Balance:ChecklistResultFail",
                    RelatedResult = ExecutorResult.TestResultFail
                },
                new ChecklistItemOption
                {
                    Name = "Balance:NA",
                    RelatedResult = ExecutorResult.TestResultNotExecuted,
                    IsChecked = true
                }
            };
        }

        #region public functions

        public InterfaceTestsActivity(IRecordService recordService, ICore core, IMethodExecutor methodExecutor) : base(ChecklistActivityState.Started, recordService)
        {
            MethodExecutor = methodExecutor;
            _core = core;
        }

        #endregion

        #region Overrides of ChecklistActivity

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // When the system is not connected, the activity completes at once, without
            // subscribing to the executor or running base activation.
            if (_core.CoreState != CoreState.SystemConnected)
            {
                this.RaiseCompleted();
                return;
            }
            // Subscribes before base activation so that no executor state change is missed once
            // the activity is active.
            MethodExecutor.PropertyChanged += MethodExecutorOnPropertyChanged;
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnCancelAsync()
        {
            // The handler is removed before Cancel, so state changes raised during cancellation do
            // not reach MethodExecutorOnPropertyChanged.
            MethodExecutor.PropertyChanged -= MethodExecutorOnPropertyChanged;
            MethodExecutor.Cancel();
            await base.OnCancelAsync();
        }

        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            foreach (IChecklistItem checklistItem in Checklist)
            {
                if (checklistItem.Options.Any())
                {
                    // First needs a checked option. SetResult always leaves exactly one checked,
                    // because the result it receives equals the RelatedResult of one option.
                    formattedResult.AppendParameter(new TranslatableParameter
                    {
                        Key = checklistItem.Identifier,
                        Value = checklistItem.Options.First(option => option.IsChecked).NameKey
                    });
                }
            }
            // A title keyed Cellula:EmptyString follows the parameter rows.
            formattedResult.AppendTitle(new Title { Key = "Cellula:EmptyString" });
        }

        protected override void OnReset()
        {
            // Inside a workflow, items C to E are mandatory. Otherwise all five are optional,
            // matching the two branches of AreAllMandatoryTestsDone.
            if (IsPartOfAWorkflow)
            {
                _items = new ChecklistItem[]
                {
                    new ChecklistItem("A)", CellulaText.UsbCPort, "Cellula:Optional", CreateOptions(), true),
                    new ChecklistItem("B)", CellulaText.WifiModule, "Cellula:Optional", CreateOptions(), true),
                    new ChecklistItem("C)", CellulaText.RfidReadWrite, "Cellula:Mandatory", CreateOptions(), true),
                    new ChecklistItem("D)", CellulaText.AdapterDetection, "Cellula:Mandatory", CreateOptions(), true),
                    new ChecklistItem("E)", CellulaText.SampleCarrierDetection, "Cellula:Mandatory", CreateOptions(), true),
                };
            }
            else
            {
                _items = new ChecklistItem[]
                {
                    new ChecklistItem("A)", CellulaText.UsbCPort, "Cellula:Optional", CreateOptions(), true),
                    new ChecklistItem("B)", CellulaText.WifiModule, "Cellula:Optional", CreateOptions(), true),
                    new ChecklistItem("C)", CellulaText.RfidReadWrite, "Cellula:Optional", CreateOptions(), true),
                    new ChecklistItem("D)", CellulaText.AdapterDetection, "Cellula:Optional", CreateOptions(), true),
                    new ChecklistItem("E)", CellulaText.SampleCarrierDetection, "Cellula:Optional", CreateOptions(), true),
                };
            }
            // Runs after _items is rebuilt, so the base reset sees the new items.
            base.OnReset();
        }

        #endregion

        # region private and internal functions

        private void MethodExecutorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MethodExecutorState")
            {
                // A cancelled run only clears the flag. The item keeps the not-executed result
                // that DoCellulaJob set.
                if (MethodExecutor.MethodExecutorState == MethodExecutorState.MethodCancelledState)
                {
                    TestIsRunning = false;
                }
                // A finished run and an error both record a result. Any executor result other than
                // pass becomes fail; for example, an error state whose Result is not pass marks
                // the item failed.
                if (MethodExecutor.MethodExecutorState == MethodExecutorState.MethodFinishedState ||
                   MethodExecutor.MethodExecutorState == MethodExecutorState.ExecuteMethodErrorState)
                {
                    // actTestString names the item of the most recent DoCellulaJob call.
                    SetResult(MethodExecutor.Result == ExecutorResult.TestResultPass ? ExecutorResult.TestResultPass : ExecutorResult.TestResultFail, actTestString);
                    TestIsRunning = false;
                }
            }
        }

        /// <summary>
        /// Indexes 1 to 6 match the view model's six commands. Tests 1, 4, 5 and 6 set
        /// NeedsDeviceGuiAttention, and 2 and 3 clear it.
        /// </summary>
        public async Task StartInterfaceTestJob(int index)
        {
            try
            {
                TestIsRunning = true;
                switch (index)
                {
                    case 1:
                        NeedsDeviceGuiAttention = true;
                        // Completes when the executor call ends on its background task; the result
                        // itself arrives through the property-changed handler.
                        await DoCellulaJob(CellulaTest.UsbCPortCheck, CellulaText.UsbCPort);
                        break;
                    case 2:
                        NeedsDeviceGuiAttention = false;
                        await DoCellulaJob(CellulaTest.WiFiModuleCheck, CellulaText.WifiModule);
                        break;
                    case 3:
                        NeedsDeviceGuiAttention = false;
                        await DoCellulaJob(CellulaTest.RfidReaderCheck, CellulaText.RfidReadWrite);
                        break;
                    case 4:
                        NeedsDeviceGuiAttention = true;
                        await DoCellulaJob(CellulaTest.AdapterDetectionCheck, CellulaText.AdapterDetection);
                        break;
                    case 5:
                        NeedsDeviceGuiAttention = true;
                        await DoCellulaJob(CellulaTest.SampleCarrierDetection, CellulaText.SampleCarrierDetection);
                        break;
                    case 6:
                        NeedsDeviceGuiAttention = true;
                        // OnReset creates no item for this test, so SetResult finds no match and
                        // records nothing for it.
                        await DoCellulaJob(CellulaTest.MicroscopeSensorCleanlinessCheck, CellulaText.MicroscopeSensorCleanliness);
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors are written to the console and not rethrown, so callers never see a
                // failed start. TestIsRunning is then cleared.
                Console.WriteLine(e);
                TestIsRunning = false;
            }
        }

        /// <summary>
        /// For each item whose Identifier equals testIdentifier, checks exactly the option whose
        /// RelatedResult equals result and unchecks the rest.
        /// </summary>
        private void SetResult(ExecutorResult result, string testIdentifier)
        {
            foreach (IChecklistItem checklistItem in Checklist)
            {
                if (checklistItem.Identifier == testIdentifier)
                {
                    foreach (var option in checklistItem.Options)
                    {
                        option.IsChecked = option.RelatedResult == result;
                    }
                }
            }
        }
        /// <summary>
        /// Inside a workflow, a fail counts as done: only TestResultNotExecuted on RFID, adapter or
        /// sample carrier returns false. Outside a workflow, the call also sets State to Passed as
        /// a side effect.
        /// </summary>
        public bool AreAllMandatoryTestsDone()
        {
            if (IsPartOfAWorkflow)
            {
                return GetResult(CellulaText.RfidReadWrite) != ExecutorResult.TestResultNotExecuted &&
                       GetResult(CellulaText.AdapterDetection) != ExecutorResult.TestResultNotExecuted &&
                       GetResult(CellulaText.SampleCarrierDetection) != ExecutorResult.TestResultNotExecuted;
            }
            else
            {
                State = ChecklistActivityState.Passed;
                return true;
            }
        }

        /// <summary>
        /// Returns the RelatedResult of the first checked option in the first matching item. If no
        /// item matches, it returns TestResultNotExecuted.
        /// </summary>
        private ExecutorResult GetResult(string testIdentifier)
        {
            foreach (IChecklistItem checklistItem in Checklist)
            {
                if (checklistItem.Identifier == testIdentifier)
                {
                    foreach (var option in checklistItem.Options)
                    {
                        if (option.IsChecked)
                        {
                            return option.RelatedResult;
                        }
                    }
                }
            }
            return ExecutorResult.TestResultNotExecuted;
        }


        private async Task DoCellulaJob(CellulaTest actJob, string textIdentifier)
        {
            TestIsRunning = true;
            actTestString = textIdentifier;
            // Clears any result left from an earlier run of the same test, so the item shows not
            // executed until the handler records the new outcome.
            SetResult(ExecutorResult.TestResultNotExecuted, textIdentifier);
            // Runs the executor call on the thread pool with the base activity's cancellation
            // token. It passes null as the second argument.
            await Task.Run(async () =>
            {
                await MethodExecutor.ExecuteMethod(actJob, null, CancellationTokenSource.Token);
            });
        }
        #endregion
        /// <summary>
        /// Shared state between DoCellulaJob, which writes it, and the executor handler, which
        /// reads it.
        /// </summary>
        private string actTestString = "";
    }
}
