/*
 * Describes stored calibrations: their type and validity, and the states the calibration activity
 * moves through. ICalibration keeps Id, Type, Validity and WeighingSetting read-only, while the
 * certificate id, description, calibration and due dates, and deletion permission stay settable.
 */
using System;

namespace PRIRONOR.Calralio.Balance.Calibration
{
    using PRIRONOR.Calralio.Balance.Weighing;

    public enum CalibrationType
    {
        /// <summary>
        /// Explicit numbers fix the underlying values. External continues at 3, so the implicit
        /// Internal becomes 4 and Adjustment becomes 5.
        /// </summary>
        StaticByMt = 0,
        StaticBy3RdParty = 1,
        Dynamic = 2,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        External = 3, Internal, Adjustment
    }

    /// <summary>
    /// Calibration states
    /// </summary>
    public enum CalibrationState
    {
        /// <summary>
        /// States count up from AwaitingStart at 0 to Finished at 17, with ReadyToFinish at 15 and
        /// WaitForFinish at 16, so inserting a member shifts every later value.
        /// </summary>
        AwaitingStart,
        AwaitingNoDataFoundConfirmation,
        AwaitingSelectionConfirmation,
        AwaitingNewCalibrationConfirmation,
        AwaitingNewFilterSetConfirmation,
        AwaitingEditExistingCalibrationConfirmation,
        AwaitingFilterSettingsConfirmation,
        AwaitingSaveServiceToleranceProfile,
        AwaitingCalibrationPerformedConfirmation,
        AwaitingCompleteCalibrationDataConfirmation,
        AwaitingControlCalibrationDataConfirmation,
        AwaitingLoadingCalibrationDataConfirmation,
        AwaitingMinWeighValidationConfirmation,
        AwaitingWrongSelectionConfirmation,
        SwitchingMode,
        ReadyToFinish,

        //Startup states
        WaitForFinish,

        Finished
    }

    public enum CalibrationValidity
    {
        /// <summary>
        /// Display names here are literal strings looked up in Properties.Text, so they are not
        /// checked at compile time. The appended NonLegally, Usable and Legally (3 to 5) carry no
        /// Display attribute.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = "Valid")]
        Valid,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = "InvalidDueToService")]
        InvalidDueToService,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(PRIRONOR.Calralio.Balance.Properties.Text), Name = "InvalidDueToSoftwareUpdate")]
        InvalidDueToSoftwareUpdate,
        // The names the SICS balance library (part 030) reads from and writes to the balance.
        NonLegally, Usable, Legally
    }

    public interface ICalibration
    {
        ulong Id { get; }

        CalibrationType Type { get; }

        string CertificateId { get; set; }

        string Description { get; set; }
        
        DateTime CalibrationDate { get; set; }

        DateTime NextCalibrationDueDate { get; set; }

        CalibrationValidity Validity { get; }

        WeighingSetting WeighingSetting { get;  }

        bool IsAllowedToDelete { get; set; }
        
    }

}
