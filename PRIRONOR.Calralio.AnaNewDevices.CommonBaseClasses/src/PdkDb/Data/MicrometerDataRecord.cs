/*
 * Groups a micrometer's record with its reference record in one record.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    public class MicrometerDataRecord : GenericRecord
    {
        public MicrometerRecord MicrometerRecord { get; set; }

        public MicrometerReferenceRecord MicrometerReferenceRecord { get; set; }
    }
}
