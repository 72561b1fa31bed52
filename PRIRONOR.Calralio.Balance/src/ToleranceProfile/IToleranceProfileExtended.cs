/*
 * Tolerance profile adding a settable min-weigh flag, calibration certificate id and new profile
 * name.
 */
namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    public interface IToleranceProfileExtended : IToleranceProfile
    {
        bool HasMinWeigh { get; set; }
        string CalibrationCertivicateId { get; set; }
        string NewToleranceProfileName { get; set; }
    }

}
