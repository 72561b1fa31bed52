/*
 * Wraps one SettingsItem for binding. Each bindable member is registered against the item by name
 * and then read and written through GetProperty and SetProperty, and Refresh reloads these values
 * through ResetToModelValues. IsRenamable is computed by asking the owning activity view model
 * whether this item's Id may be deleted. For that reason, every property change on the activity is
 * re-raised as a change to IsRenamable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PRIRONOR.Calralio.Style;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public class SettingsItemViewModel : ValidatableObservableObject
    {
        private readonly SettingsItem _settingsItem;
        private readonly SettingsReportActivityViewModel _activityViewModel;

        public SettingsItem SettingsItem { get { return _settingsItem; }}

        public string DefaultValue
        {
            get { return _settingsItem.DefaultValue; }
        }

        public SettingsItemViewModel(SettingsItem settingsItem, SettingsReportActivityViewModel activityViewModel)
        {
            _settingsItem = settingsItem;
            // Id is a new GUID for each view model instance and is not taken from the item, so two
            // view models over the same item have different Ids.
            Id = Guid.NewGuid().ToString();
            _activityViewModel = activityViewModel;
            _activityViewModel.PropertyChanged += _activityViewModel_PropertyChanged;
            // These name strings are the keys that the getters and setters below pass to
            // GetProperty and SetProperty, so they must match exactly.
            RegisterProperty<string>(_settingsItem, "Label");
            RegisterProperty<string>(_settingsItem, "Value");
            RegisterProperty<string>(_settingsItem, "ValueAsFound");
            RegisterProperty<string>(_settingsItem, "ValueAsLeft");
            RegisterProperty<IEnumerable<string>>(_settingsItem, "ValueOptions");
            RegisterProperty<bool>(_settingsItem, "AsFoundAsLeftValuesAreDifferent");
            RegisterProperty<bool>(_settingsItem, "AsLeftValueHasError");
        }

        void _activityViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised whatever e.PropertyName is, because the activity's answer to
            // CanDeleteParameter may depend on any of its properties.
            RaisePropertyChanged("IsRenamable");
        }

        /// <summary>
        /// Key is read straight from the model and is not registered, so the Label setter raises
        /// its change notification by hand.
        /// </summary>
        public string Key { get { return _settingsItem.Key; } }

        public string Label
        {
            get
            {
                return GetProperty<string>("Label");
            }
            set
            {
                SetProperty("Label", value);
                // The key is the label with its space characters removed, so "Fume Hood" becomes
                // "FumeHood"; a null or empty label gets a new GUID string instead.
                _settingsItem.Key = string.IsNullOrEmpty(value) ? Guid.NewGuid().ToString() : value.Replace(" ", "");
                RaisePropertyChanged("Key");
            }
        }
        public string Value
        {
            get
            {
                return GetProperty<string>("Value");
            }
            set
            {
                SetProperty("Value", value);
            }
        }

        public string ValueAsFound
        {
            get
            {
                return GetProperty<string>("ValueAsFound");
            }
            set
            {
                SetProperty("ValueAsFound", value);
            }
        }

        public string ValueAsLeft
        {
            get
            {
                return GetProperty<string>("ValueAsLeft");
            }
            set
            {
                SetProperty("ValueAsLeft", value);
            }
        }

        public IEnumerable<string> ValueOptions
        {
            get
            {
                return GetProperty<IEnumerable<string>>("ValueOptions");
            }
            set
            {
                SetProperty("ValueOptions", value);
            }
        }

        public bool AsFoundAsLeftValuesAreDifferent
        {
            get
            {
                return GetProperty<bool>("AsFoundAsLeftValuesAreDifferent");
            }
            set
            {
                SetProperty("AsFoundAsLeftValuesAreDifferent", value);
            }
        }

        public bool AsLeftValueHasError
        {
            get
            {
                return GetProperty<bool>("AsLeftValueHasError");
            }
            set
            {
                SetProperty("AsLeftValueHasError", value);
            }
        }

        public string Id { get; }

        /// <summary>
        /// Evaluated on every read, so it reflects the activity's current state and only reaches
        /// the UI when IsRenamable is raised.
        /// </summary>
        public bool IsRenamable => _activityViewModel.CanDeleteParameter(Id);

        public void Refresh()
        {
            ResetToModelValues();
        }
    }
}
