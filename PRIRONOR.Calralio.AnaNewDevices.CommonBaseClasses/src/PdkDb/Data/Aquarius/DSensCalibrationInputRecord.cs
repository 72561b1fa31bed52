/*
 * Pairs one ResistorBoxDataRecord with one MultiMeterDataRecord as DSens calibration input. Both
 * are single references rather than arrays, stored as given and null until assigned.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class DSensCalibrationInputRecord : GenericRecord
    {
        #region private varialbes
        private ResistorBoxDataRecord ResistorBoxDataRecordField;

        private MultiMeterDataRecord MultiMeterDataRecordField;
        #endregion

        /// <summary>
        /// Returns the very object that was set, so changes made through it affect this record.
        /// </summary>
        public ResistorBoxDataRecord ResistorBoxDataRecord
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
