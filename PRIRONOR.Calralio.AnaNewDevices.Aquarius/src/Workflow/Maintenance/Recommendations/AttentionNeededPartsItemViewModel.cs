/*
 * Wraps one AttentionNeededPartsItem for the view, exposing its three text fields through the
 * validatable base so each row can report its own errors. It also offers the two
 * recommended-action choices and a generated Id that the delete command uses to find the row.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using System;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Recommendations
{

    public class AttentionNeededPartsItemViewModel : ValidatableObservableObject
    {
        public AttentionNeededPartsItemViewModel(AttentionNeededPartsItem settingsItem)
        {
            SettingsItem = settingsItem;
            // A fresh GUID for each view model, so two rows with identical text still have
            // distinct ids.
            Id = Guid.NewGuid().ToString();
            // The names are passed as plain strings and must match the model's property names.
            RegisterProperty<string>(SettingsItem,"RecommendedAction");
            RegisterProperty<string>(SettingsItem,"PartName");
            RegisterProperty<string>(SettingsItem, "RecommendationRemarks");
        }

        /// <summary>
        /// Builds a new two-entry collection on every read.
        /// </summary>
        public ObservableCollection<string> RecommendedActionOptions => new ObservableCollection<string>()
        {
            AquariusText.ReplaceAtNextService,
            AquariusText.IncreaseAttention
        };

        public AttentionNeededPartsItem SettingsItem { get; }

        public string RecommendedAction { get { return GetProperty<string>(); } set { SetProperty(value); } }
        public string PartName { get { return GetProperty<string>(); } set { SetProperty(value); } }
        public string RecommendationRemarks { get { return GetProperty<string>(); } set { SetProperty(value); } }
        public string Id { get; }
    }
}
