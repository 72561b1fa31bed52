/*
 * A read-only tolerance profile with id, name, linked calibration id, default flag, allowed units
 * and weighing setting.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    public interface IToleranceProfile
    {
        bool IsModified { get; }
        ulong Id { get; }
        string Name { get; }
        ulong CalibrationId { get; }
        bool IsDefault { get; }
        IEnumerable<Unit> AllowedUnits { get; }
        WeighingSetting WeighingSetting { get; }
    }
}
