/*
 * Holds the service-level weighing setting read from the balance, together with a flag that says
 * whether readability is blocked, and reports changes to both through property-change
 * notifications. Replacing the WeighingSetting marks the profile modified, but changing the
 * blocked flag does not, and IsModified is cleared only when a caller assigns it.
 */
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.ToleranceProfile;
using System;

namespace PRIRONOR.Calralio.Sics.Balance
{
    public class ServiceToleranceProfile : ObservableObject, IServiceToleranceProfile
    {
        private bool _isModified;
        private bool _isReadabilityBlocked;

        private WeighingSetting _weighingSetting;

        public ServiceToleranceProfile(WeighingSetting weighingSetting, bool isReadabilityBlocked)
        {
            // Only the constructor rejects null; the WeighingSetting setter accepts any value
            // later.
            if (weighingSetting == null)
            {
                throw new ArgumentNullException(nameof(weighingSetting));
            }

            _weighingSetting = weighingSetting;
            // This goes through the property, so passing true raises a change notification during
            // construction while IsModified stays false.
            IsReadabilityBlocked = isReadabilityBlocked;
        }

        public bool IsModified
        {
            get
            {
                return _isModified;
            }
            set
            {
                if (value != _isModified)
                {
                    _isModified = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsReadabilityBlocked
        {
            get
            {
                return _isReadabilityBlocked;
            }
            set
            {
                if (value != _isReadabilityBlocked)
                {
                    _isReadabilityBlocked = value;
                    RaisePropertyChanged();
                }
            }
        }

        public WeighingSetting WeighingSetting
        {
            get
            {
                return _weighingSetting;
            }
            set
            {
                if (value != _weighingSetting)
                {
                    _weighingSetting = value;
                    RaisePropertyChanged();
                    // Only assigning a different WeighingSetting marks the profile modified; edits
                    // to members of the current instance go past this setter.
                    IsModified = true;
                }
            }
        }
    }
}
