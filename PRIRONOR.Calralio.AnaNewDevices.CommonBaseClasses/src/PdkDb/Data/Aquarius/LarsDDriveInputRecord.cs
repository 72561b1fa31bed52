
/*
 * Groups string inputs for dispenser drive methods: drive_snr plus snr fields for the micrometer
 * adapter, piston force tool, home position adjustment tool and micrometer, each null unless set.
 */
#pragma warning disable 1591

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    public class LarsDDriveInputRecord: GenericRecord
    {
        public string drive_snr { get; set; }
        public string micrometer_adapter_snr { get; set; }
        public string piston_force_tool_snr { get; set; }
        public string homeposition_adjustment_tool_snr { get; set; }
        public string micrometer_snr { get; set; }
    }
}
#pragma warning restore 1591
