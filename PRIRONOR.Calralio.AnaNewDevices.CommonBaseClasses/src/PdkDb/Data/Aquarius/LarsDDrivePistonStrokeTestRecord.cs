using System;
using System.Linq;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// This method performs the test how far the piston of the burette can move out for factory pre-calibration and adjustment of electromagnetic force.
    /// The test procedure automatically detects the home position of the drive and moves the piston from the home position to the end of its potential working range.
    /// This test can be performed only if the correct calibration tool is mounted.
    /// </summary>
    public class LarsDDrivePistonStrokeTestRecord: GenericRecord, IAquariusResult
    {
		/// <summary>
		/// Stroke test result for one drive, measured with the micrometer recorded here.
		/// </summary>
		public string method_id { get; set; }
        public EAquariusStatus overall_status { get; set; }
        public DateTime finished_date_time { get; set; }
        public LarsMicrometer micrometer { get; set; }
        public LarsDDrive ddrive { get; set; }
        /// <summary>
        /// Items are written under this element name; keep it when renaming the type so stored XML
        /// still reads.
        /// </summary>
        [XmlArrayItem("LarsMainResultDDrivePistonStrokeTest")]
        public LarsMainResultDDrivePistonStrokeTest[] sequence_main_result { get; set; }
    }
}

#pragma warning restore 1591
