using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="BalanceProgram"/>), with the device
    /// class files and the moisture analyzer assemblies, a record log beside the record processor, and a moisture
    /// analyzer stand-in (a weighing and drying unit, with a terminal unless it is of the HE line).
    /// </summary>
    internal sealed class Program : BalanceProgram
    {
        public const string SerialNumber = "B700123456";

        public Program(string model = "HX60")
            : base("lars-", FilesOf(typeof(Balance), typeof(HE.HEBalanceState)), FilesOf(BalanceLibraries),
                new SicsBalance.Balance { Model = model, SerialNumber = SerialNumber, MoistureAnalyzer = true, ServiceMode = true, CapacityGram = 120m, Decimals = 3 })
        {
            Instrument.Modules.Add(new[] { "Bridge", model, "Bridge", "1.20", SerialNumber, "1.2.3.4.5" });
            if (!model.StartsWith("HE"))
            {
                Instrument.Modules.Add(new[] { "Terminal", model, "Terminal", "2.40", "T100200300", "6.7.8.9.1" });
            }

            // The type data the balance state checks the modules' type definition numbers against.
            WriteTypeData(new[] { "TB \"1.2.3.4.5\" \"" + model + "\" \"30000001\" 1 1 1 2020 31 12 9999 0 0" });
            SignIn("<SkillSetBalances>True</SkillSetBalances>");
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = model, ModelType = "Balance", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1" });
            RecordService.AddProcessor(Records);
        }

        public RecordTexts Records { get; } = new RecordTexts();

        /// <summary>
        /// Started and bound to DSM, connected to the analyzer at the address the user enters on the LAN connect
        /// screen: the device class of its model is loaded and its home screen started.
        /// </summary>
        public override async Task ConnectAsync()
        {
            await base.ConnectAsync();
            if (Core.CoreState == CoreState.IdentifyingDevice)
            {
                await Core.ConfirmDeviceIdentification((await DsmService.GetDsmDevices(SerialNumber)).Single());
            }
        }

        /// <summary>
        /// Starts the menu item of that type, as the shell's menu does.
        /// </summary>
        public async Task<T> ActivateAsync<T>() where T : class, IActivity
        {
            return (T)await Executor.ActivateActivityAsync(MenuItem(typeof(T)), ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
        }

        public IItem MenuItem(Type type)
        {
            return Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).First(i => i.Type == type.FullName);
        }

        /// <summary>
        /// Waits until the condition holds (at most ten seconds unless told otherwise).
        /// </summary>
        public static new Task Until(Func<bool> condition, int timeoutMilliseconds = 10000) => BalanceProgram.Until(condition, timeoutMilliseconds / 1000);
    }

    internal static class RecordTextsExtensions
    {
        /// <summary>
        /// The texts of the last record of that type, or holding that text.
        /// </summary>
        public static List<string> Last(this RecordTexts records, string type)
        {
            lock (records.Texts)
            {
                return records.Texts.Last(texts => texts[0] == type || texts.Contains(type));
            }
        }
    }
}
