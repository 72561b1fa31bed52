/*
 * One min-weigh entry of a tolerance profile, keyed by ToleranceProfileId and
 * IndexOfMinWeighSetting, with its type, certificate id, warn and error limits, allowed range,
 * tare and value with units.
 */
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.MinWeigh
{
    public interface IMinWeighSettings
    {
        ulong ToleranceProfileId { get; }
        int IndexOfMinWeighSetting { get; }
        MinWeighType MinWeighType { get; }
        string MinWeighCertivicateId { get; }
        double MinWeighAccurcy { get; }
        double MinWeighSavetyFactor { get; }
        double WarnLimit { get; }
        double ErrorLimit { get; }
        /// <summary>
        /// The minimum weight is held as a string, while the allowed bounds around it are doubles.
        /// </summary>
        string MinWeighMinimumWeight { get; }
        double MinAllowedMinWeight { get; }
        double MaxAllowedMinWeight { get; }
        double MinWeighExpansionFactor { get; }
        double MinWeighTareValue { get; }
        Unit MinWeighTareUnit { get; }
        double MinWeighValue { get; }
        Unit MinWeighUnit { get; }
    }
}
