/*
 * Configures the shared serial-number activity for the terminal. It supplies the terminal's
 * serial-number address, flags the activity as the main device, and creates a
 * TerminalSerialNumberProperty, which requires exactly ten characters. Reading, checking and
 * saving are done by SerialNumberBaseActivity using these overrides.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SerialNumber;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Terminal.SerialNumber
{
    public class SerialNumberActivity : SerialNumberBaseActivity
    {
        protected override string PropertyAddress => AquariusConstants.TerminalSnrPropertyAddress;

        /// <summary>
        /// True here, so the base class handles this serial number as the main device's.
        /// </summary>
        protected override bool IsMainDevice => true;

        public SerialNumberActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(core, deviceCommunication, recordService, armService)
        {
        }

        /// <summary>
        /// This is the factory the base class calls to build the editable property, which brings in
        /// the terminal's length rule.
        /// </summary>
        protected override DeviceBaseProperty GetSerialNumberProperty(string propertyName, string defaultValue, string currentValue)
        {
            return new TerminalSerialNumberProperty(propertyName, defaultValue, currentValue);
        }
    }
}
