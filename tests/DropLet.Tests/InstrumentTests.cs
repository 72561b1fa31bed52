using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.Inspection;
using PRIRONOR.Calralio.Balance.DropLet.Inspection;
using ServiceProviderActivity = PRIRONOR.Calralio.Balance.Inspection.ServiceProviderActivity;
using ServiceTechnicianActivity = PRIRONOR.Calralio.Balance.Inspection.ServiceTechnicianActivity;
using Xunit;

namespace PRIRONOR.Calralio.Balance.DropLet.Tests
{
    public class PipetteToleranceTests
    {
        [Fact]
        public async Task PipetteTolerance_ReadFromTheBalance_ChangedWrittenAndRecorded()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<PipetteToleranceActivity>();
                Assert.Equal(PipetteToleranceState.Ready, activity.State);
                Assert.Equal(5, activity.Tolerance);

                activity.Tolerance = 8;
                // A changed tolerance counts as unsaved until Finish writes it to the balance.
                Assert.True(activity.HasUnsavedData);
                await activity.Finish();

                Assert.Equal(8, program.Instrument.PipetteTolerance);
                Assert.Equal(ExecutorResult.Success, activity.Result);
                await Program.Until(() => program.Records.Of(typeof(PipetteToleranceActivity)) != null);
                // RecordLog.Of flattens the record's leaf values, and one of them must be "8 %".
                Assert.Contains("8 %", program.Records.Of(typeof(PipetteToleranceActivity)));
            }
        }

        [Fact]
        public async Task PipetteTolerance_OutsideThreeToTenPercent_IsRefused()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<PipetteToleranceActivity>();

                // 11 lies above the accepted 3 to 10 percent, so the setter throws and 5 stays.
                Assert.Throws<ArgumentOutOfRangeException>(() => activity.Tolerance = 11);
                Assert.Equal(5, activity.Tolerance);
            }
        }
    }

    public class SerialNumberTests
    {
        [Fact]
        public async Task SerialNumber_WrittenInTheSingleRangeTheBalanceIsSwitchedTo()
        {
            using (var program = new Program())
            {
                program.Instrument.DualRange = true;
                await program.ConnectAsync();
                var activity = await program.StartAsync<SerialNumberActivity>();

                activity.MainSerialNumber = "D170099999";
                await activity.Finish();

                Assert.Equal(SerialNumberState.Finished, activity.State);
                Assert.Equal("D170099999", program.Instrument.SerialNumber);
                Assert.False(program.Instrument.DualRange);
            }
        }
    }

    public class ServiceProviderTests
    {
        [Fact]
        public async Task ServiceProvider_AddressAndTechnicianWrittenToTheBalanceAndRecorded_TheLastLineMustBeAnEmailAddress()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ServiceProviderActivity>();

                activity.Line1 = "Service One";
                Assert.Throws<ArgumentException>(() => activity.Line8 = "service.one");
                activity.Line8 = "service@one.example";
                await activity.Finish();

                Assert.Equal("Service One", program.Instrument.ServiceProviderAddress[0]);
                Assert.Equal("service@one.example", program.Instrument.ServiceProviderAddress[7]);
                Assert.Equal(ExecutorResult.Success, activity.Result);
                await Program.Until(() => program.Records.Of(typeof(ServiceProviderActivity)) != null);
                Assert.Contains("service@one.example", program.Records.Of(typeof(ServiceProviderActivity)));
            }
        }

        [Fact]
        public async Task ServiceTechnician_ALongNameIsShortenedTo20CharactersOnTheBalance()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<ServiceTechnicianActivity>();

                activity.ServiceTechnicianName = "Alexandra Technician-Smith";
                await activity.Finish();

                // The 26-character name is stored quoted and cut to 20 characters: its first 17
                // characters plus "...".
                Assert.Equal("\"Alexandra Technic...\"", program.Instrument.ServiceData["XM1003"]);
                Assert.Equal(ExecutorResult.Ok, activity.Result);
            }
        }
    }
}
