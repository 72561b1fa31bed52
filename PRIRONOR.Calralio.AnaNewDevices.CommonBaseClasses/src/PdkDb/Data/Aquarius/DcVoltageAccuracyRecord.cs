/*
 * Holds one row of DC voltage accuracy data entirely as text: NoLabel, a range, and
 * percent-of-reading and percent-of-range values. Because every field is a string, no parsing,
 * rounding or unit handling happens here; any arithmetic is the reader's job. Two more
 * percent-reading strings are kept in memory but excluded from XML.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class DcVoltageAccuracyRecord: GenericRecord
    {
        #region private variables

        private string NoLabelField;

        /// <summary>
        /// Text, not a number, so values such as "10" and "10.0" are different strings; compare
        /// ranges only after parsing them.
        /// </summary>
        private string RangeField;

        private string PercentReadingField;

        private string PercentRangeField;

        private string PercentReading1Field;
        
        private string PercentReading2Field;

        #endregion

        #region public properties

        public string NoLabel
        {
            get
            {
                return this.NoLabelField;
            }
            set
            {
                this.NoLabelField = value;
            }
        }

        public string Range
        {
            get
            {
                return this.RangeField;
            }
            set
            {
                this.RangeField = value;
            }
        }

        public string PercentReading
        {
            get
            {
                return this.PercentReadingField;
            }
            set
            {
                this.PercentReadingField = value;
            }
        }

        public string PercentRange
        {
            get
            {
                return this.PercentRangeField;
            }
            set
            {
                this.PercentRangeField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this property out of XmlSerializer output and input, so after an XML
        /// round trip it comes back null and must be refilled by code.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string PercentReading1
        {
            get
            {
                return this.PercentReading1Field;
            }
            set
            {
                this.PercentReading1Field = value;
            }
        }

        /// <summary>
        /// Excluded from XML like PercentReading1, so it too is lost when the record is saved and
        /// loaded through XmlSerializer.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string PercentReading2
        {
            get
            {
                return this.PercentReading2Field;
            }
            set
            {
                this.PercentReading2Field = value;
            }
        }
        #endregion
    }
}
