/*
 * Builds one list of modules per module type to show by merging the DSM device list with the
 * modules reported as connected, then reports error flags over the visible lists. Initialize must
 * run before Modules or any flag is read, because Modules stays null until then. A first pass
 * matches DSM devices to types by model name and pairs them with connected modules by serial
 * number. A second pass adds the connected modules left unmatched. Subclasses create each module
 * through GetAquariusModule, and change notifications from every list are raised again on this
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data
{
    public abstract class AquariusDevices : ObservableObject, IAquariusDevices
    {
        private readonly IEnumerable<Device> _dsmDevices;
        /// <summary>
        /// The dictionary is stored as passed in, not copied, so the removals done by Initialize
        /// also shrink the caller's lists.
        /// </summary>
        private readonly Dictionary<ModuleType,IList<IModuleData>> _connectedModules;
        private readonly ICollection<ModuleType> _moduleTypesToShow;
        /// <summary>
        /// Restricts the second pass: a leftover connected module is shown only if its own
        /// ModuleType is in this collection.
        /// </summary>
        private readonly ICollection<ModuleType> _connectedModuleTypesToShow;
        public IEnumerable<IModuleList> Modules { get; private set; }
        /// <summary>
        /// Only visible lists count; an invisible mandatory type never blocks proceeding.
        /// </summary>
        public bool HasErrors => Modules.Any(x => x.IsVisible && x.ItemsHaveErrors) || ModuleNotInDsm;
        /// <summary>
        /// True when any visible list holds an item added by the second pass, since those items are
        /// always created with isInSystem false.
        /// </summary>
        public bool ModuleNotInSystem => Modules.Any(x => x.IsVisible && x.Items.Any(y => !y.IsInSystem));
        /// <summary>
        /// Items from the first pass always have isInDsm true, so only second-pass modules whose
        /// own IsInDsm is false make this true.
        /// </summary>
        public bool ModuleNotInDsm => Modules.Any(x => x.IsVisible && x.Items.Any(y => !y.IsInDsm));
        
        /// <summary>
        /// Subclasses turn the collected values into a concrete module, which also decides whether
        /// its type is mandatory.
        /// </summary>
        protected abstract IAquariusModule GetAquariusModule(ModuleType moduleType,string modelName, string serialNumber, string softwareVersion,
            bool isInSystem, bool isConnected, bool isInDsm, bool isSelected);

        public AquariusDevices(IEnumerable<Device> dsmDevices, Dictionary<ModuleType,IList<IModuleData>> connectedModules, ICollection<ModuleType> moduleTypesToShow, ICollection<ModuleType> connectedModuleTypesToShow)
        {
            _dsmDevices = dsmDevices;
            _connectedModules = connectedModules;
            _moduleTypesToShow = moduleTypesToShow;
            _connectedModuleTypesToShow = connectedModuleTypesToShow;
        }

        /// <summary>
        /// Every type to show gets a list, even when empty, so lookups by those types below cannot
        /// miss.
        /// </summary>
        public void Initialize()
        {
            var moduleDictionary = new Dictionary<ModuleType, List<IAquariusModule>>();
            foreach (var moduleType in _moduleTypesToShow)
            {
                moduleDictionary.Add(moduleType, new List<IAquariusModule>());
            }
            // Each device is checked against every type to show. A model name listed for several
            // types therefore adds the device to each of those lists.
            foreach (var device in _dsmDevices)
            {
                foreach (var moduleType in _moduleTypesToShow)
                {
                    // Eva names are stripped of " Base" before matching, so the model name arrays
                    // only need the short form. This rewrites the DSM device itself.
                    if (moduleType == ModuleType.Eva && device.ModelName.Contains(" Base"))
                    {
                        device.ModelName = device.ModelName.Replace(" Base", "");
                    }
                    if (!IsItemOfModuleType(device.ModelName, moduleType))
                    {
                        continue;
                    }
                    IModuleData connectedModule = null;
                    // The connected module is matched by serial number. For example, DSM Burette
                    // "B1" with a connected Burette "B1" gives isConnected true and that module's
                    // software version. A type with no connected entry gives not connected and an
                    // empty version.
                    if (_connectedModules.ContainsKey(moduleType))
                    {
                        connectedModule = _connectedModules[moduleType]
                            .FirstOrDefault(x => x.SerialNumber == device.SerialNumber);
                    }
                    bool isConnected = connectedModule != null;
                    string softwareVersion = string.Empty;
                    if (isConnected)
                    {
                        softwareVersion = connectedModule.SoftwareVersion;
                        // Removing the match leaves only connected modules that are absent from
                        // the DSM list for the second pass.
                        _connectedModules[moduleType].Remove(connectedModule);
                    }

                    // Only the first connected device of a type is preselected, so
                    // single-selection types start with one choice.
                    var isSelected = isConnected && moduleDictionary[moduleType].All(x => !x.IsSelected);
                    
                    moduleDictionary[moduleType].Add(GetAquariusModule(moduleType, device.ModelName,
                                                                       device.SerialNumber, softwareVersion, true,
                                                                       isConnected, true, isSelected));
                }
            }
            // This loop only reads the lists, because the first pass already removed its matches,
            // so there is no change during enumeration. Filtering uses the module's own type,
            // while insertion uses the dictionary key.
            foreach (var moduleType in _connectedModules.Keys)
            {
                foreach (var module in _connectedModules[moduleType])
                {
                    if (_connectedModuleTypesToShow.Contains(module.ModuleType))
                    {
                        var name = module.Name;
                        if (module.ModuleType == ModuleType.Eva && module.Name.Contains(" Base"))
                        {
                            name = module.Name.Replace(" Base", "");
                        }
                        // Preselected only when nothing of this type is selected yet. The
                        // dictionary lookup assumes every shown connected type is also among the
                        // types to show, or it throws.
                        var isSelected = moduleDictionary[moduleType].All(x => !x.IsSelected);
                        // These modules are marked connected but not in the system, and they keep
                        // their own DSM flag.
                        moduleDictionary[moduleType].Add(GetAquariusModule(moduleType, name, module.SerialNumber, module.SoftwareVersion, false, true, module.IsInDsm, isSelected));
                    }
                }
            }
            var moduleList = new List<IModuleList>();
            // Each type becomes one ModuleList, including types that matched nothing, which then
            // yield empty lists.
            foreach (var moduleSet in moduleDictionary)
            {
                moduleList.Add(new ModuleList(moduleSet.Key, moduleSet.Value, IsModuleMandatory(moduleSet.Key)));
            }
            Modules = moduleList;
            foreach (var module in Modules)
            {
                // Subscribing is the last step, so the lists are complete before any notification
                // is forwarded.
                module.PropertyChanged += Module_PropertyChanged;
            }
        }

        private void Module_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The original property name is kept, so bindings on this object refresh for changes
            // that happen inside a list.
            RaisePropertyChanged(e.PropertyName);
        }

        private bool IsItemOfModuleType(string modelName, ModuleType moduleType)
        {
            switch (moduleType)
            {
                case ModuleType.Eva:
                    // Array.IndexOf uses default string equality, so a model name must match an
                    // entry exactly, including case and spacing.
                    return Array.IndexOf(AquariusConstants.EvaModelNames, modelName) > -1;
                case ModuleType.dDrive:
                    return Array.IndexOf(AquariusConstants.DDriveNames, modelName) > -1;
                case ModuleType.Burette:
                    return Array.IndexOf(AquariusConstants.BuretteNames, modelName) > -1;
                case ModuleType.dSens:
                    return Array.IndexOf(AquariusConstants.DSensNames, modelName) > -1;
                case ModuleType.dPump:
                    return Array.IndexOf(AquariusConstants.DPumpNames, modelName) > -1;
                case ModuleType.SolventManager:
                    return Array.IndexOf(AquariusConstants.SolventManagerNames, modelName) > -1;
                case ModuleType.GeneratorElectrode:
                    return Array.IndexOf(AquariusConstants.GeneratorElectrodeNames, modelName) > -1;
                // An unlisted type never matches a DSM device, so it can only receive modules in
                // the second pass.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Mandatory status is taken from a throwaway module of that type, so concrete modules
        /// decide it per type.
        /// </summary>
        private bool IsModuleMandatory(ModuleType moduleType)
        {
            // Only the type matters here; the empty strings and flags exist just to satisfy the
            // factory, and the module is dropped after it is read.
            var isMandatoryModule = GetAquariusModule(moduleType, string.Empty, string.Empty, string.Empty, true, true, true, false);
            return isMandatoryModule.IsMandatory; 
        }
    }
}
