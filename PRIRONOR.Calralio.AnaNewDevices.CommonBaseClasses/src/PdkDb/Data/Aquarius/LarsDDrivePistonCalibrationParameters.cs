
/*
 * Describes one step of LarsDDrivePistonCalibrationRecord.sequence_main_result: its status, reset
 * flag, replicate count, relative stroke and stroke length with units, and measured test points.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsDDrivePistonCalibrationParameters : GenericRecord
    {
        #region XML Serialization

        public EAquariusStatus test { get; set; }

        public bool reset_to_zero { get; set; }

        public long number_of_replicates { get; set; }

        public decfloat relative_stroke { get; set; }
        public ECommonUnit relative_stroke_unit { get; set; }

        public decfloat stroke_length { get; set; }
        public ECommonUnit stroke_length_unit { get; set; }

        /// <summary>
        /// XmlArrayItem fixes each serialized element name as LarsDDrivePistonCalibrationTestPoint.
        /// Renaming the class alone leaves the XML unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("LarsDDrivePistonCalibrationTestPoint")]
        public LarsDDrivePistonCalibrationTestPoint[] test_point { get; set; }

        #endregion
    }
}
