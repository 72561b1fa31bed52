/*
 * Wraps a single MicrometerDataRecord array as a GenericRecord. XML serialization writes each
 * entry as a MicrometerDataRecord element, and the array is null until assigned.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class CalibrationToolMicrometerInputRecord : GenericRecord
    {
        private MicrometerDataRecord[] MicrometerDataRecordField;

        [System.Xml.Serialization.XmlArrayItemAttribute("MicrometerDataRecord")]
        public MicrometerDataRecord[] MicrometerDataRecord
        {
            get
            {
                return this.MicrometerDataRecordField;
            }
            set
            {
                this.MicrometerDataRecordField = value;
            }
        }
    }
}
