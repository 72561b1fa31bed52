namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// One certified partial volume of a reference burette; the values are kept as invariant text.
    /// </summary>
    public class BuretteCertificateRecord : GenericRecord
    {
        public string PartialVolume { get; set; }

        public string NominalValue { get; set; }

        public string MeasuredValue { get; set; }

        public string Uncertainty { get; set; }
    }
}
