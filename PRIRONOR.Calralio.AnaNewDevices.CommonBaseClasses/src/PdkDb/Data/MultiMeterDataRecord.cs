/*
 * Groups a multimeter's details with a DC voltage accuracy record in one record.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    public class MultiMeterDataRecord : GenericRecord
    {
        public MultiMeterRecord MultiMeterRecord { get; set; }

        public DcVoltageAccuracyRecord DcVoltageAccuracyRecord { get; set; }
    }
}
