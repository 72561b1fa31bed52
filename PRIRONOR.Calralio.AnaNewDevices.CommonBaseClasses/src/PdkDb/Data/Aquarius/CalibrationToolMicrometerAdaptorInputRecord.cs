/*
 * Wraps a single MicrometerAdaptorDataRecord array as a GenericRecord. XML serialization writes
 * each entry as a MicrometerAdaptorDataRecord element, and the array is null until assigned.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class CalibrationToolMicrometerAdaptorInputRecord : GenericRecord
    {
        private MicrometerAdaptorDataRecord[] MicrometerAdaptorDataRecordField;

        [System.Xml.Serialization.XmlArrayItemAttribute("MicrometerAdaptorDataRecord")]
        public MicrometerAdaptorDataRecord[] MicrometerAdaptorDataRecord
        {
            get
            {
                return this.MicrometerAdaptorDataRecordField;
            }
            set
            {
                this.MicrometerAdaptorDataRecordField = value;
            }
        }
    }
}
