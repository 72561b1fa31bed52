/*
 * An Aquarius result record for a dispenser drive burette RFID test: method id, overall status,
 * finish time, and the LarsDDrive and LarsBurette involved.
 */
using System;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsDDriveBuretteRfidTestRecord: GenericRecord, IAquariusResult
    {
		public string method_id { get; set; }
        public EAquariusStatus overall_status { get; set; }
        public DateTime finished_date_time { get; set; }
        public LarsDDrive ddrive { get; set; }
        public LarsBurette burette { get; set; }
    }
}
#pragma warning restore 1591
