/*
 * Carries only the three values shared by the result records here: method_id, overall_status and
 * finished_date_time. Each sits behind a plain property with no checks.
 */
using System;
using System.Xml.Serialization;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsEthernetRecord : GenericRecord, IAquariusResult, IGenericRecord, IXmlSerializable
    {
        private string method_idField;
        private EAquariusStatus overall_statusField;
        /// <summary>
        /// Until set, this holds DateTime.MinValue, so a record never given a finish time reads the
        /// same as one stamped with that value.
        /// </summary>
        private DateTime finished_date_timeField;

        public string method_id {
            get { return method_idField; }
            set { method_idField = value; }
        }

        public EAquariusStatus overall_status {
            get { return overall_statusField; }
            set { overall_statusField = value; }
        }

        public DateTime finished_date_time {
            get { return finished_date_timeField; }
            set { finished_date_timeField = value; }
        }
    }
}
