using System;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// This result displays to which position the piston drive is moved to for service purpose (rinse / empty).
    /// </summary>
    public class LarsDDriveRinseBuretteRecord: GenericRecord, IAquariusResult
    {
		public string method_id { get; set; }

        public EAquariusStatus overall_status { get; set; }

        public System.DateTime finished_date_time { get; set; }

        /// <summary>
        /// Number of rinse cycles the piston was moved through.
        /// </summary>
        public long cycles { get; set; }

        /// <summary>
        /// True when the burette was emptied rather than rinsed.
        /// </summary>
        public bool empty_mode { get; set; }

        public LarsDDrive ddrive { get; set; }

        public LarsBurette burette { get; set; }
    }
}
#pragma warning restore 1591
