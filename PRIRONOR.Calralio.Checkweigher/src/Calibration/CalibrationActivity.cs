/*
 * Drives one checkweigher calibration through its order lifecycle. Initialization picks Online or
 * Manual mode from the core state and loads a current order from the calibration manager. Callers
 * then move State forward by transferring the order, transferring results and finishing. Online
 * mode works through the manager directly, while Manual mode exports and imports through the paths
 * in OrderExportFile and ResultImportFile. State gates each step, and a failed step resets it to a
 * value from which that step can be retried.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Checkweigher.Properties;

namespace PRIRONOR.Calralio.Checkweigher.Calibration
{
    public class CalibrationActivity : BaseActivity
    {
        readonly ICalibrationManager _calibrationManager;
        readonly ICore _core;
        private Calibration _calibration;
        private CalibrationActivityMode _mode;
        private string _orderExportFile;
        private string _resultImportFile;
        private CalibrationActivityState _state;

        public CalibrationActivity(ICalibrationManager calibrationManager, ICore core)
        {
            _calibrationManager = calibrationManager;
            _core = core;
        }

        public override string Name => CheckweigherText.CalibrationActivityTitle;

        public CalibrationActivityState State
        {
            get { return _state; }
            private set
            {
                // Notifies only on an actual change, so setting the same state again raises no
                // event.
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        public CalibrationActivityMode Mode
        {
            get { return _mode; }
            private set
            {
                if (value != _mode)
                {
                    _mode = value;
                    RaisePropertyChanged("Mode");
                }
            }
        }

        public string OrderExportFile
        {
            get { return _orderExportFile; }
            set
            {
                // Empty paths are rejected only in Manual mode, where the export needs a file. In
                // Online mode any value, including null, is stored.
                if (Mode == CalibrationActivityMode.Manual && String.IsNullOrEmpty(value))
                    throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                _orderExportFile = value;
                RaisePropertyChanged("OrderExportFile");
            }
        }

        public string ResultImportFile
        {
            get { return _resultImportFile; }
            set
            {
                if (Mode == CalibrationActivityMode.Manual && String.IsNullOrEmpty(value))
                    throw new ArgumentException(Calralio.Properties.Text.ArgumentExceptionCannotBeEmpty);
                _resultImportFile = value;
                RaisePropertyChanged("ResultImportFile");
            }
        }
      
        public Calibration Calibration
        {
            get { return _calibration; }
            private set
            {
                _calibration = value;
                RaisePropertyChanged("Calibration");
            }
        }

        public bool HasNewerOrder { get; private set; }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Cancellation during initialization is swallowed. Mode and State then stay as they
            // were and no order is loaded.
            try
            {
                await Task.Run(() => { _calibrationManager.Initialize(); }, cancellationToken);
                // Online is chosen only when the core reports Homing. Every other core state falls
                // back to file-based Manual mode.
                Mode = _core.CoreState == CoreState.Homing ? CalibrationActivityMode.Online : CalibrationActivityMode.Manual;
                LoadCalibration();
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Pending orders win over new ones. With any pending order, the first becomes current and
        /// HasNewerOrder records whether new orders also wait. Otherwise the first new order is
        /// kept and the rest are deleted; for example, three new orders keep index 0 and delete 1
        /// and 2. An expired order goes to OrderExpired in either branch.
        /// </summary>
        private void LoadCalibration()
        {
            var newOrders = _calibrationManager.GetNewOrders().ToList();
            var pendingOrders = _calibrationManager.GetPendingOrders().ToList();

            if (pendingOrders.Any())
            {
                HasNewerOrder = newOrders.Any();
                Calibration = pendingOrders.First();
                if (pendingOrders.First().Order.IsExpired)
                    State = CalibrationActivityState.OrderExpired;
                else
                    State = CalibrationActivityState.OrderTransferred;
            }

            else if (newOrders.Any())
            {
                HasNewerOrder = false;
                Calibration = newOrders.First();
                for (var i = 1; i < newOrders.Count; i++)
                    _calibrationManager.Delete(newOrders[i]);
                if (Calibration.Order.IsExpired)
                    State = CalibrationActivityState.OrderExpired;
                else
                    State = CalibrationActivityState.OrderReady;
            }

            else
                State = CalibrationActivityState.NoOrder;
        }

        public void Finish()
        {
            // Only an expired order is removed from the manager; any other current order is kept.
            if (State == CalibrationActivityState.OrderExpired)
                _calibrationManager.Delete(_calibration);
            State = CalibrationActivityState.Finished;
            RaiseCompleted();
        }
       
        public async Task TransferOrder()
        {
            // This is allowed only from OrderReady. On any failure, including cancellation through
            // the activity's token, State returns to OrderReady before rethrowing, so the transfer
            // can be retried.
            if (State != CalibrationActivityState.OrderReady)
                throw new InvalidOperationException();

            try
            {
                if (Mode == CalibrationActivityMode.Online)
                {
                    // The intermediate OrderTransferring state is used only online; a manual
                    // export goes straight to OrderTransferred.
                    State = CalibrationActivityState.OrderTransferring;
                    await _calibrationManager.TransferOrder(Calibration, CancellationTokenSource.Token);
                    State = CalibrationActivityState.OrderTransferred;
                }
                else
                {
                    await _calibrationManager.ExportOrder(Calibration, OrderExportFile, CancellationTokenSource.Token);
                    State = CalibrationActivityState.OrderTransferred;
                }
            }
            catch (Exception)
            {
                State = CalibrationActivityState.OrderReady;
                throw;
            }
        }

        public async Task TransferResults()
        {
            // Both failure states are accepted along with OrderTransferred, so results can be
            // fetched again after a miss.
            if (State != CalibrationActivityState.OrderTransferred &&
                State != CalibrationActivityState.NoResultsAvailable &&
                State != CalibrationActivityState.ResultTransferFailed)
                throw new InvalidOperationException();


            try
            {
                if (Mode == CalibrationActivityMode.Online)
                {
                    State = CalibrationActivityState.CheckingForResults;
                    await _calibrationManager.TransferResults(Calibration, CancellationTokenSource.Token);
                    State = CalibrationActivityState.ResultsTransferred;
                }
                else
                {
                    await _calibrationManager.ImportResults(Calibration, ResultImportFile, CancellationTokenSource.Token);
                    State = CalibrationActivityState.ResultsTransferred;
                }
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException is treated as no results being available. Other
                // failures, including cancellation, end in ResultTransferFailed.
                State = CalibrationActivityState.NoResultsAvailable;
                throw;
            }
            catch (Exception)
            {
                State = CalibrationActivityState.ResultTransferFailed;
                throw;
            }
        }

        public async Task CreateFakeOrder()
        {
            // Only asks the manager to create an order; the current Calibration is not reloaded
            // here.
            await _calibrationManager.CreateFakeOrder();
        }

        public void Delete()
        {
            _calibrationManager.Delete(Calibration);
            // Reloading after the delete selects the next pending or new order, or NoOrder when
            // none remain.
            LoadCalibration();
        }
    }
}
