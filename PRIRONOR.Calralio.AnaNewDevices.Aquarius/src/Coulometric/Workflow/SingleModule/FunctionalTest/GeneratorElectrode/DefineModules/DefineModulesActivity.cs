namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules
{
    using PRIRONOR.Calralio.Activity;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
    using PRIRONOR.Calralio.Record;

    /// <summary>
    /// Activity for defining the modules in the single module functional tests.
    /// </summary>
    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        /// <summary>
        /// Defaults to the first ModuleType value until set.
        /// </summary>
        private ModuleType _selectedModuleType;

        /// <summary>
        /// Gets or sets SelectedModuleType.
        /// </summary>
        public ModuleType SelectedModuleType
        {
            get
            {
                return _selectedModuleType;
            }

            set
            {
                // Setting the same value again raises no change notification.
                if (value == _selectedModuleType) return;
                _selectedModuleType = value;
                RaisePropertyChanged("SelectedModuleType");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefineModulesActivity"/> class.
        /// </summary>
        /// <param name="systemOverview">An instance of IGeneratorElectrodeFunctionalTestSystemOverview used by DefineModules.</param>
        public DefineModulesActivity(IGeneratorElectrodeFunctionalTestSystemOverview systemOverview, ICore core,  IRecordService recordService)
            : base(systemOverview, core, recordService)
        {
        }      
    }
}
