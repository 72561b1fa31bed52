using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="BalanceProgram"/>), with the five
    /// device class files of the family and its assemblies, and a MarcoPolo balance stand-in whose model picks the
    /// device class.
    /// </summary>
    internal sealed class Program : BalanceProgram
    {
        public const string SerialNumber = "B812345678";
        public const string Manufacturer = "Lab Balances";
        public const string Tdnr = "2.4.6.8.10";
        public const string HardwareId = "30000001";

        private static readonly Type[] FamilyTypes =
        {
            typeof(MarcoPoloBalanceState), typeof(Juno.JunoBalanceState), typeof(LA.BalanceMaintenanceInfo), typeof(LAintCal.LAintCalBalanceState), typeof(LE.HomeActivity)
        };

        /// <summary>
        /// The user's folders are the process's: the program keeps some of them in static fields.
        /// </summary>
        private static readonly string UserHome = Path.Combine(Path.GetTempPath(), "lars-user-" + Guid.NewGuid().ToString("N"));

        /// <param name="model">The model the balance and DSM report.</param>
        /// <param name="approved">Whether the model's type data make it an approved model ("XP0335").</param>
        /// <param name="adjustmentsSelectable">Whether the model's type data let the user select adjustments ("XP0333").</param>
        public Program(string model = "ML204T", bool approved = false, bool adjustmentsSelectable = true)
            : base("lars-", FilesOf(FamilyTypes), FilesOf(BalanceLibraries),
                new SicsBalance.Balance { Model = model, SerialNumber = SerialNumber, TypeDefinitionNumber = Tdnr, HardwareId = HardwareId, MarcoPolo = true, Juno = model == JunoTests.Model }, userFolder: UserHome)
        {
            Approved = approved;
            AdjustmentsSelectable = adjustmentsSelectable;
            Directory.CreateDirectory(UserHome);
            // The type data the balance state checks the balance's type definition number against.
            WriteTypeData(new[] { "TB \"" + Tdnr + "\" \"" + model + "\" \"" + HardwareId + "\" 1 1 1 2020 31 12 9999 0 0" },
                "KD 10",
                "XP0333 " + (AdjustmentsSelectable ? 1 : 0),
                "XP0335 " + (Approved ? 1 : 0),
                // The settings a service profile may take: weighing modes, environments, value releases, readabilities.
                "XP0348 38",
                "XP0371 34",
                "XP0372 11",
                "XP0959 1");
            SignIn("<SkillSetBalances>True</SkillSetBalances>");
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = model, Manufacturer = Manufacturer, ModelType = "Balance", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1",
                DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" } });
            // The model's test specification in DSM: the adjustments and tests take their weights from it.
            Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
            {
                ModelName = model,
                Manufacturer = Manufacturer,
                Configuration = new ConfigurationWeighing
                {
                    Capacity1 = 220m,
                    D1 = 0.0001m,
                    UnitOfMeasure = "g",
                    Sensitivity = new ConfigurationSensitivity { ReferenceWeight = 200m, Tolerance = 0.002m, WeightClass = "E2" },
                    Linearity = new ConfigurationLinearity { ReferenceWeight = 100m, Tolerance = 0.0002m, MaxCap = 220m },
                    Eccentricity = new ConfigurationEccentricity { ReferenceWeight = 100m, Tolerance = 0.0005m }
                }
            });
            RecordService.AddProcessor(Records);
        }

        public bool Approved { get; }

        public bool AdjustmentsSelectable { get; }

        /// <summary>
        /// The records the program made: for each its type, then the values of its parts in order.
        /// </summary>
        public RecordTexts Records { get; } = new RecordTexts();

        /// <summary>
        /// The folder the user's application data lies in (the program's roaming folder).
        /// </summary>
        public string UserFolder => UserHome;

        /// <summary>
        /// Starts the menu item of that type, as the shell's menu does.
        /// </summary>
        public async Task<T> StartActivityAsync<T>() where T : IActivity
        {
            return (T)await Executor.ActivateActivityAsync(typeof(T).FullName, ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
        }

        /// <summary>
        /// Starts the workflow of that type from the menu, as the shell does.
        /// </summary>
        public async Task<T> StartExecutableAsync<T>() where T : IExecutable
        {
            var item = Core.Context.DeviceInfo.Groups.SelectMany(group => group.Items).Single(i => i.Type == typeof(T).FullName);
            return (T)await Executor.ActivateExecutableAsync(item, ActivationFlags.IsUserActivity);
        }

        public override void Dispose()
        {
            base.Dispose();
            Directory.Delete(UserHome, true);
        }
    }

    internal static class RecordTextsExtensions
    {
        /// <summary>
        /// The value after the key in the last record of that type.
        /// </summary>
        public static string Value(this RecordTexts records, string type, string key)
        {
            lock (records.Texts)
            {
                var texts = records.Texts.Last(t => t[0] == type);
                return texts[texts.IndexOf(key) + 1];
            }
        }
    }
}
