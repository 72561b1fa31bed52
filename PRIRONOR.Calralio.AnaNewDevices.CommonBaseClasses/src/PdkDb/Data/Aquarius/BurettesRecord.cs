
/*
 * Groups three BuretteDataRecord arrays into one GenericRecord that XML serialization can read and
 * write, one array per burette size named by the property. Each property is a plain get and set
 * over its own private array. Callers therefore fill or replace whole arrays, and the record does
 * no copying, merging or checking. All three arrays are null until a caller assigns them.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class BurettesRecord: GenericRecord
    {
        #region private variables 
        private PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius.BuretteDataRecord[] Burette10MLDataRecordField;

        private PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius.BuretteDataRecord[] Burette5MLDataRecordField;

        private PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius.BuretteDataRecord[] Burette2MLDataRecordField;
        #endregion

        #region public variables

        /// <summary>
        /// XmlSerializer writes this array under an element named after the property, with each
        /// entry as a BuretteDataRecord child. Renaming the property or this item name changes the
        /// XML shape that stored files must match. The other two size properties use the same item
        /// name.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("BuretteDataRecord")]
        public PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius.BuretteDataRecord[] Burette10MLDataRecord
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
        public PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius.BuretteDataRecord[] Burette5MLDataRecord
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
        public PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius.BuretteDataRecord[] Burette2MLDataRecord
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
        #endregion
    }
}
