/*
 * Wraps one ReplacedPartsItem for editing. The constructor registers its PartName and PartNumber
 * with the ValidatableObservableObject base, and the two properties read and write through
 * GetProperty and SetProperty under those same names.
 */
using System;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.WearAndSpareParts
{
    public class ReplacedPartsItemViewModel : ValidatableObservableObject
    {
        public ReplacedPartsItem SettingsItem { get; }
        public ReplacedPartsItemViewModel(ReplacedPartsItem settingsItem)
        {
            SettingsItem = settingsItem;
            // A fresh GUID for each view model, so two view models over the same item get
            // different Ids.
            Id = Guid.NewGuid().ToString();

            this.RegisterProperty<string>(SettingsItem, nameof(ReplacedPartsItem.PartName));
            this.RegisterProperty<string>(SettingsItem, nameof(ReplacedPartsItem.PartNumber));
        }

        public string PartName
        {
            get { return GetProperty<string>(nameof(ReplacedPartsItem.PartName)); }
            set { SetProperty(nameof(ReplacedPartsItem.PartName), value); }
        }

        public string PartNumber
        {
            get { return GetProperty<string>(nameof(ReplacedPartsItem.PartNumber)); }
            set { SetProperty(nameof(ReplacedPartsItem.PartNumber), value); }
        }

        public string Id { get; }
    }
}
