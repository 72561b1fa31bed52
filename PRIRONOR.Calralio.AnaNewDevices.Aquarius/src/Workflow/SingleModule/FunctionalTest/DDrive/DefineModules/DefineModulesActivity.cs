/*
 * Module definition step of the dDrive functional test. It works on the dDrive system overview and
 * adds a selected module type that notifies bindings when it changes.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.DDrive.DefineModules
{
    using BaseClasses.Workflow.DefineModules;
    using BaseClasses.Workflow.DefineModules.Data;
    using CommonBaseClasses.Data;
    using Record;
    using Data;

    public class DefineModulesActivity : DefineModulesBaseActivity
    {
        #region Fields

        /// <summary>
        /// Starts as the default ModuleType value until a caller sets it.
        /// </summary>
        private ModuleType _selectedModuleType;

        #endregion

        #region Public Properties

        public ModuleType SelectedModuleType
        {
            get => _selectedModuleType;
            set
            {
                // Assigning the current value again raises no change notification, so bound views
                // hear only about real changes.
                if (value != _selectedModuleType)
                {
                    _selectedModuleType = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region Constructor

        public DefineModulesActivity(IDDriveFunctionalTestSystemOverview systemOverview, ICore core, IRecordService recordService)
            : base(systemOverview, core, recordService)
        {
        }
        #endregion
    }
}
