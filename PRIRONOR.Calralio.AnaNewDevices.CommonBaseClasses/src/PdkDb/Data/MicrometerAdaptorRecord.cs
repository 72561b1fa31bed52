namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    /// <summary>
    /// Identity of the micrometer adaptor; both values are passed in as settings.
    /// </summary>
    public class MicrometerAdaptorRecord : GenericRecord
    {
        /// <summary>
        /// wird als Settings übergeben
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// wird als Settings übergeben
        /// </summary>
        public string Supplier { get; set; }
    }
}
