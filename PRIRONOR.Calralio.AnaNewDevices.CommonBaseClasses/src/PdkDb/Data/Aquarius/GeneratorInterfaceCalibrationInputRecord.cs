/*
 * Carries one MultiMeterDataRecord as generator interface calibration input; the reference is null
 * until assigned and is returned as stored.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class GeneratorInterfaceCalibrationInputRecord : GenericRecord
    {
        private MultiMeterDataRecord MultiMeterDataRecordField;

        public MultiMeterDataRecord MultiMeterDataRecord
        {
            get
            {
                return this.MultiMeterDataRecordField;
            }
            set
            {
                this.MultiMeterDataRecordField = value;
            }
        }
    }
}
