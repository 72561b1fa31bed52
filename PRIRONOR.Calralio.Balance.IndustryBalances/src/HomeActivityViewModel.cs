/*
 * Read-only view model over a HomeActivity. Each property reads straight through to the activity,
 * so it holds no copies of its own. It subscribes to the activity's PropertyChanged in the
 * constructor and never unsubscribes.
 */
namespace PRIRONOR.Calralio.Balance.IndustryBalances
{
    using System;
    using System.ComponentModel;

    public class HomeActivityViewModel : ObservableObject, IViewModel
    {
        public string Name
        {
            get { return _activity.Name; }
        }

        public string InstrumentType
        {
            get
            {
               return _activity.InstrumentType;
            }
        }

        public string SwVersion
        {
            get { return _activity.SwVersion; }
        }

        public string TdNr
        {
            get
            {
                return _activity.Tdnr;
            }
        }

        public string SerialNr
        {
            get
            {
                return _activity.SerialNumber;
            }
        }

        public HomeActivityViewModel(HomeActivity activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }

            _activity = activity;
            // This subscription keeps the view model reachable from the activity for as long as
            // the activity lives.
            _activity.PropertyChanged += this._activity_PropertyChanged;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any single activity change raises change notifications for every property here,
            // whatever the property's name.
            this.RaiseAllPropertiesChanged();
        }

        private readonly HomeActivity _activity;
    }
}
