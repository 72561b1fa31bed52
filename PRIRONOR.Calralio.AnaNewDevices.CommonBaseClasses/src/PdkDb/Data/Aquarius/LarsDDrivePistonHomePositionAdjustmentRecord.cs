using System;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// This method sets dispenser drive home position to the predefined value of between 15-450 micrometer.
    /// If the new position was set successfully, it is displayed in this result, together with the old position.
    /// </summary>
    public class LarsDDrivePistonHomePositionAdjustmentRecord: GenericRecord, IAquariusResult
    {
		/// <summary>
		/// Result of setting the home position; new and former position are both kept so the shift
		/// can be seen.
		/// </summary>
		public string method_id { get; set; }
        public EAquariusStatus overall_status { get; set; }
        public DateTime finished_date_time { get; set; }
        public string service_tool_snr { get; set; }
        public LarsDDrive ddrive { get; set; }
        /// <summary>
        /// Example: former 30 and new 20 micrometer is a shift of 10; the new value is checked
        /// against the stored limits.
        /// </summary>
        public decfloat new_position { get; set; }
        public ECommonUnit new_position_unit { get; set; }
        public decfloat former_position { get; set; }
        public ECommonUnit former_position_unit { get; set; }
        public decfloat upper_limit { get; set; }
        public ECommonUnit upper_limit_unit { get; set; }
        public decfloat lower_limit { get; set; }
        public ECommonUnit lower_limit_unit { get; set; }
    }
}
#pragma warning restore 1591
