/*
 * Firmware updater that skips the baud rate test and connect step: that override returns an
 * already completed task, and the rest of the update comes from FirmwareUpdaterBase.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.FirmwareUpdater;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LA.FirmwareUpdater {
    public class FirmwareUpdater : FirmwareUpdaterBase {
        public FirmwareUpdater(ISicsClient sicsClient, ICore core) : base(sicsClient, core) {
        }

        protected override Task BaudRateTestAndConnect(CancellationToken cancellationToken) => Task.FromResult(0);

    }

}
