/*
 * Loads type data through the base loader and adds WMS-specific end steps that run after loading.
 * The constructor rejects a null core because the end steps need it to stop, restart and reconnect
 * the balance display tool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Sics;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMS
{
    public class TypeDataLoader : TypeDataBaseLoader
    {
        private readonly ICore _core;


        #region CTOR

        public TypeDataLoader(ISicsClient sicsClient, ITypeDataStore typeDataStore, ICore core) :
            base(sicsClient, typeDataStore)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }
            _core = core;
        }

        #endregion


        #region Overridden methods

        /// <summary>
        /// Stops the balance display tool, then sends XP0400 with a one-second timeout. A connector
        /// failure is logged. If the core has entered its internal error state, the method
        /// reconnects and restarts the display tool; only this path restarts it. Every other
        /// exception is swallowed, so this step never makes the load fail.
        /// </summary>
        protected override async Task LoadEndSteps(CancellationToken cancellationToken)
        {
            try
            {
                _core.StopTool(typeof (Tools.BalanceDisplay).FullName);

                await new StatusCommand(SicsClient, "XP0400") {TimeoutMs = 1000}.ExecuteAsync(cancellationToken,
                    true, false);
            }
            catch (ConnectorException e)
            {
                Logger.Error(e);
                if (_core.CoreState == CoreState.InternalError)
                {
                    // CancellationToken.None keeps the reconnect from being cancelled together
                    // with the load.
                    await _core.ReconnectAsync(CancellationToken.None).ConfigureAwait(true);
                    await _core.StartToolAsync(typeof (Tools.BalanceDisplay).FullName).ConfigureAwait(true);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #endregion
    }
}
