/*
 * Holds a reference burette's identification and certificate data. Volume is kept as text, while
 * LastCertificationDate is a DateTime that defaults to DateTime.MinValue when unset.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    using System;

    public class ReferenceBuretteRecord : GenericRecord
    {
        public string SerialNumber { get; set; }
        public string SerialNumberOfGlassCylinder { get; set; }
        public string CertificateNumber { get; set; }
        public string BuretteType { get; set; }
        public string Volume { get; set; }
        public DateTime LastCertificationDate { get; set; }
    }
}
