using System;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Simple test to check the communication between DSens board and sensor controller.
    /// </summary>
    public class LarsDSensCommunicationTestRecord: GenericRecord, IAquariusResult
    {
		/// <summary>
		/// Detection and data integrity each carry their own status; overall_status sums up the
		/// communication test.
		/// </summary>
		public string method_id { get; set; }
        public EAquariusStatus overall_status { get; set; }
        public DateTime finished_date_time { get; set; }
        public LarsSensor sensor { get; set; }
        public EAquariusStatus detection_status { get; set; }
        public EAquariusStatus data_integrity_status { get; set; }
    }
}
#pragma warning restore 1591
