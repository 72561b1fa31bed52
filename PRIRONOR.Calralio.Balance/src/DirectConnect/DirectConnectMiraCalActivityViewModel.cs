using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Logging;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.DirectConnect
{
    /// <summary>
    /// Proceed starts the DirectConnect session while the activity is idle and ends it while it runs; the
    /// status rows of the verification can be hidden by instruments that do not check them.
    /// </summary>
    public class DirectConnectMiraCalActivityViewModel : ObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();

        protected readonly DirectConnectMiraCalActivity _activity;

        public DirectConnectMiraCalActivityViewModel(DirectConnectMiraCalActivity activity)
        {
            _activity = activity;
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        public string Name => _activity.Name;

        public DelegateCommand ProceedCommand { get; }

        public virtual bool MeasurementUnitStatusVisible => true;

        public virtual bool ReadabilityStatusVisible => true;

        public virtual bool LevelStatusVisible => true;

        /// <summary>
        /// A failed verification or a cancelled activity cannot be proceeded from.
        /// </summary>
        public virtual bool CanProceed()
        {
            return _activity.State != DirectConnectMiraCalState.FailedValidation && _activity.State != DirectConnectMiraCalState.Cancelled;
        }

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// async void because it is a command target: exceptions are logged here, since nothing awaits it.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                if (_activity.State == DirectConnectMiraCalState.Idle)
                {
                    await _activity.StartAsync();
                }
                else
                {
                    _activity.Finish();
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
    }
}
