using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Sics.Connector;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.Balance.IndustryBalances.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="BalanceProgram"/>), with
    /// IndustryBalances.xml and the family's assembly, and an industrial balance stand-in. Its terminal reports its own
    /// type, which DSM does not know: the user confirms the DSM record of the balance, as the shell's identification
    /// screen does.
    /// </summary>
    internal sealed class Program : BalanceProgram
    {
        public const string SerialNumber = "B700123456";
        public const string Model = "IB60";

        static Program()
        {
            WarmUp(new[] { typeof(IndustryBalance) }.Concat(BalanceLibraries).Concat(new[] { typeof(LanSicsConnector) }).Select(t => t.Assembly));
        }

        public Program()
            : base("lars-", FilesOf(typeof(IndustryBalance)), FilesOf(BalanceLibraries),
                new SicsBalance.Balance { Model = "T60", SerialNumber = SerialNumber, SoftwareVersion = "1.10", TypeDefinitionNumber = "10.2.0.7.1", Industrial = true })
        {
            SignIn("<SkillSetBalances>True</SkillSetBalances>");
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = Model, ModelType = "Balance", CustomerId = "C1", CustomerName = "Plant One", SystemName = "S1" });
        }

        /// <summary>
        /// Connected as every family's program connects, and the DSM record of the balance confirmed: the device class
        /// is loaded and its home screen started.
        /// </summary>
        public override async Task ConnectAsync()
        {
            await base.ConnectAsync();
            await Core.ConfirmDeviceIdentification((await DsmService.GetDsmDevices(SerialNumber)).Single());
        }

        /// <summary>
        /// Starts the menu item of that type, as the shell's menu does.
        /// </summary>
        public async Task<IExecutable> StartExecutableAsync<T>()
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return await Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity);
        }

        /// <summary>
        /// Waits until the condition holds (at most five seconds).
        /// </summary>
        public static new Task Until(Func<bool> condition, int seconds = 5) => BalanceProgram.Until(condition, seconds);
    }
}
