using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.ModuleChecklist
{
    /// <summary>
    /// The base activity for MultipleChecklist usecases.
    /// </summary>
    public abstract class ModuleChecklistBaseActivity : MultipleChecklist.MultipleChecklistBaseActivity
    {
        /// <summary>
        /// ModuleChecklistBaseActivity module type.
        /// </summary>
        public abstract ModuleType ModuleType { get; }

        /// <summary>
        /// Checklist Items.
        /// </summary>
        private readonly IMultipleBaseChecklist _checklistItems;

        /// <summary>
        /// Module manager.
        /// </summary>
        private readonly IBaseModuleManager _moduleManager;

        /// <summary>
        /// Record service.
        /// </summary>
        private readonly IRecordService _recordService;

        /// <summary>
        /// Arm Service.
        /// </summary>
        private readonly IArmService _armService;

        private bool _modulesAreInDsm = true;
        private bool _modulesHaveSameCustomerIdAsEva = true;

        /// <summary>
        /// Gets a value indicating whether all modules are found in the DSM.
        /// </summary>
        public bool ModulesAreInDsm
        {
            get => _modulesAreInDsm;
            private set
            {
                _modulesAreInDsm = value;
                RaisePropertyChanged(nameof(ModulesAreInDsm));
            }
        }

        /// <summary>
        /// Gets a value indicating whether all modules belong to the customer of the logged in user.
        /// </summary>
        public bool ModulesHaveSameCustomerIdAsEva
        {
            get => _modulesHaveSameCustomerIdAsEva;
            private set
            {
                _modulesHaveSameCustomerIdAsEva = value;
                RaisePropertyChanged(nameof(ModulesHaveSameCustomerIdAsEva));
            }
        }

        public ModuleChecklistBaseActivity(IMultipleBaseChecklist checklistItems, ICore core, IDeviceCommunication deviceCommunication, IBaseModuleManager moduleManager, IRecordService recordService, IArmService armService)
            : base(checklistItems, core, deviceCommunication, recordService)
        {
            if (moduleManager == null)
            {
                throw new ArgumentNullException(nameof(moduleManager));
            }

            if (armService == null)
            {
                throw new ArgumentNullException(nameof(armService));
            }

            _checklistItems = checklistItems;
            _moduleManager = moduleManager;
            _recordService = recordService;
            _armService = armService;
        }

        /// <summary>
        /// See base class <see cref="MultipleChecklist.MultipleChecklistBaseActivity"/> for more information.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The module manager is initialized before the base so that GetInitializedChecklist,
            // which the base may call, can already query module names.
            await _moduleManager.Initialize(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                // The two checks run in order; if the first throws, the second is skipped and both
                // flags keep their previous values, which start as true.
                ModulesAreInDsm = await AllModulesAreInDsm();
                ModulesHaveSameCustomerIdAsEva = await AllModulesHaveSameCustomerIdAsEva();
            }
            catch
            {
                // Do nothing here.
            }
        }

        /// <summary>
        /// Gets an initialized list of BaseChecklistTest objects.
        /// Creates a BaseChecklistTest object for each module with one option item for each available and setting.
        /// </summary>
        /// <returns>List of initialized BaseChecklistTest objects.</returns>
        protected override async Task<List<ISingleBaseChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            List<ISingleBaseChecklist> checklistTests = new List<ISingleBaseChecklist>();
            var moduleNames = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken);

            foreach (var module in moduleNames)
            {
                var sectionName = $"{module.Name} {module.SerialNumber}";
                // The suffix is the count of checklists already built plus one, so a second module
                // with the same name and serial still gets a different identifier.
                var testId = $"{sectionName}{checklistTests.Count + 1}";
                var i = 1;

                foreach (var option in _checklistItems.ChecklistList)
                {
                    // Only the very first checklist created is expanded, since Count is below one
                    // only before the first Add. Example: two modules with three options give six
                    // checklists, and only the first is expanded.
                    checklistTests.Add(new SingleModuleChecklist($"{testId}{i++}", option, module, "", "", "", sectionName, (checklistTests.Count < 1)));
                }
            }

            return checklistTests;
        }

        /// <summary>
        /// Checks that all the modules are showing in the DSM.
        /// </summary>
        /// <returns><c>True</c> if all modules are in DSM, <c>False</c> otherwise.</returns>
        private async Task<bool> AllModulesAreInDsm()
        {
            foreach (var checklist in ChecklistList)
            {
                // Checklists that carry no module data are skipped and do not affect the result.
                if (!(checklist is ISingleModuleChecklist moduleChecklist))
                {
                    continue;
                }

                var devices = await _armService.GetDevicesAsync(moduleChecklist.ModuleData.SerialNumber);

                // The first module with no matching device ends the check with false, so later
                // modules are not queried.
                if (devices.Length == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks that all the modules are from the same customer as the user logged in to EVA. 
        /// </summary>
        /// <returns><c>True</c> if all conditions are met, <c>False</c> otherwise.</returns>
        private async Task<bool> AllModulesHaveSameCustomerIdAsEva()
        {
            // Throws if the context has no DSM device or customer; the caller's catch leaves the
            // flags unchanged in that case.
            var customerId = Core.Context.DsmDevice.DsmCustomer.Id;
            // A single query fetches the customer's devices of the listed model types, and each
            // module serial is then matched against it locally.
            var customerDevices = await _armService.GetDevicesByCustomerIdAndModelTypesAsync(customerId, new string[] { "Titrator", "Accessories" }, false);

            foreach (var checklist in ChecklistList)
            {
                if (!(checklist is ISingleModuleChecklist moduleChecklist))
                {
                    continue;
                }

                // Matching is by serial number only; a module whose serial is missing from the
                // customer's list makes the whole check false.
                if (customerDevices.All(x => x.SerialNumber != moduleChecklist.ModuleData.SerialNumber))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// See <see cref="MultipleChecklist.MultipleChecklistBaseActivity.CreateRecord"/> for more information.
        /// </summary>
        protected override async void CreateRecord()
        {
            foreach (var checkup in ChecklistList)
            {
                // Checklists without options produce no record at all.
                if (checkup.ChecklistOptions.Any())
                {
                    if (checkup is ISingleModuleChecklist checklist)
                    {
                        Device device;

                        // A failed device lookup, or a context without a DSM device or customer, is
                        // swallowed, and the record is still finished with a null device.
                        try
                        {
                            var customerId = Core.Context.DsmDevice.DsmCustomer.Id;
                            device = await _armService.GetDeviceAsync(customerId, checklist.ModuleData.SerialNumber);
                        }
                        catch
                        {
                            device = null;
                        }

                        // Each module checklist gets its own record, begun and finished within
                        // this iteration.
                        _recordService.StartRecord(GetType().FullName);
                        
                        var formattedResult = new FormattedResult();
                        
                        formattedResult.AppendTitle(new Title { Key = "Base:Results" });
                        AppendChecklistTable(checklist, formattedResult);
                        AppendRemarks(formattedResult);
                        
                        _recordService.AppendPart(formattedResult);
                        _recordService.FinishRecord(device, null);
                    }
                }
            }

            // Runs after every module record has been started, and a failure here does not undo
            // those records.
            if (_needsCustomerReportEntry)
            {
                try
                {
                    CreateCustomerReportEntry();
                }
                catch (Exception)
                {
                    // No customer found. Do not create customer report entry
                }
            }
        }

        private void AppendChecklistTable(ISingleModuleChecklist checklist, FormattedResult formattedResult)
        {
            if (checklist.ChecklistOptions.Any())
            {
                // The section name takes precedence for the table title; the title resource key is
                // used only when the section name is empty.
                if (checklist.SectionName != string.Empty)
                {
                    formattedResult.AppendTitle(new Title { Key = checklist.SectionName });
                }
                else
                {
                    formattedResult.AppendTitle(new Title { Key = checklist.TitleNameKey });
                }

                foreach (var checkup in checklist.Checklist)
                {
                    // First throws if no option is checked, so every item needs one checked option
                    // before a record is created.
                    formattedResult.AppendParameter(new ChecklistParameter { Key = checkup.TextKey, Value = checkup.Options.First(option => option.IsChecked).NameKey });
                }
            }
        }
    }
}
