/*
 * Tests the system number activity and the type data activities of the XP and compact lines. It
 * checks what they read, what they send to the instrument, the state each ends in and the records
 * they write. It also checks that a blank system number changes nothing.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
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

                // Nothing is seeded, so these are the instrument's own starting numbers.
                Assert.Equal("E1000001", activity.SystemNumberEvaluationUnit);
                Assert.Equal("M2000002", activity.SystemNumberModule);
                // Edit is called before NewSystemNumberModule is set, and SaveAsync sends the new
                // value.
                activity.Edit();
                activity.NewSystemNumberModule = "M2000777";
                await activity.SaveAsync(CancellationToken.None);

                Assert.Equal(SystemNumberActivityState.ReadyToFinishState, activity.State);
                // After saving, the balance stays in service mode.
                Assert.True(program.Instrument.ServiceMode);
                Assert.Equal("M2000777", program.Instrument.ModuleSystemNumber);
                Assert.Equal("M2000777", activity.SystemNumberModule);
                Assert.Equal(typeof(SystemNumberActivity).FullName, program.Records.Types.Single());
                // Reads the record's translatable parameters by key. The old number is under
                // "Balance:From" and the new one under "Balance:SystemNumberModule".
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
                // A value of only whitespace counts as empty: nothing is sent, the mode is
                // unchanged and no record is written.
                activity.NewSystemNumberModule = " ";
                await activity.SaveAsync(CancellationToken.None);

                Assert.Equal(SystemNumberActivityState.ErrorState, activity.State);
                Assert.Equal("M2000002", program.Instrument.ModuleSystemNumber);
                Assert.False(program.Instrument.ServiceMode);
                Assert.Empty(program.Records.Types);
            }
        }
    }

    public class TypeDataTests
    {
        [Fact]
        public async Task TypeData_LoadsTheChosenSetIntoTheBridgeRestartsTheBalanceAndRecordsIt()
        {
            using (var program = new Program("XP205"))
            {
                // The stored set has number "1.3.7.2.2", while MainTdnr reads the balance's
                // current "1.3.7.2.1".
                program.WriteTypeDataSet("1.3.7.2.2", "X205T");
                await program.ConnectAsync();
                var activity = await program.StartAsync<XP.TypeDataActivity>();
                Assert.Equal("1.3.7.2.1", activity.MainTdnr.ToString());

                // Single() requires that exactly one matching set is offered.
                activity.SelectedTypeDataSet = activity.MainTypeDataSets.Single();
                await activity.LoadAsync();

                Assert.Equal(TypeDataActivityState.ReadyToFinish, activity.State);
                Assert.Equal("1.3.7.2.2", program.Instrument.TypeDefinitionNumber);
                // "XA0002" must have been sent when the set was loaded.
                Assert.Contains("XA0002", program.Instrument.ReceivedLines);
                Assert.Contains(typeof(XP.TypeDataActivity).FullName, program.Records.Types);
            }
        }

        [Fact]
        public async Task CompactTypeData_LoadsTheChosenSetRestartsTheBalanceWithXP0701AndRecordsIt()
        {
            using (var program = new Program("MX5"))
            {
                program.WriteTypeDataSet("1.3.7.2.2", "MX5");
                await program.ConnectAsync();
                var activity = await program.StartAsync<AxMxUmx.TypeData.TypeDataActivity>();

                activity.SelectedTypeDataSet = activity.MainTypeDataSets.Single();
                await activity.LoadAsync();

                Assert.Equal(TypeDataActivityState.ReadyToFinish, activity.State);
                Assert.Contains("XP0701", program.Instrument.ReceivedLines);
                Assert.Contains(typeof(AxMxUmx.TypeData.TypeDataActivity).FullName, program.Records.Types);
                // A fresh activity started after Finish must read "1.3.7.2.2" as its MainTdnr, so
                // the loaded set took effect on the balance.
                activity.Finish();
                Assert.Equal("1.3.7.2.2", (await program.StartAsync<AxMxUmx.TypeData.TypeDataActivity>()).MainTdnr.ToString());
            }
        }
    }
}
