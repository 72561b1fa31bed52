/*
 * Supplies the input record for a burette test, which carries only the serial number passed to the
 * constructor; the test type goes to the base class. GetInputRecord builds a fresh record on each
 * call and reads no file.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings
{
    public class BuretteTestSettings : ModuleTestBaseSettings
    {

        private readonly string _serialNumber;

        public BuretteTestSettings(string serialNumber, AquariusTest testType) :
            base(testType)
        {
            _serialNumber = serialNumber;
        }

        protected override GenericRecord GetInputRecord()
        {
            return new LarsBuretteInputRecord()
            {
                burette_snr = _serialNumber
            };
        }
    }
}
