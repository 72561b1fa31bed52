/*
 * Wraps one AttentionNeededPartsItem for editing and exposes its three text fields as validatable
 * properties registered against that item. Each wrapper gets its own Id when it is built, and that
 * Id is not stored in the item.
 */
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Recommendations;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Recommendations
{
    using System;
    using PRIRONOR.Calralio.Style.Controls;

    public class AttentionNeededPartsItemViewModel : ValidatableObservableObject
    {
        public AttentionNeededPartsItem SettingsItem { get; }

        public AttentionNeededPartsItemViewModel(AttentionNeededPartsItem settingsItem)
        {
            SettingsItem = settingsItem;
            // A fresh GUID is created per instance, so two wrappers around the same item still get
            // different Ids.
            Id = Guid.NewGuid().ToString();
            RegisterProperty<string>(SettingsItem, nameof(AttentionNeededPartsItem.RecommendedAction));
            RegisterProperty<string>(SettingsItem, nameof(AttentionNeededPartsItem.PartName));
            RegisterProperty<string>(SettingsItem, nameof(AttentionNeededPartsItem.RecommendationRemarks));
        }

        /// <summary>
        /// Builds a new collection on every read, holding the two localized recommended-action
        /// choices.
        /// </summary>
        public ObservableCollection<string> RecommendedActionOptions => new ObservableCollection<string>
        {
            PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties.DrabeBexText.ReplaceAtNextService,
            PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties.DrabeBexText.IncreaseAttention
        };

        public string RecommendedAction
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string PartName
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string RecommendationRemarks
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string Id { get; }
    }
}
