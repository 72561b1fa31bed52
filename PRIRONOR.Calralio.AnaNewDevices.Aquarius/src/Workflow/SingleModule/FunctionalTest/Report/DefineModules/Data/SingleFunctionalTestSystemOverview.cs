/*
 * Supplies module data to the define-modules step of the single-module functional test. Initialize
 * first runs the base setup. It then looks for a module named Terminal among the instrument's
 * module infos and wraps that module as a separate record. GetAquariusDevices gives the base class
 * a single-module device set built from five module types. Setting SelectedModuleType decides
 * which of that set's device lists are visible, so a selection can only be made once
 * AquariusDevices has been populated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using ServiceInterface;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.DSM;
using Device = PRIRONOR.Calralio.DSM.Arm.V1.Device;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules.Data
{
    public class SingleFunctionalTestSystemOverview : SystemOverviewBase, ISingleFunctionalTestSystemOverview
    {
        #region private fields

        private ModuleType _selectedModuleType;
        private readonly IConnectedModuleManager _moduleManager;
        private readonly ISingleModuleFunctionalTestModuleList _moduleList;

        #endregion

        #region public properties
        public IEnumerable<ModuleType> ModuleTypeList => _moduleList.ModuleTypeList;
        /// <summary>
        /// This stays null when Initialize finds no module named Terminal, so any code that reads
        /// it must allow for a missing terminal.
        /// </summary>
        public IAquariusModule TerminalModule { get; private set; }

        public ModuleType SelectedModuleType
        {
            get { return _selectedModuleType; }
            set
            {
                // Only a real change updates visibility and raises the notification; assigning the
                // same type again does nothing.
                if (value != _selectedModuleType)
                {
                    _selectedModuleType = value;
                    UpdateSelectedModule(value);
                    RaisePropertyChanged("SelectedModuleType");
                }
            }
        }

        /// <summary>
        /// A new list is built on every read, so a caller that changes the list does not affect
        /// later reads. Terminal is not one of these five types.
        /// </summary>
        protected override List<ModuleType> ModuleTypesToShow => new List<ModuleType>
        {
            ModuleType.dPump,
            ModuleType.Burette,
            ModuleType.dSens,
            ModuleType.dDrive,
            ModuleType.GeneratorElectrode
        };
        /// <summary>
        /// Connected modules are filtered by the same five types as the shown ones.
        /// </summary>
        protected override List<ModuleType> ConnectedModuleTypesToShow => ModuleTypesToShow;

        #endregion

        #region constructor(s)

        public SingleFunctionalTestSystemOverview(Data.ISingleModuleFunctionalTestModuleList moduleList,
                                            ICore core,
                                            IArmService armService,
                                            IConnectedModuleManager moduleManager,
                                            IDeviceCommunication deviceCommunication)
            : base(core, armService, moduleManager, deviceCommunication)
        {
            _moduleList = moduleList;
            _moduleManager = moduleManager;
        }
        #endregion

        public override async Task Initialize(CancellationToken cancellationToken)
        {
            await base.Initialize(cancellationToken);
            // The name match is exact and case-sensitive. FirstOrDefault takes the first match and
            // gives null when there is none, and in that case TerminalModule is not assigned.
            var terminal = _moduleManager.InstrumentInfo.ModuleInfos.FirstOrDefault(x => x.Name == "Terminal");

            if (terminal != null)
            {
                // The record uses the Terminal module type together with the found name, serial
                // number and software version. It is kept apart from the device lists built in
                // GetAquariusDevices.
                TerminalModule = new SingleModuleFunctionalTestModule(ModuleType.Terminal, terminal.Name, terminal.SerialNumber, terminal.SoftwareVersion, false, true, false, false);
            }
        }

        protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices,
                                                               Dictionary<ModuleType, IList<IModuleData>> connectedModules,
                                                               IList<ModuleType> moduleTypesToShow,
                                                               IList<ModuleType> connectedModuleTypesToShow)
        {
            var devices = new SingleModuleFunctionalTestDevices(systemDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow);
            // Initialize is called here, before the set is returned, rather than being left to the
            // caller.
            devices.Initialize();
            return devices;
        }

        private void UpdateSelectedModule(ModuleType selectedModuleType)
        {
            foreach (var deviceList in AquariusDevices.Modules)
            {
                // A list is visible when its type equals the selection, and choosing Burette also
                // shows the dDrive list. For example, selecting Burette shows the Burette and
                // dDrive lists and hides dPump, dSens and GeneratorElectrode. Selecting None or
                // Terminal hides every list that is not of that type.
                deviceList.IsVisible = deviceList.ModuleType == selectedModuleType ||
                    ((selectedModuleType == ModuleType.Burette || selectedModuleType == ModuleType.dDrive) && deviceList.ModuleType == ModuleType.dDrive);
            }
        }
    }
}
