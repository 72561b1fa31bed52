/*
 * Holds the tolerance profiles and the service tolerance profile, creates new ones, and loads,
 * saves and deletes them asynchronously.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    public interface IToleranceProfileManager
    {
        IServiceToleranceProfile ServiceToleranceProfile { get; }
        /// <summary>
        /// Profiles are exposed read-only, so changes go through the save and delete calls.
        /// </summary>
        ReadOnlyObservableCollection<IToleranceProfile> ToleranceProfiles { get; }

        IToleranceProfile CreateNewToleranceProfile();
        IToleranceProfileExtended CreateNewToleranceProfileExtended();
        /// <summary>
        /// Fills a destination collection the caller supplies from a source collection, rather than
        /// returning a new one.
        /// </summary>
        void GenerateToleranceProfilesExtended(ReadOnlyObservableCollection<IToleranceProfile> srcToleranceProfiles, ObservableCollection<IToleranceProfileExtended> destToleranceProfiles);

        Task LoadToleranceProfiles(CancellationToken cancellationToken);
        Task LoadServiceProfile(CancellationToken cancellationToken);
        Task SaveToleranceProfileAsync(IToleranceProfile toleranceProfile, CancellationToken cancellationToken);
        Task SaveServiceToleranceProfileAsync(IServiceToleranceProfile serviceToleranceProfile, WeighingSetting weighingSetting, CancellationToken cancellationToken);
        /// <summary>
        /// This overload reports success as a bool and takes the calibration, weighing setting,
        /// units and default flag, while the plain profile save returns no result.
        /// </summary>
        Task<bool> SaveToleranceProfileAsync(IToleranceProfileExtended toleranceProfileExtended, ICalibration calibration,
                WeighingSetting weighingSetting, IEnumerable<Unit> selectedUnits, bool isDefault, CancellationToken cancellationToken);
        Task<bool> DeleteToleranceProfileAsync(IToleranceProfile serviceToleranceProfile, CancellationToken cancellationToken);
    }
}
