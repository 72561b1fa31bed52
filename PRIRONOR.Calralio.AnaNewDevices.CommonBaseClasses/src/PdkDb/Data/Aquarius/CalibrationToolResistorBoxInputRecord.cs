/*
 * Wraps a single ResistorBoxDataRecord array as a GenericRecord. XML serialization writes each
 * entry as a ResistorBoxDataRecord element, and the array is null until assigned.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class CalibrationToolResistorBoxInputRecord : GenericRecord
    {
        private ResistorBoxDataRecord[] ResistorBoxDataRecordField;

        [System.Xml.Serialization.XmlArrayItemAttribute("ResistorBoxDataRecord")]
        public ResistorBoxDataRecord[] ResistorBoxDataRecord
        {
            get
            {
                return this.ResistorBoxDataRecordField;
            }
            set
            {
                this.ResistorBoxDataRecordField = value;
            }
        }
    }
}
