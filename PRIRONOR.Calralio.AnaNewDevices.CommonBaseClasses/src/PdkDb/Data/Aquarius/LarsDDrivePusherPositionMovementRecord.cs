using System;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// Test of changes in the home position of the piston drive.
    /// </summary>
    public class LarsDDrivePusherPositionMovementRecord: GenericRecord, IAquariusResult
    {
		/// <summary>
		/// Number of movement cycles run in the home position change test.
		/// </summary>
		public string method_id { get; set; }
        public EAquariusStatus overall_status { get; set; }
        public DateTime finished_date_time { get; set; }
        public int cycles { get; set; }
        public LarsDDrive ddrive { get; set; }
    }
}
#pragma warning restore 1591
