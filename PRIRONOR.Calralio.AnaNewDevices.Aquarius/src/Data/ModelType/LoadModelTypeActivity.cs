/*
 * Loads and checks the main device's model type against its DSM entry before letting the user
 * confirm it. Initialization reads the model type and serial number from the device and fetches
 * the customer's devices from the ARM service. It then either builds an editable ModelTypeProperty
 * and resets the activity, or goes through InitializeError, which marks the activity as failed and
 * records why in ErrorDetails.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModelType;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ModelType
{
    public class LoadModelTypeActivity : LoadModelTypeBaseActivity
    {
        /// <summary>
        /// Used only during initialization, to list the devices that belong to the DSM customer.
        /// </summary>
        private readonly IArmService _armService;

        public override string Name => AquariusText.LoadModelTypeTitle;

        public override string PropertyName => AquariusText.ModelType;

        protected override string PropertyAddress => AquariusConstants.MainDeviceInstrumentTypePropertyAddress;

        protected override string RecordKeyPropertyName => "Aquarius:ModelType";

        /// <summary>
        /// Stays at its default until InitializeError sets it. The caller reads it to tell "not in
        /// DSM" apart from "does not match the DSM entry".
        /// </summary>
        public LoadModelTypeErrorDetails ErrorDetails { get; private set; }

        public LoadModelTypeActivity(ICore core, IDeviceCommunication deviceCommunication, IArmService armService, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            _armService = armService;
        }

        /// <summary>
        /// The base initialization runs first so that Core, DeviceCommunication and the property
        /// fields are ready before they are used here.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                // This is the model name stored in DSM for the device, and it serves as the
                // expected value.
                var defaultValue = Core.Context.DsmDevice.ModelName;

                // The value is read before any check, so that every error path can still show what
                // the device reports.
                var currentModelType = (string)await DeviceCommunication.GetProperty(cancellationToken, PropertyAddress);
                // This is a reverse lookup from the DSM name to the enum key. If no entry matches,
                // FirstOrDefault returns a default pair, so the key becomes the enum's default
                // value.
                var defaultEnumValue = AquariusConstants.AquariusModelType.FirstOrDefault(x => x.Value == defaultValue).Key;

                // An empty customer id or a device id of 0 is treated as "not registered in DSM".
                // No ARM call is made in that case.
                if (Core.Context.DsmDevice.DsmCustomer.Id == string.Empty || Core.Context.DsmDevice.Id == 0)
                {
                    InitializeError(LoadModelTypeErrorDetails.DeviceNotInDsm, currentModelType);
                    return;
                }

                var serialNumber = (string)await DeviceCommunication.GetProperty(cancellationToken, AquariusConstants.MainDeviceSerialNumberPropertyAddress);
                var devices = await _armService.GetDevicesByCustomerIdAsync(Core.Context.DsmDevice.DsmCustomer.Id);

                // An empty device list also satisfies All, so a customer with no devices yields
                // DeviceNotInDsm.
                if (devices.All(x => x.SerialNumber != serialNumber))
                {
                    InitializeError(LoadModelTypeErrorDetails.DeviceNotInDsm, currentModelType);
                    return;
                }

                // An empty value from the device is accepted as a first load. For example, device
                // "" with DSM "X" passes this check, while device "Y" with DSM "X" fails it.
                if (currentModelType != string.Empty && defaultValue != currentModelType)
                {
                    InitializeError(LoadModelTypeErrorDetails.DeviceDoesNotMatchDsmEntry, currentModelType);
                    return;
                }

                var property = new ModelTypeProperty(PropertyName, defaultEnumValue, currentModelType);
                SingleStringProperty = new SingleEnumProperty(property);
                // Reset runs only on the success path. The error paths leave their error state
                // untouched.
                Reset();
            }
            catch (Exception)
            {
                // Any exception in the steps above, such as a failed device read, a failed ARM
                // call or a non-string cast, ends here with ErrorDetails None and an empty current
                // value.
                InitializeError(LoadModelTypeErrorDetails.None);
            }
        }

        /// <summary>
        /// Swaps in a fallback property with EvaV3 as the default and the given current value. It
        /// then sets both Result and State to Error and stores the reason. It keeps the view
        /// bindable even after a failure.
        /// </summary>
        [SuppressMessage("Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Only error handling added")]
        private void InitializeError(LoadModelTypeErrorDetails errorDetails, string currentValue = "")
        {
            var property = new ModelTypeProperty(PropertyName, AquariusModel.EvaV3, currentValue);
            SingleStringProperty = new SingleEnumProperty(property);
            Result = ExecutorResult.Error;
            State = ModifyDataState.Error;
            ErrorDetails = errorDetails;
        }
    }
}
