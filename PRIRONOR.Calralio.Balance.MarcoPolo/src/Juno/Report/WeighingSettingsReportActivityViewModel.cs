/*
 * Exposes the three weighing profile groups of a settings report as separate bindable collections
 * and captions, on top of the shared settings report view model. The groups are looked up by the
 * keys WeighingProfile1 to WeighingProfile3, which the report creator assigns. Lookup happens once
 * at construction and again whenever the activity state becomes Load, LoadFailed or Loaded. After
 * each rebuild, every property change is announced at once, because these auto-properties raise no
 * notification of their own.
 */
using System.Linq;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Sics.Balance;
using SettingsReport = PRIRONOR.Calralio.Balance.Report.SettingsReport.SettingsReport;
using WeighingSettingsReportActivityViewModelBase = PRIRONOR.Calralio.Balance.Report.SettingsReport.WeighingSettingsReportActivityViewModel;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Report
{
    /// <summary>
    /// Adds per-profile views to the base settings report view model; everything else about the
    /// report comes from the base class.
    /// </summary>
    public class WeighingSettingsReportActivityViewModel : WeighingSettingsReportActivityViewModelBase
    {
        /// <summary>
        /// Each profile collection projects the group's SettingsItem list through the base
        /// ItemFactory into item view models, and stays null until a report containing that group
        /// has been seen.
        /// </summary>
        public ProjectedObservableCollection<SettingsItemViewModel, SettingsItem> WeighingProfile1 { get; private set; }
        public ProjectedObservableCollection<SettingsItemViewModel, SettingsItem> WeighingProfile2 { get; private set; }
        public ProjectedObservableCollection<SettingsItemViewModel, SettingsItem> WeighingProfile3 { get; private set; }
        /// <summary>
        /// Caption for each profile: the localized profile prefix, a space, then the group label,
        /// so a group labelled "Powders" yields the prefix followed by " Powders".
        /// </summary>
        public string                                                             WeighingProfile1Name { get; set; }
        public string                                                             WeighingProfile2Name { get; set; }
        public string                                                             WeighingProfile3Name { get; set; }
        
        public WeighingSettingsReportActivityViewModel(WeighingSettingsReportActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier) 
            : base(activity, mediaManager, eventNotifier)
        {
            // Builds from whatever Report exists after the base constructor; with a null Report
            // nothing is set and all six properties keep their defaults.
            InitializeWeighingProfileGroups();
        }

        protected override void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base handler runs first, so the rebuild below reads Report as it stands after
            // the base class has handled the same change.
            base._activity_PropertyChanged(sender, e);

            if (e.PropertyName == nameof(Activity.State))
            {
                switch (Activity.State)
                {
                    case BalanceSettingsReportState.Load:
                    case BalanceSettingsReportState.LoadFailed:
                    case BalanceSettingsReportState.Loaded:
                        // All three load states rebuild, including a failed load; any other state
                        // leaves the profile collections and names untouched.
                        InitializeWeighingProfileGroups();
                        // Needed because the rebuilt collections and names are plain
                        // auto-properties, so bindings would otherwise keep showing the old
                        // values.
                        RaiseAllPropertiesChanged();
                        break;
                }
            }
        }

        private void InitializeWeighingProfileGroups()
        {
            if (Report != null)
            {
                SettingsGroup weighingProfile1Group = Report.Groups.FirstOrDefault(g => g.Key == "WeighingProfile1");
                // A missing group is skipped without clearing earlier values, so a profile from a
                // previous report stays visible if the new report lacks that key.
                if (weighingProfile1Group != null)
                {
                    WeighingProfile1Name = Text.Weighingprofile1 + " " + weighingProfile1Group.Label;
                    WeighingProfile1     = new ProjectedObservableCollection<SettingsItemViewModel, SettingsItem>(weighingProfile1Group.Items, ItemFactory);
                }

                SettingsGroup weighingProfile2Group = Report.Groups.FirstOrDefault(g => g.Key == "WeighingProfile2");
                if (weighingProfile2Group != null)
                {
                    WeighingProfile2Name = Text.Weighingprofile2 + " " + weighingProfile2Group.Label;
                    WeighingProfile2     = new ProjectedObservableCollection<SettingsItemViewModel, SettingsItem>(weighingProfile2Group.Items, ItemFactory);
                }

                SettingsGroup weighingProfile3Group = Report.Groups.FirstOrDefault(g => g.Key == "WeighingProfile3");
                if (weighingProfile3Group != null)
                {
                    WeighingProfile3Name = Text.Weighingprofile3 + " " + weighingProfile3Group.Label;
                    WeighingProfile3     = new ProjectedObservableCollection<SettingsItemViewModel, SettingsItem>(weighingProfile3Group.Items, ItemFactory);
                }
            }
        }
    }
}
