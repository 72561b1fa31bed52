using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Sensitivity.Adjustment;
using PRIRONOR.Calralio.Balance.Weighing;
using Xunit;
using WindowExternalServiceAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalService.ExternalServiceSensitivityAdjustmentActivity;
using WindowExternalUserAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Sensitivity.ExternalUser.ExternalUserSensitivityAdjustmentActivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    /// <summary>
    /// The external adjustments of the AX window MC on a balance whose DSM record has one range (220 g): each starts
    /// with DSM's sensitivity reference weight, awaits the confirmation of its settings, and takes no weight over
    /// that range.
    /// </summary>
    public class WindowSensitivityAdjustmentTests
    {
        [Fact]
        public async Task WindowExternalUserAdjustment_OfABalanceWithOneRange_StartsWithTheDsmReferenceWeight()
        {
            using (var program = new Program("AX1006"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowExternalUserAdjustment>();

                Assert.Equal(SensitivityAdjustmentState.AwaitingSettingsConfirmation, activity.State);
                Assert.Equal(200m, activity.Settings.ConventionalWeight.Gram);
                Assert.Throws<BalanceCapacityException>(() => activity.Settings.ConventionalWeight = new Weight(230m, Unit.Gram));
            }
        }

        [Fact]
        public async Task WindowExternalServiceAdjustment_OfABalanceWithOneRange_StartsWithTheDsmReferenceWeight()
        {
            using (var program = new Program("AX1006"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowExternalServiceAdjustment>();

                Assert.Equal(SensitivityAdjustmentState.AwaitingSettingsConfirmation, activity.State);
                Assert.Equal(200m, activity.Settings.ReferenceWeight.Gram);
                Assert.Throws<BalanceCapacityException>(() => activity.Settings.ReferenceWeight = new Weight(230m, Unit.Gram));
            }
        }
    }
}
