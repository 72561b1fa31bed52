using System;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    /// <summary>
    /// A calibration of the balance as listed on the tolerance profile screen, marked when it is
    /// the one linked with the profile being edited.
    /// </summary>
    public class ExtendedCalibration : IExtendedCalibration
    {
        public ulong Id { get; set; }

        public CalibrationType Type { get; set; }

        public string CertificateId { get; set; }

        public string Description { get; set; }

        public DateTime CalibrationDate { get; set; }

        public DateTime NextCalibrationDueDate { get; set; }

        public CalibrationValidity Validity { get; set; }

        public WeighingSetting WeighingSetting { get; set; }

        public bool IsAllowedToDelete { get; set; }

        public bool IsLinkedWithActualToleranceProfile { get; set; }
    }
}
