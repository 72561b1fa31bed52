using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Logging;
using Prism.Commands;

namespace PRIRONOR.Calralio.Ana.Test
{
    /// <summary>
    /// The screen of the service activity: the technician, the step of the service and the reports
    /// received; Start runs the service, Finish ends the activity once the service is left or the
    /// instrument is gone.
    /// </summary>
    public class ServiceActivityViewModel : ObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();

        private readonly ServiceActivity _activity;

        public ServiceActivityViewModel(ServiceActivity activity)
        {
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            _activity.PropertyChanged += _activity_PropertyChanged;
            StartCommand = new DelegateCommand(Start, () => ServiceState == ServiceState.Ready);
            FinishCommand = new DelegateCommand(_activity.Finish, CanFinish);
        }

        public string Name => _activity.Name;

        public ServiceActivityData Data => _activity.Data;

        public ServiceState ServiceState => _activity.ServiceState;

        public bool IsConnected => _activity.IsConnected;

        public DelegateCommand StartCommand { get; }

        public DelegateCommand FinishCommand { get; }

        /// <summary>
        /// async void, as a command handler: the service's failure is logged here.
        /// </summary>
        private async void Start()
        {
            try
            {
                await _activity.StartAsync();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private bool CanFinish()
        {
            return ServiceState == ServiceState.ReadyToFinish || ServiceState == ServiceState.NotConnected || ServiceState == ServiceState.Disconnected;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseAllPropertiesChanged();
            StartCommand.RaiseCanExecuteChanged();
            FinishCommand.RaiseCanExecuteChanged();
        }
    }
}
