/*
 * Gathers calibration-tool input from several instrument kinds into one GenericRecord. A nested
 * BurettesRecord carries the per-size burette arrays, and flat arrays carry the multimeter,
 * micrometer, micrometer adaptor and resistor box records. Properties only store and return
 * references, so the record is built by assigning sub-records and arrays before it is serialized
 * or passed on. Every member is null until assigned.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Record to store the input for the calibration tool.
    /// </summary>
    public class CalibrationToolDataInputRecord: GenericRecord
    {
        #region private variables
        /// <summary>
        /// Burette data sit one level deeper than the other instruments: they live inside
        /// BurettesRecord, split by size, rather than as a flat array here.
        /// </summary>
        private BurettesRecord BurettesRecordField;

        private MultiMeterDataRecord[] MultiMeterRecordField;

        private MicrometerDataRecord[] MicrometerDataRecordField;

        /// <summary>
        /// The field and property names spell it Adapter while the element type spells it Adaptor.
        /// Search for both spellings when renaming anything here.
        /// </summary>
        private MicrometerAdaptorDataRecord[] MicrometerAdapterDataRecordField;

        private ResistorBoxDataRecord[] ResistorBoxDataRecordField;
        #endregion

        #region public variables

        public BurettesRecord BurettesRecord
        {
            get
            {
                return this.BurettesRecordField;
            }
            set
            {
                this.BurettesRecordField = value;
            }
        }

        public MultiMeterDataRecord[] MultiMeterRecord
        {
            get
            {
                return this.MultiMeterRecordField;
            }
            set
            {
                this.MultiMeterRecordField = value;
            }
        }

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

        /// <summary>
        /// With no XML attribute on it, the property name MicrometerAdapterDataRecord is the
        /// element name XmlSerializer uses, so changing it changes the stored XML.
        /// </summary>
        public MicrometerAdaptorDataRecord[] MicrometerAdapterDataRecord
        {
            get
            {
                return this.MicrometerAdapterDataRecordField;
            }
            set
            {
                this.MicrometerAdapterDataRecordField = value;
            }
        }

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
        #endregion
    }
}
