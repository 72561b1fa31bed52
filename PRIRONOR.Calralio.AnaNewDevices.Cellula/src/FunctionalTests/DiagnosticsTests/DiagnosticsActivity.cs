/*
 * Runs device diagnostics as a checklist with one row per test, and each row offers Pass, Fail and
 * N/A options. StartDiagnosticsJob resets a test's row to N/A and asks the method executor to run
 * that test. The result arrives later through the executor's PropertyChanged event, which checks
 * Pass or Fail on the row named in actTestString and clears TestIsRunning. Rows are rebuilt on
 * every reset, mandatory inside a workflow and optional otherwise. AreAllMandatoryTestsDone reads
 * them back, and the report lists each row with the name key of its checked option.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.Properties;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.StdChecklistReportActivity;


namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.FunctionalTests.DiagnosticsTests
{
  public class DiagnosticsActivity : ChecklistReportActivity
  {

      /// <summary>
      /// OnReset rebuilds this; SetResult and GetResult find a row by comparing its Identifier with
      /// the CellulaText string of a test.
      /// </summary>
      private ChecklistItem[] _items;
      private readonly ICore _core;
      /// <summary>
      /// Names the row of the running test and is shared by DoCellulaJob and the executor event
      /// handler; each new job overwrites it, and a result is written to whichever row was named
      /// last.
      /// </summary>
      private string actTestString="";
      public IMethodExecutor MethodExecutor;

      public override string Name
        {
            get { return CellulaText.DiagnosticsTestsTitle; }
        }

        /// <summary>
        /// The activity part of the id of its report section: its type and its name.
        /// </summary>
        public static string Name_DiagnosticsCustomerReportBasePropertyController => typeof(DiagnosticsActivity).FullName + "::" + PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report.BinSection.replaceUnallowedNameChar(CellulaText.DiagnosticsTestsTitle);
        public bool NeedsDeviceGuiAttention { get; set; }
    
        public override IEnumerable<IChecklistItem> Checklist
    {
      get
      {
        return _items;
      }
    }
    public override IEnumerable<IChecklistItemOption> ChecklistOptions
    {
      get
      {
        return CreateOptions();
      }
    }
      
     
      /// <summary>
      /// Builds a new array on every call with N/A checked by default, so each row and each read of
      /// ChecklistOptions get option objects of their own, and checking one row never changes
      /// another.
      /// </summary>
      private static IChecklistItemOption[] CreateOptions()
      {
          return new IChecklistItemOption[]
          {
              new ChecklistItemOption
              {
                  Name = "Balance:ChecklistResultPass",
                  RelatedResult = ExecutorResult.Pass
              },
              new ChecklistItemOption
              {
                  Name = "Balance:ChecklistResultFail",
                  RelatedResult = ExecutorResult.Fail
              },
              new ChecklistItemOption
              {
                  Name = "Balance:NA",
                  RelatedResult = ExecutorResult.Unknown,
                  IsChecked = true
              }
          };
      }
        private bool testIsRunning;
        /// <summary>
        /// Raises a change on every assignment, even when the value stays the same.
        /// </summary>
        public bool TestIsRunning
        {
            get { return testIsRunning; }
            set
            {
                testIsRunning = value;
                RaisePropertyChanged(nameof(TestIsRunning));
            }
        }

        /// <summary>
        /// The activity starts in the Initial checklist state; the executor is kept in a public
        /// field that the jobs and the event handler use.
        /// </summary>
        public DiagnosticsActivity(Calralio.Record.IRecordService recordService,IMethodExecutor methodExecutor,ICore core) : base(ChecklistActivityState.Initial, recordService)
        {
            MethodExecutor = methodExecutor;
            _core = core;
        }


        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            // Without a ready connection the activity completes at once and never subscribes, so
            // it records no results.
            if (_core.CoreState != CoreState.CommonReady)
            {
                RaiseCompleted();
                return;
            }
            // Subscribes before the base activation so that results of any job started afterwards
            // are caught; OnCancelAsync removes the handler.
            MethodExecutor.PropertyChanged += MethodExecutorOnPropertyChanged;
            await base.OnActivatedAsync(cancellationToken);
        }

        protected override async Task OnCancelAsync()
        {
            // Unsubscribes before cancelling, so any cancelled-state change that Cancel raises no
            // longer reaches the handler.
            MethodExecutor.PropertyChanged -= MethodExecutorOnPropertyChanged;
            MethodExecutor.Cancel();
            await base.OnCancelAsync();
        }

        /// <summary>
        /// Inside a workflow, the battery, microscope sensor and light source rows are
        /// Cellula:Mandatory and the fan row is Cellula:Optional; standalone, all four are
        /// optional. In both cases the rows keep the order A), B), D), C).
        /// </summary>
        protected override void OnReset()
        {
            if (IsPartOfAWorkflow)
            {
                _items = new ChecklistItem[]
                {
                    new ChecklistItem
                    (
                        "A)",
                        CellulaText.BatteryStateReadout,
                        "Cellula:Mandatory",
                        CreateOptions().ToArray(),
                        true

                    ),
                    new ChecklistItem
                    (
                        "B)",
                        CellulaText.FanCheck,
                        "Cellula:Optional",
                        CreateOptions().ToArray(),
                        true

                    ),
                    new ChecklistItem
                    (
                        "D)",
                        CellulaText.MicroscopeSensorCheck,
                        "Cellula:Mandatory",
                        CreateOptions().ToArray(),
                        true

                    ),
                    new ChecklistItem
                    (
                        "C)",
                        CellulaText.LightSourceCheck,
                        "Cellula:Mandatory",
                        CreateOptions().ToArray(),
                        true
                    )
                };
            }
            else
            {

                _items = new ChecklistItem[]
                {
                    new ChecklistItem
                    (
                        "A)",
                        CellulaText.BatteryStateReadout,
                        "Cellula:Optional",
                        CreateOptions().ToArray(),
                        true
                    ),
                    new ChecklistItem
                    (
                        "B)",
                        CellulaText.FanCheck,
                        "Cellula:Optional",
                        CreateOptions().ToArray(),
                        true
                    ),
                    new ChecklistItem
                    (
                        "D)",
                        CellulaText.MicroscopeSensorCheck,
                        "Cellula:Optional",
                        CreateOptions().ToArray(),
                        true
                    ),
                    new ChecklistItem
                    (
                        "C)",
                        CellulaText.LightSourceCheck,
                        "Cellula:Optional",
                        CreateOptions().ToArray(),
                        true
                    )
                };
            }
            // The items are replaced before the base reset runs, so every row starts again at N/A.
            base.OnReset();
        }
        protected override void AppendChecklistTable(FormattedResult formattedResult)
        {
            // Writes each row that has options, with its Identifier and the name key of its first
            // checked option; First throws InvalidOperationException if a row has none checked,
            // but SetResult always checks one because the three options carry different results.
            foreach (var option in Checklist)
            {
                if (option.Options.Any())
                {
                    formattedResult.AppendParameter(new TranslatableParameter
                        { Key = option.Identifier, Value = option.Options.First(option1 => option1.IsChecked).NameKey });
                }
            }
            // A title keyed Cellula:EmptyString closes the table.
            formattedResult.AppendTitle(new Title { Key = "Cellula:EmptyString" });
        }

        private void MethodExecutorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only MethodExecutorState changes matter: a cancel just clears the busy flag, while a
            // finished or error state records a result.
            if (e.PropertyName == nameof(MethodExecutor.MethodExecutorState))
            {
                if (MethodExecutor.MethodExecutorState == MethodExecutorState.MethodCancelledState)
                {
                    TestIsRunning = false;
                }
                if (MethodExecutor.MethodExecutorState == MethodExecutorState.MethodFinishedState ||
                    MethodExecutor.MethodExecutorState == MethodExecutorState.ExecuteMethodErrorState)
                {
                    // The executor's Result alone decides the outcome: Pass checks Pass, and any
                    // other value, such as Unknown, checks Fail, whether the state is finished or
                    // error.
                    SetResult(MethodExecutor.Result == ExecutorResult.Pass ? ExecutorResult.Pass : ExecutorResult.Fail, actTestString);
                    TestIsRunning = false;
                }
            }
        }
        /// <summary>
        /// Index 1 to 5 selects battery readout, fan, memory availability, microscope sensor or
        /// light source; the result is recorded only when the executor later reports a finished or
        /// error state.
        /// </summary>
        public async Task StartDiagnosticsJob(int index)
        {
            try
            {
                TestIsRunning = true;
                switch (index)
                {
                    case 1:
                        NeedsDeviceGuiAttention = false;
                        await DoCellulaJob(CellulaTest.BatteryStateReadout, CellulaText.BatteryStateReadout );

                        break;

                    case 2:
                        NeedsDeviceGuiAttention = false;
                        await DoCellulaJob(CellulaTest.FanCheck, CellulaText.FanCheck);
                        break;

                    case 3:
                        NeedsDeviceGuiAttention = false;
                        await DoCellulaJob(CellulaTest.MemoryAvailabilityCheck, CellulaText.MemoryAvailability);

                        break;

                    case 4:
                        NeedsDeviceGuiAttention = false;
                        await DoCellulaJob(CellulaTest.MicroscopeSensorCheck, CellulaText.MicroscopeSensorCheck );

                        break;

                    case 5:
                        NeedsDeviceGuiAttention = false;
                        await DoCellulaJob(CellulaTest.LightSourceCheck, CellulaText.LightSourceCheck);

                        break;
                }
            } 
            catch (Exception e)
            {
                // Exceptions are only written to the console, so the caller always sees a normal
                // completion; the busy flag is cleared.
                Console.WriteLine(e);
                TestIsRunning = false;
            }
               


            }


        /// <summary>
        /// Checks the option whose result matches and unchecks the others, so a row holds one
        /// checked option; GetResult and the report take the first checked one in
        /// Pass, Fail, N/A order.
        /// </summary>
        private void SetResult(ExecutorResult result,string testIdentifier)
        {
            foreach (var option in Checklist)
            {
                if (option.Identifier == testIdentifier)
                { 
                    foreach (var itemOption in option.Options)
                    {
                        itemOption.IsChecked = itemOption.RelatedResult == result;
                    }
                }
            }
        }
        /// <summary>
        /// Inside a workflow, returns true only once the battery, microscope sensor and light
        /// source rows are no longer N/A, and the optional fan row is not checked. Standalone, it
        /// sets State to Reset and returns true at once.
        /// </summary>
        public bool AreAllMandatoryTestsDone()
        {
            if (IsPartOfAWorkflow)
            {
                if (GetResult(CellulaText.BatteryStateReadout) != ExecutorResult.Unknown &&
                    GetResult(CellulaText.MicroscopeSensorCheck) != ExecutorResult.Unknown &&
                    GetResult(CellulaText.LightSourceCheck) != ExecutorResult.Unknown)
                {
                    return true;
                }
            }
            else
            {
                State = ChecklistActivityState.Reset;

                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the result of the first checked option on the matching row, or Unknown when no
        /// row matches or no option is checked.
        /// </summary>
        private ExecutorResult GetResult(string testIdentifier)
        {
            foreach (var option in Checklist)
            {
                if (option.Identifier == testIdentifier)
                {
                    foreach (var itemOption in option.Options)
                    {
                        if (itemOption.IsChecked)
                        {
                            return itemOption.RelatedResult;
                        }
                    }
                }
            }
            return ExecutorResult.Unknown;
        }


        private async Task DoCellulaJob(CellulaTest actJob, string textIdentifier)
        {
            TestIsRunning = true;
            actTestString = textIdentifier;
            // Marks N/A first, clearing any earlier Pass or Fail for this row.
            SetResult(ExecutorResult.Unknown, textIdentifier);

            // The row's result is not set here; MethodExecutorOnPropertyChanged sets it once the
            // executor reaches a finished or error state.
            await MethodExecutor.ExecuteMethod(actJob, null, CancellationTokenSource.Token);

        }

        
    }
}
