/*
 * Builds the input record for a sensor test, combining the sensor serial number with the resistor
 * adapter box and multimeter serials. It reads those serials from the shared service-tool file
 * through the base class.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public class DSensTestSettings : ModuleTestBaseSettings
    {
        private readonly string _serialNumber;
        
        public DSensTestSettings(string serialNumber, AquariusTest testType) : base(testType)
        {
            this._serialNumber = serialNumber;
        }

        protected override GenericRecord GetInputRecord()
        {
            FunctionalTestToolDataInputRecord serviceToolDataInputRecord = this.GetServiceToolDataInputRecord();
            LarsDSensInputRecord record = new LarsDSensInputRecord
            {
                sensor_snr = this._serialNumber,
                resistor_adapter_box_snr = serviceToolDataInputRecord.ResistorAdapterBox,
                dvm_snr = serviceToolDataInputRecord.DigitalMultimeter
            };

            return record;
        }
        
    }
}
