/*
 * Holds one terminal test result: the method id, overall status and finish time, the titrator
 * details, and a status or sub-record for each of the display, touch, backlight, status light and
 * sound checks.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsTerminalTestRecord : GenericRecord, IAquariusResult
    {
        public string method_id { get; set; }

        public EAquariusStatus overall_status { get; set; }

        public System.DateTime finished_date_time { get; set; }

        public LarsTitrator titrator { get; set; }

        public EAquariusStatus display { get; set; }

        public EAquariusStatus touch { get; set; }

        public LarsBacklightTestRecord backlight { get; set; }

        public LarsStatuslightTestRecord statuslight { get; set; }

        public EAquariusStatus sound { get; set; }
    }
}
