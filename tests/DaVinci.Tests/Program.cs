using System;
using System.Linq;
using System.Threading.Tasks;
using DsmServer;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Sics.Connector;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.Balance.DaVinci.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="BalanceProgram"/>), with the family's
    /// device class files and assemblies and a laboratory balance stand-in: by default an analytical balance of bridge
    /// and terminal.
    /// </summary>
    internal sealed class Program : BalanceProgram
    {
        public const string SerialNumber = "B912345678";
        public const string Manufacturer = "Lab Balances";

        /// <summary>
        /// As the modules of the balance: one compact unit, without terminal.
        /// </summary>
        public const string Compact = "Compact";

        private static readonly Type[] FamilyTypes =
        {
            typeof(DaVinciBalanceState), typeof(Analytical.ModelDecomposer), typeof(Precision.ModelDecomposer), typeof(Micro.ModelDecomposer),
            typeof(XPR_Analytical_Pipette.DoorTest.XPR26PcDoorTestActivity), typeof(Narfi.NarfiBalance)
        };

        static Program()
        {
            WarmUp(FamilyTypes.Concat(BalanceLibraries).Concat(new[] { typeof(LanSicsConnector) }).Select(t => t.Assembly));
        }

        /// <param name="model">The model the terminal and DSM report; it picks the device class.</param>
        /// <param name="modules">The modules besides bridge and terminal, by their "I14" role, or <see cref="Compact"/>.</param>
        public Program(string model = "XPR205", params string[] modules)
            : base("lars-", FilesOf(FamilyTypes), FilesOf(BalanceLibraries), new SicsBalance.Balance { Model = model, SerialNumber = SerialNumber })
        {
            if (modules.Length == 1 && modules[0] == Compact)
            {
                modules = new string[0];
            }
            else
            {
                Instrument.Modules.Add(new[] { "Bridge", "XR205T", "Bridge", "2.30.1", SerialNumber, "1.2.3.4.5" });
                Instrument.Modules.Add(new[] { "Terminal", "PRAT", "Terminal", "3.1.0.210.40", "T100200300", "9.8.7.6.5" });
            }

            foreach (string module in modules)
            {
                Instrument.Modules.Add(new[] { module, module + "1", module, "1.0.0", "M" + Instrument.Modules.Count, "1.1.1.1." + Instrument.Modules.Count });
            }

            // The type data the balance state checks the bridge's and terminal's type definition numbers against.
            // A second set of the bridge, 1.2.3.4.6, and the data sets of both, for a type data load.
            WriteTypeData(new[] { "TB \"1.2.3.4.5\" \"XR205T\" \"30000001\" 1 1 1 2020 31 12 9999 0 0", "TB \"1.2.3.4.6\" \"XR205T\" \"30000001\" 1 1 1 2020 31 12 9999 0 0",
                "TB \"9.8.7.6.5\" \"PRAT\" \"30000002\" 1 1 1 2020 31 12 9999 0 0" }, "HW 1", "ZL 2", "QL 3", "ST 4", "KD 5", "KD 6");
            SignIn("<SkillSetBalances>True</SkillSetBalances><DmsSetupReport>True</DmsSetupReport>");
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = model, Manufacturer = Manufacturer, ModelType = "Balance", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1",
                DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" } });
            // The model's test specification in DSM: the adjustments take their reference weight from it.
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
                    Repeatability = new ConfigurationRepeatability { ReferenceWeight = 0.05m, Tolerance = 0.0001m, Points = 10 }
                }
            });
        }

        /// <summary>
        /// Starts the menu item of that type, as the shell's menu does.
        /// </summary>
        public async Task<T> StartActivityAsync<T>() where T : IActivity
        {
            return (T)await Executor.ActivateActivityAsync(typeof(T).FullName, ActivationFlags.IsUserActivity);
        }

        /// <summary>
        /// The device container's one instance of the class, as it serves it for the interface.
        /// </summary>
        public TClass Service<TService, TClass>() where TClass : TService
        {
            return (TClass)Core.RetrieveInstance<TService>("Instance of " + typeof(TClass).FullName);
        }
    }
}
