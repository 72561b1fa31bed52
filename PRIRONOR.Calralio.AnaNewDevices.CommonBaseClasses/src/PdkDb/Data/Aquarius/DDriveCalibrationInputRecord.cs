/*
 * Pairs one MicrometerDataRecord with one MicrometerAdaptorDataRecord as DDrive calibration input.
 * Unlike the CalibrationTool records these hold single references, not arrays, and both are null
 * until assigned.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class DDriveCalibrationInputRecord : GenericRecord
    {
        private MicrometerDataRecord MicrometerDataRecordField;

        private MicrometerAdaptorDataRecord MicrometerAdaptorDataRecordField;

        /// <summary>
        /// Returns the stored reference as is, so edits through it change this record.
        /// </summary>
        public MicrometerDataRecord MicrometerDataRecord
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

        public MicrometerAdaptorDataRecord MicrometerAdaptorDataRecord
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
