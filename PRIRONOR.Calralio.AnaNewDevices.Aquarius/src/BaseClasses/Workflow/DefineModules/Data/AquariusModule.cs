/*
 * Holds one Aquarius module's identity and status as read-only values, with a writable software
 * version and a selection flag that notifies bound views. Subclasses decide whether several
 * modules of a kind may be picked, whether picking is mandatory and whether the module is enabled.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data
{
    public abstract class AquariusModule : ObservableObject, IAquariusModule
    {
        public abstract bool IsMultipleSelectionAllowed { get; }
        public abstract bool IsMandatory { get; }
        public abstract bool IsEnabled { get; }
        public ModuleType ModuleType { get; }
        public string ModelName { get; }
        public string SerialNumber { get; }
        public string SoftwareVersion { get; set; }
        public bool IsInSystem { get; }
        public bool IsConnected { get; }
        public bool IsInDsm { get; }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Raised on every assignment, even when the value is unchanged.
                RaisePropertyChanged();
            }
        }

        public AquariusModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion, bool isInSystem,
                                bool isConnected, bool isInDsm, bool isSelected )
        {
            ModuleType = moduleType;
            ModelName = modelName;
            SerialNumber = serialNumber;
            SoftwareVersion = softwareVersion;
            IsInSystem = isInSystem;
            IsConnected = isConnected;
            IsInDsm = isInDsm;
            // Assigned through the setter, so a change notification is raised here, before any
            // caller could have subscribed.
            IsSelected = isSelected;
        }

        /// <summary>
        /// Leaves IsInSystem, IsConnected, IsInDsm and IsSelected at their default of false.
        /// </summary>
        public AquariusModule(ModuleType moduleType, string modelName, string serialNumber, string softwareVersion)
        {
            ModuleType = moduleType;
            ModelName = modelName;
            SerialNumber = serialNumber;
            SoftwareVersion = softwareVersion;
        }
    }
}
