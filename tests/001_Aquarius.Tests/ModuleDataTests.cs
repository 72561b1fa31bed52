using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    public class ModuleDataTests
    {
        [Fact]
        public async Task DDriveSerialNumber_ReadsTheConnectedDriveAndWritesTheNewNumberToIt()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.DDrive.SerialNumber.SerialNumberActivity>();

                var serialNumber = activity.PropertiesToModify.Single().List.Single();
                Assert.Equal(Program.DDrive, serialNumber.CurrentValue);
                serialNumber.NewValue = "DD00000002";
                await activity.Execute();

                Assert.Equal(ModifyMultipleDataState.ReadyToFinish, activity.State);
                Assert.Equal("DD00000002", program.Instrument.Properties["Device.DDrive1.SerialNumber"].ValueString);
            }
        }

        [Fact]
        public async Task DDriveSerialNumber_DeviceRefusesTheWrite_EndsInError()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var activity = await program.StartAsync<Data.DDrive.SerialNumber.SerialNumberActivity>();
                // The instrument keeps the number as text; a number of another type it refuses.
                program.Instrument.Properties["Device.DDrive1.SerialNumber"] = new Evteto.MProperty { ValueInt32 = 1 };

                activity.PropertiesToModify.Single().List.Single().NewValue = "DD00000002";
                await activity.Execute();

                Assert.Equal(ModifyMultipleDataState.Error, activity.State);
                Assert.Equal(ExecutorResult.Error, activity.Result);
            }
        }
    }
}
