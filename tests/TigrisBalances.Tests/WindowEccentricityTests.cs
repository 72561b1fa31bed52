/*
 * Checks that two eccentricity activities of the AX window MC take their starting test weight from
 * the program's stored weighing configuration and refuse a weight above the balance's range.
 * WithEccentricity writes eccentricity and repeatability entries into the first stored
 * configuration before ConnectAsync, so the activities find them when they start. Both tests stop
 * at the settings confirmation without running a measurement.
 */
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity;
using PRIRONOR.Calralio.Balance.Weighing;
using Xunit;
using WindowEccentricityAdjustment = PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Adjustment.Eccentricity.EccentricityAdjustmentActivity;
using WindowMcEccentricityTest = PRIRONOR.Calralio.Balance.TigrisBalances.AxWindowMC.Test.Eccentricity.MC.McEccentricityTestActivity;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    /// <summary>
    /// The eccentricity adjustment and MC eccentricity test of the AX window MC on a balance whose DSM record has one
    /// range (220 g) and an eccentricity of 100 g: each starts with DSM's test weight and takes none over that range.
    /// </summary>
    public class WindowEccentricityTests
    {
        /// <summary>
        /// Changes the stored configuration in place and returns the same program, so the call can
        /// wrap the constructor inside the using statement.
        /// </summary>
        private static Program WithEccentricity(Program program)
        {
            var configuration = program.Store.WeighingConfigurations[0].Configuration;
            configuration.Eccentricity = new DSM.Arm.V1.ConfigurationEccentricity { ReferenceWeight = 100m, Tolerance = 0.0005m };
            configuration.Repeatability = new DSM.Arm.V1.ConfigurationRepeatability { Points = 10, ReferenceWeight = 100m, Tolerance = 0.0002m };
            return program;
        }

        [Fact]
        public async Task WindowEccentricityAdjustment_OfABalanceWithOneRange_StartsWithTheDsmTestWeight()
        {
            using (var program = WithEccentricity(new Program("AX1006")))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowEccentricityAdjustment>();

                Assert.Equal(EccentricityState.AwaitingSettingsConfirmation, activity.State);
                // The 100 g matches the ReferenceWeight written by WithEccentricity.
                Assert.Equal(100m, activity.Settings.TestWeight.Gram);
                // 230 g lies above the 220 g range, so the setter throws BalanceCapacityException
                // instead of storing the weight.
                Assert.Throws<BalanceCapacityException>(() => activity.Settings.TestWeight = new Weight(230m, Unit.Gram));
            }
        }

        [Fact]
        public async Task WindowMcEccentricityTest_OfABalanceWithOneRange_StartsWithTheDsmTestWeight()
        {
            using (var program = WithEccentricity(new Program("AX1006")))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<WindowMcEccentricityTest>();

                Assert.Equal(EccentricityState.AwaitingSettingsConfirmation, activity.State);
                Assert.Equal(100m, activity.Settings.TestWeight.Gram);
                // The MC test keeps the same bound as the adjustment: the setter refuses a test
                // weight above the one range.
                Assert.Throws<BalanceCapacityException>(() => activity.Settings.TestWeight = new Weight(230m, Unit.Gram));
            }
        }
    }
}
