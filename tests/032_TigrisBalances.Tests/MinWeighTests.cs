using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.TigrisBalances.LoadMinWeigh;
using Xunit;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    public class LoadMinWeighTests
    {
        [Fact]
        public async Task LoadMinWeigh_ListsTheBalancesMethodsWithTheirRangesAndSettings()
        {
            using (var program = new Program("XP205"))
            {
                program.Instrument.MinWeighMethods.Add(new[] { "USP", "2s, 0.10%", "0", "0.82", "10", "0.85", "50", "0.9", "3", "1", "0" });
                program.Instrument.MinWeighTestDate = "30 6 2031";
                await program.ConnectAsync();

                var activity = await program.StartAsync<LoadMinWeighActivity>();
                await Program.Until(() => activity.State == LoadMinWeighState.InInitState);

                var method = activity.LoadMinWeighDataSettings.MinWeighDataList.Single();
                Assert.Equal("USP", method.MethodName);
                Assert.Equal("0.10", method.WeighingTolerance);
                Assert.Equal(new[] { "0.82", "0.85", "0.9" }, new[] { method.SmallestNetWeight1, method.SmallestNetWeight2, method.SmallestNetWeight3 });
                Assert.Equal(Weighing.WeighingMode.Analytical, method.WeighingSettings.WeighingMode);
                Assert.Equal(new System.DateTime(2031, 6, 30).ToShortDateString(), activity.LoadMinWeighDataSettings.CurrentNextMinWeighTestDate);
            }
        }
    }
}
