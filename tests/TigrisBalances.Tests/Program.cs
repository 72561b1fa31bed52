using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PRIRONOR.Calralio.Record;
using DsmServer;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="BalanceProgram"/>), with the Tigris
    /// device class files and the Tigris assemblies, the DSM stand-in knowing the balance, and a SICS balance stand-in
    /// of that model.
    /// </summary>
    internal sealed class Program : BalanceProgram
    {
        public const string SerialNumber = "B012345678";
        public const string Manufacturer = "Synerex Toledo";

        private static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string[] Shared = { "PRIRONOR.Calralio.Sics", "PRIRONOR.Calralio.WorkflowBase", "PRIRONOR.Calralio.Sics.Balance", "PRIRONOR.Calralio.Balance" };

        static Program()
        {
            WarmUp(Directory.GetFiles(Output, "PRIRONOR.Calralio*.dll").Select(Assembly.LoadFrom));
        }

        public Program(string model)
            : this(model, new RecordSpy())
        {
        }

        private Program(string model, RecordSpy records)
            : base("lars-", Directory.GetFiles(Output, "PRIRONOR.Calralio.Balance.TigrisBalances*.dll"), Shared.Select(name => Path.Combine(Output, name + ".dll")),
                new SicsBalance.Balance
                {
                    Model = model, SerialNumber = SerialNumber, SoftwareVersion = "4.10", TypeDefinitionNumber = "1.3.7.2.1", Tigris = true,
                    // A balance of the XP lines is a bridge with a terminal; an AX, MX or UMX balance keeps one MinWeigh method.
                    Terminal = model.StartsWith("X") ? new[] { "PAT", "Terminal", "4.10", "T012345678", "2.1.1.1.1" } : null,
                    SingleMinWeighMethod = model.StartsWith("AX") || model.StartsWith("MX") || model.StartsWith("UMX")
                }, records: records)
        {
            Records = records;
            SignIn("<SkillSetBalances>True</SkillSetBalances>");
            Store.Devices.Add(new Device { Id = 7, SerialNumber = SerialNumber, ModelName = model, Manufacturer = Manufacturer, ModelType = "Balance", CustomerId = "C1", CustomerName = "Lab One", SystemName = "S1",
                DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = 220m, D1 = 0.0001m, UnitOfMeasure = "g" } });
            Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
            {
                ModelName = model,
                Manufacturer = Manufacturer,
                Configuration = new ConfigurationWeighing
                {
                    Capacity1 = 220m,
                    D1 = 0.0001m,
                    UnitOfMeasure = "g",
                    Sensitivity = new ConfigurationSensitivity { ReferenceWeight = 200m, Tolerance = 0.002m, WeightClass = "E2" }
                }
            });
        }

        public RecordSpy Records { get; }

        /// <summary>
        /// DSM's type data hold one type definition set of that designation for the balance's hardware, with the data set
        /// of each element its type definition number names.
        /// </summary>
        public void WriteTypeDataSet(string typeDefinitionNumber, string designation)
        {
            string[] parts = typeDefinitionNumber.Split('.');
            WriteTypeData(new[] { "TB \"" + typeDefinitionNumber + "\" \"" + designation + "\" \"" + Instrument.HardwareId + "\" 1 1 1 2021 31 12 9999 0 0" },
                "HW " + parts[0], "ZL " + parts[1], "QL " + parts[2], "ST " + parts[3], "KD " + parts[4]);
        }
    }

    /// <summary>
    /// Keeps the records the activities write.
    /// </summary>
    internal sealed class RecordSpy : IRecordService
    {
        public System.Collections.Generic.List<string> Types { get; } = new System.Collections.Generic.List<string>();

        public System.Collections.Generic.List<object> Parts { get; } = new System.Collections.Generic.List<object>();

        public int Finished { get; private set; }

        public void StartRecord(string type) => Types.Add(type);

        public void FinishRecord(string taskName = null) => Finished++;

        public void FinishRecord(DSM.Arm.V1.Device device, string taskName) => Finished++;

        public void AppendPart(object part) => Parts.Add(part);

        public void AddConversion<T>(ConversionDelegate<T> conversion)
        {
        }

        public void AddConversionDictionary(System.Collections.Generic.IDictionary<Type, Delegate> dictionary)
        {
        }
    }
}
