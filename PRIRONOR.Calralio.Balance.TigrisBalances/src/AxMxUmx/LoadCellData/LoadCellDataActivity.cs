/*
 * Load-cell data activity for this balance family. On activation it sets the Initializing state,
 * tries to switch the balance on, forces balance mode 1 through the mode manager and reads the
 * balance serial number into ActSerialNumber. It then waits for the user. Once the base reports
 * data ready, Proceed checks the loaded content type and cell id against that serial number. State
 * is shared with the base class, and the mode manager's callback also changes it while the mode is
 * being ensured.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.LoadCellData;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadCellData
{
    public class LoadCellDataActivity : LoadCellDataBaseActivity
    {
        /// <summary>
        /// Serial number read from the connected balance; Proceed compares the file's cell id with
        /// it.
        /// </summary>
        private string _actSerialNumber;

        public LoadCellDataActivity(IArmService armService, ITextCommandManager textCommandManager, IBalance balance, IRecordService recordService, IBalanceModeManager balanceModeManager, 
            IEventNotifier eventNotifier, ICore core)
            : base(armService, textCommandManager, balance, recordService, balanceModeManager, eventNotifier, core)
        { }

        //if the balance mode is in state 0 then the balance display off and the load cell data cannot be accessed
        //so we must put the balance into balance mode 1
        protected override async Task TestAndSetCorrectBalanceMode(CancellationToken cancellationToken)
        {
            // Retries until EnsureModeAsync returns, and only a ConnectorException is retried;
            // anything else propagates. In simulation the core is disconnected first. The
            // reconnect gets CancellationToken.None, so the caller's token cannot cancel it.
            while (true)
            {
                try
                {
                    await BalanceModeManager.EnsureModeAsync(BalanceMode.Mode1, ChangeStateDependingOnBalanceModeManagerState, cancellationToken);
                    break;
                }
                catch (ConnectorException)
                {
                    if (Core.CoreState == CoreState.Simulation)
                    {
                        await Core.DisconnectAsync(cancellationToken);
                    }
                    await Core.ReconnectAsync(CancellationToken.None);
                }
            }
        }

        public string ActSerialNumber
        {
            get
            {
                return _actSerialNumber;
            }
            set
            {
                // Raises the change event only on a real change. The view model mirrors this
                // property by name, so the string must match.
                if (_actSerialNumber != value)
                {
                    _actSerialNumber = value;
                    RaisePropertyChanged("ActSerialNumber");
                }
            }
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            State = LoadCellDataState.Initializing;

            try
            {
                // Any failure to switch the balance on is ignored; the mode check below still
                // decides whether initialisation succeeds.
                await _balance.SwitchBalanceOnAsync(cancellationToken);
            }
            catch (Exception) { }

            try
            {
                await TestAndSetCorrectBalanceMode(cancellationToken);

                var sn = await _balance.GetSerialNumberAsync(cancellationToken);
                ActSerialNumber = sn;

                State = LoadCellDataState.WaitingForUserInteraction;
            }
            catch (Exception)
            {
                // A failure in mode setup or in reading the serial number leaves the
                // InitializationFailed state and is rethrown to the caller.
                State = LoadCellDataState.InitializationFailed;
                throw;
            }
        }

        public override void Proceed()
        {
            switch (State)
            {
                case LoadCellDataState.LoadCellDataReady:
                    // The content type must be exactly "LoadCell". After that, a cell id that
                    // differs from the serial number is rejected, unless the serial number is the
                    // empty string, in which case any cell id is accepted.
                    if ("LoadCell" != ContentType)
                    {
                        State = LoadCellDataState.ContentError;
                    }
                    else if (XmlCellId != ActSerialNumber && ActSerialNumber != "")
                    {
                        State = LoadCellDataState.WrongLoadCellData;
                    }
                    else
                    {
                        State = LoadCellDataState.LoadCellDataOk;
                    }
                    break;
                default:
                    // Every state other than LoadCellDataReady is handled by the base Proceed.
                    base.Proceed();
                    break;
            }
        }

        #region BalanceModeManager stuff
        private void ChangeStateDependingOnBalanceModeManagerState(BalanceModeManagerState state)
        {
            // Callback passed to EnsureModeAsync: Ready maps to InBalanceMode1, and every other
            // manager state maps to Error.
            State = (state == BalanceModeManagerState.Ready) ? LoadCellDataState.InBalanceMode1 : LoadCellDataState.Error;
        }
        #endregion
    }
}
