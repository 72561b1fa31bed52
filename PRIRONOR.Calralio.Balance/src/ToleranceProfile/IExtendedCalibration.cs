/*
 * A calibration record with id, type, certificate id, description, dates, validity and weighing
 * setting, all settable, plus flags for whether it may be deleted and whether it is linked with
 * the actual tolerance profile.
 */
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{

    public interface IExtendedCalibration
    {
        ulong Id { get; set; }
        CalibrationType Type { get; set; }
        string CertificateId { get; set; }
        string Description { get; set; }
        System.DateTime CalibrationDate { get; set; }
        System.DateTime NextCalibrationDueDate { get; set; }
        CalibrationValidity Validity { get; set; }
        WeighingSetting WeighingSetting { get; set; }

        bool IsAllowedToDelete { get; set; }
        bool IsLinkedWithActualToleranceProfile { get; set; }

    }
}
