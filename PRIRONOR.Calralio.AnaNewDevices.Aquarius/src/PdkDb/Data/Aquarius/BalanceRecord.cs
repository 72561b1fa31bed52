using System;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius
{
    /// <summary>
    /// The reference balance of a burette calibration as the technician entered it: identity,
    /// certificate and whether it is connected to the titrator (a BalanceConnected name).
    /// </summary>
    public class BalanceRecord : GenericRecord
    {
        public string SerialNumber { get; set; }

        public string BalanceModel { get; set; }

        public string CertificateNumber { get; set; }

        public DateTime LastCertificationDate { get; set; }

        public string BalanceConnected { get; set; }
    }
}
