/*
 * Runs the define-modules step of the single-module functional test as a two-stage choice. The
 * user first picks a module type and then, unless that type is Terminal, picks the modules
 * themselves. Proceed moves between the two stages and hands over to the base activity at the end.
 * When the selected modules are written with Terminal selected, the terminal is added as an extra
 * table row and as a customer report table. GetCustomerReportItems then appends those tables after
 * the base items.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules
{
    public class DefineModulesActivity :BaseClasses.Workflow.DefineModules.DefineModulesBaseActivity
    {
        #region private fields

        private DefineModulesState _state;
        /// <summary>
        /// Entries are only ever added, in AppendSelectedModules, and they reach the report through
        /// GetCustomerReportItems.
        /// </summary>
        private readonly List<CustomerReportFunctions.Interfaces.ICustomerReportItem> _customerReportItems = new List<CustomerReportFunctions.Interfaces.ICustomerReportItem>();
        #endregion

        public Data.ISingleFunctionalTestSystemOverview SystemOverview { get; }

        #region private properties

        /// <summary>
        /// This is true only when the overview's selected type is Terminal; None or any other
        /// module type gives false.
        /// </summary>
        private bool _isTerminalSelected => SystemOverview.SelectedModuleType == CommonBaseClasses.Data.ModuleType.Terminal;

        #endregion

        #region public properties

        public DefineModulesState State
        {
            get
            {
                return _state;
            }
            protected set
            {
                // Notification is raised only for a real change. That notification makes the view
                // model re-evaluate its proceed command and its visibility flags.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// Any selected type other than None counts as unsaved input, in addition to whatever the
        /// base reports.
        /// </summary>
        public override bool HasUnsavedData => SystemOverview.SelectedModuleType != CommonBaseClasses.Data.ModuleType.None || base.HasUnsavedData;
        #endregion

        #region constructor(s)

        public DefineModulesActivity(Data.ISingleFunctionalTestSystemOverview systemOverview, ICore core, Record.IRecordService recordService) : base(systemOverview, core, recordService)
        {
            SystemOverview = systemOverview;

            // Overview changes are forwarded so that listeners of this activity also hear about
            // them.
            SystemOverview.PropertyChanged += SystemOverview_PropertyChanged;
        }
        #endregion

        #region event

        private void SystemOverview_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The name used is not a property of this class. Handlers that react to any change,
            // such as the view model's Activity_PropertyChanged, still run, while bindings tied to
            // a property name ignore it.
            RaisePropertyChanged("SystemOverview_PropertyChanged");
        }
        #endregion

        protected override async System.Threading.Tasks.Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            // The type selection stage begins only after base initialization has completed.
            State = DefineModulesState.SelectingModuleType;
        }

        #region public methods

        public override void Proceed()
        {
            switch (State)
            {
                case DefineModulesState.SelectingModuleType:
                    // With SelectingModuleType and Terminal selected, this goes straight to
                    // base.Proceed and skips the module stage. With any other type, the state
                    // moves to SelectingModules, and the next Proceed calls base.Proceed. States
                    // not listed in the switch, such as Initializing, do nothing.
                    if (_isTerminalSelected)
                    {
                        base.Proceed();
                        break;
                    }
                    State = DefineModulesState.SelectingModules;
                    break;
                case DefineModulesState.SelectingModules:
                    base.Proceed();
                    break;
            }
        }

        #endregion

        #region protected methods

        /// <summary>
        /// The base rows are written first, and the terminal row follows only when Terminal is
        /// selected. TerminalModule must be set in that case, because its members are read without
        /// a null check.
        /// </summary>
        protected override void AppendSelectedModules(Record.FormattedResult formattedResult)
        {
            base.AppendSelectedModules(formattedResult);

            if (!_isTerminalSelected)
            {
                return;
            }

            // The five cells hold the model name, the serial number, the in-system status as OK or
            // Not OK, the connected status as Yes or No, and the in-DSM status as Yes or No.
            formattedResult.AppendTableRow(new Record.TableRowFixedEqualWidth()
            {
                Values = new[] {
                    SystemOverview.TerminalModule.ModelName,
                    SystemOverview.TerminalModule.SerialNumber,
                    SystemOverview.TerminalModule.IsInSystem ? "OK" : "Not OK",
                    SystemOverview.TerminalModule.IsConnected ? "Yes" : "No",
                    SystemOverview.TerminalModule.IsInDsm ? "Yes" : "No"
                }
            });

            // The table gets the Terminal enum name as its first argument, followed by the
            // terminal's model name, serial number and software version.
            var report = CustomerReportFunctions.ReportHelper.TableBuilder.createTable(CommonBaseClasses.Data.ModuleType.Terminal.ToString(),
                                                                                       SystemOverview.TerminalModule.ModelName,
                                                                                       SystemOverview.TerminalModule.SerialNumber,
                                                                                       SystemOverview.TerminalModule.SoftwareVersion);

            _customerReportItems.Add(report);
        }

        /// <summary>
        /// Base items come first and the stored terminal tables follow. Nothing is added unless
        /// AppendSelectedModules has already run with Terminal selected.
        /// </summary>
        protected override List<CustomerReportFunctions.Interfaces.ICustomerReportItem> GetCustomerReportItems()
        {
            var items = base.GetCustomerReportItems();
            items.AddRange(_customerReportItems);
            return items;
        }

        #endregion
    }
}
