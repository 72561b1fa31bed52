/*
 * Sets up the serial number step of the shared modify-data flow. Initialization builds the
 * editable property from the context value and the value read from the device, then resets the
 * step. If any part of that fails, it builds a property with empty values and puts the step into
 * its error state.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Record;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    /// <summary>
    /// Step that reads the serial number from the device, using the context's serial number as the
    /// default.
    /// </summary>
    public class SerialNumberActivity : ModifyDataActivity
    {
        public override string Name => OsmanthusText.LoadSerialNumberTitle;
        public override string PropertyName => OsmanthusText.SerialNumber;
        protected override string PropertyAddress => OsmanthusConstants.SerialNumberPropertyAddress;
        protected override string RecordKeyPropertyName => "Activities:SerialNumber";

        public SerialNumberActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService) { }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The base initialization finishes before the device is queried.
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                // If Context or DsmDevice is null, this throws, and the catch below handles it
                // like a device failure.
                var defaultValue = Core.Context.DsmDevice.SerialNumber;

                // The cast requires the device to return a string or null. Any other type throws
                // InvalidCastException, which ends in the error state below.
                var currentValue = (string)await DeviceCommunication.GetProperty(cancellationToken, PropertyAddress);
                var property = new SerialNumberProperty(PropertyName, defaultValue, currentValue);
                SingleStringProperty = new SingleStringProperty(property);
                Reset();
            }
            catch (Exception)
            {
                // Even on failure a property is assigned, so the view still has one to bind to.
                SerialNumberProperty property = new SerialNumberProperty(PropertyName, string.Empty, string.Empty);
                SingleStringProperty = new SingleStringProperty(property);
                // Both the result and the state are set, so the step reports the failure.
                Result = ExecutorResult.Error;
                State = ModifyDataState.Error;
            }
        }

        /// <summary>
        /// Reset reverts the property and returns the step to NotLoaded so the value must be
        /// applied again.
        /// </summary>
        public override void Reset()
        {
            SingleStringProperty.Reset();
            State = ModifyDataState.Initializing;
        }
    }
}
