/*
 * Stores eight free-text entries, one per tool or instrument. The digital multimeter and the
 * micrometer each carry a second Name string beside their main value. Nothing links a Name to its
 * value or checks any format, and every entry is null until set.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Record to store the input for the System Functional Test tool.
    /// </summary>
    public class FunctionalTestToolDataInputRecord: GenericRecord
    {
        /// <summary>
        /// These entries are plain strings. CalibrationToolDataInputRecord holds structured records
        /// for the same kinds of instruments instead.
        /// </summary>
        private string PistonForceToolField;

        /// <summary>
        /// Spelled Adapter here, while the record types elsewhere use Adaptor.
        /// </summary>
        private string MicrometerAdapterField;

        private string HomePositionAdjustmentToolField;

        private string ResistorAdapterBoxField;

        /// <summary>
        /// DigitalMultimeter and DigitalMultimeterName are separate strings. Setting one leaves the
        /// other unchanged, so callers that show or store both must fill both.
        /// </summary>
        private string DigitalMultimeterField;

        private string DigitalMultimeterNameField;

        /// <summary>
        /// Same pairing as the multimeter: Micrometer and MicrometerName are filled and read
        /// independently.
        /// </summary>
        private string MicrometerField;

        private string MicrometerNameField;

        public string PistonForceTool
        {
            get
            {
                return this.PistonForceToolField;
            }
            set
            {
                this.PistonForceToolField = value;
            }
        }

        public string MicrometerAdapter
        {
            get
            {
                return this.MicrometerAdapterField;
            }
            set
            {
                this.MicrometerAdapterField = value;
            }
        }

        public string HomePositionAdjustmentTool
        {
            get
            {
                return this.HomePositionAdjustmentToolField;
            }
            set
            {
                this.HomePositionAdjustmentToolField = value;
            }
        }

        public string ResistorAdapterBox
        {
            get
            {
                return this.ResistorAdapterBoxField;
            }
            set
            {
                this.ResistorAdapterBoxField = value;
            }
        }
        
        public string DigitalMultimeter
        {
            get
            {
                return this.DigitalMultimeterField;
            }
            set
            {
                this.DigitalMultimeterField = value;
            }
        }

        public string DigitalMultimeterName
        {
            get
            {
                return this.DigitalMultimeterNameField;
            }
            set
            {
                this.DigitalMultimeterNameField = value;
            }
        }

        public string Micrometer
        {
            get
            {
                return this.MicrometerField;
            }
            set
            {
                this.MicrometerField = value;
            }
        }

        public string MicrometerName
        {
            get
            {
                return this.MicrometerNameField;
            }
            set
            {
                this.MicrometerNameField = value;
            }
        }
    }
}
