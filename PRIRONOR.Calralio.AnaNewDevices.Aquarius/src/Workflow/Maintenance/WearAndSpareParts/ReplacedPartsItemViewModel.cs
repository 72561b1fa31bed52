/*
 * Wraps one ReplacedPartsItem for the screen. PartName and PartNumber are registered against the
 * wrapped item's properties of the same names, and the validating base class handles their reads
 * and writes. Each wrapper gets a new GUID string as its Id, which the list view model uses to
 * pick the row to delete.
 */
using System;
using System.Runtime.CompilerServices;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.WearAndSpareParts
{
    public class ReplacedPartsItemViewModel : ValidatableObservableObject
    {
        public ReplacedPartsItem SettingsItem { get; }

        public ReplacedPartsItemViewModel(ReplacedPartsItem settingsItem)
        {
            SettingsItem = settingsItem;
            Id = Guid.NewGuid().ToString();

            RegisterProperty<string>(SettingsItem, nameof(SettingsItem.PartName));
            RegisterProperty<string>(SettingsItem, nameof(SettingsItem.PartNumber));
        }

        public string PartName
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string PartNumber
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string Id { get; }
    }
}
