/*
 * ToleranceProfileItem groups three projected collections of tolerance profile row view models
 * (main, calibration and minimum weigh) with their titles and flags that show the calibration and
 * min-weigh tables. Refresh passes a refresh to every row of each collection that is set.
 * ToleranceProfileItemViewModel adds two change-notifying display flags on top of
 * SettingsItemViewModel.
 */
using PRIRONOR.Calralio.Balance.Report.SettingsReport;

namespace PRIRONOR.Calralio.Balance.DaVinci.Report.SettingsReport;

public class ToleranceProfileItem : ObservableObject
{
    /// <summary>
    /// These auto-properties raise no PropertyChanged, so bindings only see values that are set
    /// before the binding reads them.
    /// </summary>
    public string ToleranceProfileTitle { get; set; }

    public string TolProfName { get; set; }
    public string TolProfCalName { get; set; }
    public string TolProfMinName { get; set; }

    public ProjectedObservableCollection<ToleranceProfileItemViewModel, SettingsItem> ToleranceProfile { get; set; }
    public ProjectedObservableCollection<ToleranceProfileItemViewModel, SettingsItem> ToleranceProfileCalibration { get; set; }
    public ProjectedObservableCollection<ToleranceProfileItemViewModel, SettingsItem> ToleranceProfileMinWeigh { get; set; }
    /// <summary>
    /// The calibration and min-weigh tables stay hidden unless a caller sets these flags.
    /// </summary>
    public bool TolProfCalVisible { get; set; } = false;
    public bool TolProfMinVisible { get; set; } = false;

    /// <summary>
    /// Any collection can be unassigned, so each is null-checked and skipped on its own.
    /// </summary>
    public void Refresh()
    {
        if (ToleranceProfile != null)
        {
            foreach (var toleranceProfileItemViewModel in ToleranceProfile)
            {
                toleranceProfileItemViewModel.Refresh();
            }
        }


        if (ToleranceProfileCalibration != null)
        {
            foreach (var toleranceProfileItemViewModel in ToleranceProfileCalibration)
            {
                toleranceProfileItemViewModel.Refresh();
            }
        }


        if (ToleranceProfileMinWeigh != null)
        {
            foreach (var toleranceProfileItemViewModel in ToleranceProfileMinWeigh)
            {
                toleranceProfileItemViewModel.Refresh();
            }
        }
    }
}

public class ToleranceProfileItemViewModel : SettingsItemViewModel
{
    public ToleranceProfileItemViewModel(SettingsItem settingsItem, SettingsReportActivityViewModel activityViewModel) : base(
        settingsItem, activityViewModel)
    {
    }

    private bool _showAsFound3;

    public bool ShowAsFound3
    {
        get => _showAsFound3;
        // Unlike ErrorState in the activity, this setter raises the change notification even when
        // the value is unchanged.
        set
        {
            _showAsFound3 = value;
            RaisePropertyChanged(nameof(ShowAsFound3));
        }
    }

    private bool _showAsLeft3;

    public bool ShowAsLeft3
    {
        get => _showAsLeft3;
        set
        {

            _showAsLeft3 = value;
            RaisePropertyChanged(nameof(ShowAsLeft3));
        }
    }
}
