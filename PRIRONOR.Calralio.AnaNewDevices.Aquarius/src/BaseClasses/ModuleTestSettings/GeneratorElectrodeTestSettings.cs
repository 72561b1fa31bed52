/*
 * Supplies the generator electrode test input record, holding only the electrode serial number
 * passed to the constructor. The test type is handled by the base class, and a new record is built
 * on each call.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public class GeneratorElectrodeTestSettings : ModuleTestBaseSettings
    {
        private readonly string _serialNumber;

        public GeneratorElectrodeTestSettings(string serialNumber, AquariusTest testType) :
            base(testType)
        {
            _serialNumber = serialNumber;
        }

        protected override GenericRecord GetInputRecord()
        {
            return new LarsCoulGeneratorElectrodeInputRecord()
            {
                electrode_snr = _serialNumber
            };
        }


    }
}
