using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.TigrisBalances.Data.SystemNumber;
using PRIRONOR.Calralio.Record;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class SystemNumberTests
    {
        [Fact]
        public async Task SystemNumber_ReadsBothNumbersAndGivesTheModuleTheCorrectedOneInServiceMode()
        {
            using (var program = new Program("XP205"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SystemNumberActivity>();

                Assert.Equal("E1000001", activity.SystemNumberEvaluationUnit);
                Assert.Equal("M2000002", activity.SystemNumberModule);
                activity.Edit();
                activity.NewSystemNumberModule = "M2000777";
                await activity.SaveAsync(CancellationToken.None);

                Assert.Equal(SystemNumberActivityState.ReadyToFinishState, activity.State);
                Assert.True(program.Instrument.ServiceMode);
                Assert.Equal("M2000777", program.Instrument.ModuleSystemNumber);
                Assert.Equal("M2000777", activity.SystemNumberModule);
                Assert.Equal(typeof(SystemNumberActivity).FullName, program.Records.Types.Single());
                var values = program.Records.Parts.OfType<FormattedResult>().Single().Items.OfType<TranslatableParameter>().ToDictionary(p => p.Key, p => p.Value);
                Assert.Equal("M2000002", values["Balance:From"]);
                Assert.Equal("M2000777", values["Balance:SystemNumberModule"]);
            }
        }

        [Fact]
        public async Task SystemNumber_EmptyNumber_IsNotSentAndLeavesTheErrorState()
        {
            using (var program = new Program("XP205"))
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<SystemNumberActivity>();

                activity.Edit();
                activity.NewSystemNumberModule = " ";
                await activity.SaveAsync(CancellationToken.None);

                Assert.Equal(SystemNumberActivityState.ErrorState, activity.State);
                Assert.Equal("M2000002", program.Instrument.ModuleSystemNumber);
                Assert.False(program.Instrument.ServiceMode);
                Assert.Empty(program.Records.Types);
            }
        }
    }
}
