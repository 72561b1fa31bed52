/*
 * Wraps a single MultiMeterDataRecord array as a GenericRecord. XML serialization writes each
 * entry as a MultiMeterDataRecord element, and the array is null until assigned.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class CalibrationToolMultiMeterInputRecord : GenericRecord
    {
        private MultiMeterDataRecord[] MultiMeterDataRecordField;

        [System.Xml.Serialization.XmlArrayItemAttribute("MultiMeterDataRecord")]
        public MultiMeterDataRecord[] MultiMeterDataRecord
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
