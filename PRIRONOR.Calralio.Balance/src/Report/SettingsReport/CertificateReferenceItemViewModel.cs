/*
 * Wraps a CertificateReferenceItem for binding. The three certificate properties are registered
 * against the item by name and are read and written through the base class's GetProperty and
 * SetProperty. Each instance gets a new GUID as its Id, which identifies it to the activity view
 * model. Whenever any property of the activity view model changes, IsRenamable is re-raised,
 * because its value is computed from that view model.
 */
using System;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public class CertificateReferenceItemViewModel : ValidatableObservableObject
    {
        public CertificateReferenceItemViewModel(CertificateReferenceItem settingsItem, SettingsReportActivityViewModel activityViewModel)
        {
            _settingsItem = settingsItem;

            Id = Guid.NewGuid().ToString();

            _activityViewModel = activityViewModel;
            // The activity view model now holds a reference to this instance through the event
            // subscription.
            _activityViewModel.PropertyChanged += _activityViewModel_PropertyChanged;

            RegisterProperty<string>(_settingsItem, nameof(CertificateType));
            RegisterProperty<string>(_settingsItem, nameof(CertificateId));
            RegisterProperty<string>(_settingsItem, nameof(ProfileUsed));

            _isReadonly = false;
        }

        /// <summary>
        /// Reacts to every property name, so any change on the activity view model makes bindings
        /// re-query IsRenamable.
        /// </summary>
        private void _activityViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsRenamable));
        }

        public CertificateReferenceItem SettingsItem => _settingsItem;

        public string Key => _settingsItem.Key;

        public string CertificateType
        {
            get { return GetProperty<string>(nameof(CertificateType)); }
            set { SetProperty(nameof(CertificateType), value); }
        }

        public string CertificateId
        {
            get { return GetProperty<string>(nameof(CertificateId)); }
            set { SetProperty(nameof(CertificateId), value); }
        }

        public string ProfileUsed
        {
            get { return GetProperty<string>(nameof(ProfileUsed)); }
            set { SetProperty(nameof(ProfileUsed), value); }
        }

        private readonly CertificateReferenceItem _settingsItem;
        private readonly SettingsReportActivityViewModel _activityViewModel;
        private bool _isReadonly;
        
        // NOTE: Under MVVM, we should provide additional view-related information from within the view-model itself.
        // Therefore, we need an ID that identifies every certificate reference item uniquely. This property provides this ID.
        // We don't expose this property to the model, i.e. don't implement it in 'SettingsItem'.
        public string Id { get; }
        
        /// <summary>
        /// Computed on each read by asking the activity view model whether the parameter with this
        /// Id can be deleted; it is not cached.
        /// </summary>
        public bool IsRenamable => _activityViewModel.CanDeleteParameter(Id);

        /// <summary>
        /// The setter raises PropertyChanged even when the value is unchanged; new instances start
        /// editable.
        /// </summary>
        public bool IsItemReadonly
        {
            get { return _isReadonly;}

            set
            {
                _isReadonly = value;
                RaisePropertyChanged(nameof(IsItemReadonly));
            }
        }
    }
}
