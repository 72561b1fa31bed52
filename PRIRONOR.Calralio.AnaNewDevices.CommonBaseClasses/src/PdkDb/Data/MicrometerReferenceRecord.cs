namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    /// <summary>
    /// Reference accuracy values of the micrometer, kept as strings exactly as they arrive in the
    /// settings.
    /// </summary>
    public class MicrometerReferenceRecord : GenericRecord
    {
        /// <summary>
        /// Wird als Setting übergeben
        /// </summary>
        public string SpanOfError { get; set; }

        /// <summary>
        /// Wird als Setting übergeben
        /// </summary>
        public string Repeatability { get; set; }

        /// <summary>
        /// Wird als Setting übergeben
        /// </summary>
        public string Resolution { get; set; }
    }
}
