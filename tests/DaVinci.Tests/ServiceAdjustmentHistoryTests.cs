using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.History;
using Xunit;
using InternalServiceSensitivityAdjustmentActivity = PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivity;
using InternalServiceSensitivityAdjustmentActivityViewModel = PRIRONOR.Calralio.Balance.DaVinci.Adjustment.Sensitivity.InternalServiceSensitivity.InternalServiceSensitivityAdjustmentActivityViewModel;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    public class ServiceAdjustmentHistoryTests
    {
        /// <summary>
        /// A technician name written to the balance, then the internal service adjustment from its menu item on its screen:
        /// the provider of the adjustment history screen (whose view model does not load without WPF) lists the service
        /// adjustment with that technician.
        /// </summary>
        [Fact]
        public async Task InternalServiceAdjustment_TheAdjustmentHistoryNamesTheTechnicianTheBalanceHeld()
        {
            using (var program = new Program("XPR106DUHR"))
            {
                program.Instrument.Answer("XM1003 \"Ada Tech\"");
                program.Instrument.SensitivityError = 0.0001m;
                await program.ConnectAsync();
                var screens = program.MakeScreens();
                var activity = await program.StartAsync<InternalServiceSensitivityAdjustmentActivity>();
                var screen = (InternalServiceSensitivityAdjustmentActivityViewModel)screens[activity];

                screen.ProceedCommand.Execute();
                await Program.Until(() => activity.State == SensitivityAdjustmentState.ReadyToFinish, 30);
                screen.ProceedCommand.Execute();
                await Program.Until(() => program.Executor.CurrentActivity is Analytical.HomeActivity);

                var history = program.Device.GetInstance<IAdjustmentHistoryProvider>();
                await history.ReadHistoryAsync(CancellationToken.None);

                var item = (IAdjustmentHistoryItem)history.HistoryItems.Single();
                Assert.Equal((AdjustmentMode.Service, "Ada Tech"), (item.Mode, item.ServiceTechnicianName));
            }
        }
    }
}
