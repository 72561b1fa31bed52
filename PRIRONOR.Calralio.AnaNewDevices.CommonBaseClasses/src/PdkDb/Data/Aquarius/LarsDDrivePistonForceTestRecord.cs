using System;
using System.Linq;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Pre-operational test to analyse the force of the dispenser drive drive. This method tests if the force of the dispenser drive can be sufficiently transferred from the dispenser drive to the burette piston.
    /// <p>
    /// The result of the measurement is a value representing the measured dispenser drive force in newtons and the diagnosis message whether the dispenser drive force is ok or not ok.
    /// </p>
    /// </summary>
    public class LarsDDrivePistonForceTestRecord: GenericRecord, IAquariusResult
    {
		/// <summary>
		/// Force result of one drive; overall_status reflects whether force lies between
		/// lower_limit and upper_limit.
		/// </summary>
		public string method_id { get; set; }
        public EAquariusStatus overall_status { get; set; }
        public DateTime finished_date_time { get; set; }
        public string service_tool_snr { get; set; }
        public LarsDDrive ddrive { get; set; }
        /// <summary>
        /// Example: with limits 135 and 270 newton, a force of 200 newton passes and 120 newton
        /// fails.
        /// </summary>
        public decfloat force { get; set; }
        public ECommonUnit force_unit { get; set; }
        /// <summary>
        /// The limits used are kept with the result, so a later change to the limits record does
        /// not alter how this result reads.
        /// </summary>
        public decfloat upper_limit { get; set; }
        public ECommonUnit upper_limit_unit { get; set; }
        public decfloat lower_limit { get; set; }
        public ECommonUnit lower_limit_unit { get; set; }
    }
}
#pragma warning restore 1591
