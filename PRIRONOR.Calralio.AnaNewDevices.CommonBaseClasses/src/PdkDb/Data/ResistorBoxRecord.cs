/*
 * Holds a resistor box's supplier and certificate data. The certified value, temperature
 * coefficient and uncertainty are stored as text, not numbers, so any calculation must parse them
 * first.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    using System;

    public class ResistorBoxRecord : GenericRecord
    { 
        public string SerialNumber { get; set; }
        public string Supplier { get; set; }
        public string CertificateNumber { get; set; }
        public DateTime LastCertificationDate { get; set; }
        public string CertifiedValue { get; set; }
        public string TemperatureCoefficient { get; set; }
        public string UncertaintyResistor { get; set; }
    }
}
