using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Defined;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyModuleData.Workflow
{
    /// <summary>
    /// Base activity class for modify module data sequence activity.
    /// </summary>
    public abstract class ModifyModuleDataWorkflowBaseActivity : ModifyModuleDataBaseActivity, IReportActivity
    {
        /// <summary>
        /// The connected module manager
        /// </summary>
        private readonly IConnectedModuleManager _connectedModuleManager;

        /// <summary>
        /// Moule manager interface
        /// </summary>
        private readonly IDefinedBaseModuleManager _moduleManager;

        /// <summary>
        /// Access to device
        /// </summary>
        private readonly IDeviceCommunication _deviceCommunication;

        /// <summary>
        /// Determines whether create customer report entry.
        /// </summary>
        private bool _needsCustomerReportEntry;

        protected ICustomerReportFileHandler CustomerReportFileHandler { get; private set; }

        /// <summary>
        /// The selected modeule is not connected error (Determine if user selected a
        /// module in Device Properties/Module Manager that is not connected.)
        /// </summary>
        public bool SelectedModuleNotConnectedError { get; private set; }

            /// <summary>
            /// The properties to modify list
            /// </summary>
        private List<IDevicePropertiesList> _propertiesToModify;

        /// <summary>
        /// Property to modify or show in modify activities
        /// </summary>
        public override IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify => _propertiesToModify ?? base.PropertiesToModify;

            /// <summary>
            /// Initializes a new instance of the <see cref="ModifyModuleDataWorkflowBaseActivity"/> class.
            /// </summary>
            /// <param name="propertyList"></param>
            /// <param name="connectedModuleManager"></param>
            /// <param name="moduleManager"></param>
            /// <param name="core">Aquarius specific  core class</param>
            /// <param name="deviceCommunication">The device communication.</param>
            /// <param name="recordService">The record service.</param>
            /// <param name="armService">ARM service for localization</param>
            /// <exception cref="ArgumentNullException">moduleManager</exception>
            protected ModifyModuleDataWorkflowBaseActivity(
            IDeviceProperties propertyList, 
            IConnectedModuleManager connectedModuleManager, 
            IDefinedBaseModuleManager moduleManager, 
            ICore core, 
            IDeviceCommunication deviceCommunication, 
            IRecordService recordService, 
            IArmService armService)
            : base(propertyList, moduleManager, core, deviceCommunication, recordService, armService)
        {
            if (connectedModuleManager == null)
            {
                throw new ArgumentNullException(nameof(connectedModuleManager));
            }

            _connectedModuleManager = connectedModuleManager;
            _moduleManager = moduleManager;
            _deviceCommunication = deviceCommunication;
        }

        /// <summary>
        /// Executes before <see cref="Execute"/>.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A task representing this operation.
        /// </returns>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Both managers are initialized before either is queried, because the module lists
            // read next come from their state.
            await _connectedModuleManager.Initialize(cancellationToken);
            await _moduleManager.Initialize(cancellationToken);

            // The defined list is what was selected in Device Properties/Module Manager and the
            // connected list is what the device reports; both are filtered by the same ModuleType.
            ICollection<IModuleData> definedModuleList = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken);
            ICollection<IModuleData> connectedModuleList = await _connectedModuleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken);

            // Note: It is possible the connected module list (results of AQ? modules command) may not require any order).
            // In order for the properties assigned to the properties list, it is better to have a list sorted by module number order
            // instead of module name (MT_1, MT_3, MT_5, MT_7 or MT_2, MT_6, MT_3, MT_4 are examples).  It is better to have then be in the
            // form of MT_1, MT_2, MT_3, MT_4, etc.

            foreach (IModuleData definedModule in definedModuleList)
            {
                // Any module not detected in the connected modules list.
                SelectedModuleNotConnectedError = SelectedModuleNotConnectedError
                    || connectedModuleList.All(x => x.SerialNumber != definedModule.SerialNumber);
            }

            // A single defined serial number missing from the connected list is enough to stop
            // here, and the device properties are never read in that case.
            if (SelectedModuleNotConnectedError)
            {
                // The view model checks this Error state together with
                // SelectedModuleNotConnectedError to show the not-connected instruction.
                State = ModifyMultipleData.ModifyMultipleDataState.Error;

                // Override the property list so the user cannot continue past error screen.
                _propertiesToModify = new List<IDevicePropertiesList>();
                // Returning before base.OnInitializeAsync means no device reads happen for a
                // configuration that does not match the hardware.
                return;
            }

            // Read info from device
            await base.OnInitializeAsync(cancellationToken);

            // The list copy gives index access; the position in this list, plus one, becomes the
            // expected MT_# number.
            List<IModuleData> connectedModuleListList = connectedModuleList.ToList();

            // Loop through device read properties list.  In the property list each property
            // has a device "module number" that these properties are associated with.
            // Ex. MT_80  will be the first Module in a Aquarius3 configuration.
            //     MT_90  will be the second Module in a Aquarius3 configuration.
            // In an Aquairus3 MUX configured system, the physical module location
            // may not correspond to the MT_# number.  We need to map the physcial traceId (MT_xx)
            // to the properties list.  If there was a order ambiguity between the mapping of MT_# numbers and the
            // read order of the Device Properties, properties of connected modules may not be initially
            // mapped to the corrent MT_# number.  Such as the second Aquarius3 with the MUX is connected
            // first (before other Aquarius3 MUX systems) each of the MT_# numbers are shifted up by 10
            // since it was the first system detected.


            // Check property device module number in properties list order.  
            // If it doesn't match the module index in the order returned by the connected property.
            // Adjust it and rerun reaed module info.   
            
            bool valueCorrected = false;
            // Only properties of a module whose serial number matches a connected module are
            // renumbered. Example: a module found at index 1 in the connected list gets module
            // number 2.
            foreach (IDevicePropertiesBaseList deviceProps in PropertiesToModify)
            {
                IDevicePropertiesList deviceModuleDataProperties = deviceProps as IDevicePropertiesList;
                if (deviceProps == null)
                {
                    continue;
                }

                // Check alignment of device read properties MT_# order with connected module order.
                foreach (SingleStringBaseDeviceProperty property in GetPropertiesToRead(deviceProps))
                {
                    for (int connectedModuleIndex = 0; connectedModuleIndex < connectedModuleList.Count; ++connectedModuleIndex)
                    {
                        // If the property matches this connected module (via serial numbers, and MT_# doesn't match
                        // the index in the properties list, then adjust.
                        if (connectedModuleListList[connectedModuleIndex].SerialNumber == deviceModuleDataProperties?.ModuleData.SerialNumber
                            && property.ModuleNumber != connectedModuleIndex + 1)
                        {
                            // Any renumbering invalidates the values that were read under the old
                            // number, so the re-read below is triggered.
                            property.UpdateModuleNumber(connectedModuleIndex + 1);
                            valueCorrected = true;
                        }
                    }
                }
            }

            // If there were modificatiosn to the Module number (MT_#) in any of the properties, re-read
            // all the device properties.
            if (valueCorrected)
            {
                // Every property is re-read, not only the renumbered ones, so all shown values
                // come from the same pass.
                foreach (IDevicePropertiesBaseList deviceProps in PropertiesToModify)
                {
                    foreach (SingleStringBaseDeviceProperty property in GetPropertiesToRead(deviceProps))
                    {
                        try
                        {
                            // Read new values for all the MT_# aligned properties.
                            object value = await _deviceCommunication.GetProperty(cancellationToken, property.PropertyAddress);
                            // The new device value is stored first and then Reset reverts the
                            // pending edit to it, so the user starts from the re-read value.
                            property.UpdateCurrentValueFromDevice(value);
                            property.Reset();
                        }
                        catch
                        {
                            // Ignore reading failures for properties that cannot be read (such as Bar Transducer Tare bs)
                            // Ex. MT_80 on a Mux device when there is no MUX channel selected.
                        }
                    }
                }
            }
        }

        // Intended to be called when the ModifyModuleData Workflow completed.  At that time
        // additional customer report information can written to the customer report xml file.
        protected override async Task CreateRecord()
        {
            // The service record is written first; the customer report entries are added on top of
            // it.
            await base.CreateRecord();

            if (_needsCustomerReportEntry)
            {
                foreach (IDevicePropertiesBaseList propertyList in PropertiesToModify)
                {
                    foreach (SingleStringBaseDeviceProperty property in propertyList.List)
                    {
                        // One section is added per property, and each carries the overall Result
                        // of the activity.
                        CustomerReportFileHandler?.AddDataToFile(new Section(property.PropertyName, "", Result.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Set the customer report entry
        /// </summary>
        /// <param name="customerReportFileHandler"></param>
        public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            // The flag follows the handler, so passing null turns off the customer report entries.
            _needsCustomerReportEntry = customerReportFileHandler != null;
            CustomerReportFileHandler = customerReportFileHandler;
        }
    }
}
