/*
 * Holds the same three burette-size arrays as BurettesRecord, with the same element naming, as a
 * separate GenericRecord type. The properties store and return the caller's array references
 * directly.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Record to store user input for the calibration tool
    /// </summary>
    public class CalibrationToolBuretteInputRecord : GenericRecord
    {
        /// <summary>
        /// Starts null. The getter returns the very array last set, so changes a caller later makes
        /// to its elements show through this record.
        /// </summary>
        private BuretteDataRecord[] Burette10MLDataRecordField;

        private BuretteDataRecord[] Burette5MLDataRecordField;

        private BuretteDataRecord[] Burette2MLDataRecordField;

        /// <summary>
        /// Each entry serializes as a BuretteDataRecord element, the same item name BurettesRecord
        /// uses.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("BuretteDataRecord")]
        public BuretteDataRecord[] Burette10MLDataRecord
        {
            get
            {
                return this.Burette10MLDataRecordField;
            }
            set
            {
                this.Burette10MLDataRecordField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("BuretteDataRecord")]
        public BuretteDataRecord[] Burette5MLDataRecord
        {
            get
            {
                return this.Burette5MLDataRecordField;
            }
            set
            {
                this.Burette5MLDataRecordField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("BuretteDataRecord")]
        public BuretteDataRecord[] Burette2MLDataRecord
        {
            get
            {
                return this.Burette2MLDataRecordField;
            }
            set
            {
                this.Burette2MLDataRecordField = value;
            }
        }
    }
}
