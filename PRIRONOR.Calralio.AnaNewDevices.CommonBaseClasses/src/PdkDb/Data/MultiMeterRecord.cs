namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    using System;

    /// <summary>
    /// Identity and certification data of the reference multimeter, all passed in as settings.
    /// </summary>
    public class MultiMeterRecord : GenericRecord
    {
        /// <summary>
        ///   wird als Settings übergeben
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// wird als Settings übergeben
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// wird als Settings übergeben
        /// </summary>
        public string Supplier { get; set; }

        /// <summary>
        /// wird als Settings übergeben
        /// </summary>
        public string CertificateNumber { get; set; }

        /// <summary>
        /// wird als Settings übergeben
        /// </summary>
        public DateTime LastCertificationDate { get; set; }
    }
}
