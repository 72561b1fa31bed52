/*
 * Wraps a single micrometer adaptor record as a record of its own.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    public class MicrometerAdaptorDataRecord : GenericRecord
    {
        public MicrometerAdaptorRecord MicrometerAdapterRecord { get; set; }
    }
}
