using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Core.Record;
using DsmServer;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.Balance.DropLet.Tests
{
    /// <summary>
    /// The program as its bootstrapper joins it, without views (see <see cref="BalanceProgram"/>), with
    /// DropLetBalances.xml and the family's assembly, the DSM stand-in knowing the balance and its type data, and a
    /// droplet balance stand-in.
    /// </summary>
    internal sealed class Program : BalanceProgram
    {
        public const string SerialNumber = "D170017017";
        public const string Model = "DL1";

        public Program(string unit = "g", string rights = "<ServiceDocument87>True</ServiceDocument87>")
            : base("lars-droplet-", FilesOf(typeof(Balance)), FilesOf(BalanceLibraries),
                new SicsBalance.Balance { Model = Model, SerialNumber = SerialNumber, SoftwareVersion = "1.4.2", TypeDefinitionNumber = "3.1.7.0.1", HardwareId = "30000017", CapacityGram = 20m, Decimals = 4, DropLet = true })
        {
            // A compact balance: its one component (see the stand-in's Modules) keeps its service data.
            Instrument.Modules.Add(new[] { "Balance", Model, "Compact", Instrument.SoftwareVersion, SerialNumber, Instrument.TypeDefinitionNumber });

            // The capacity of 20 g in the unit of the specification.
            decimal capacity = unit == "mg" ? 20000m : 20m;
            // The type data of the balance: its type definition set for its main board.
            WriteTypeData(new[] { "TB \"3.1.7.0.1\" \"" + Model + "\" \"30000017\" 1 1 1 2021 31 12 9999 0 0" },
                "HW 3", "XP0335 0", "ZL 1", "ST 0", "QL 7", "KD 1");
            SignIn("<SkillSetBalances>True</SkillSetBalances>" + rights, "Dana", "Service", "T17", "Service Seventeen");
            Store.Devices.Add(new Device { Id = 17, SerialNumber = SerialNumber, ModelName = Model, Manufacturer = "Pipette Balances", ModelType = "Balance", CustomerId = "C17", CustomerName = "Pipette Lab", SystemName = "P1",
                DeviceConfigurationWeighingData = new DeviceConfigurationWeighing { Capacity1 = capacity, D1 = 0.0001m, UnitOfMeasure = unit } });
            // The model's test specification in DSM: the tests and adjustments take their weights and tolerances from it.
            Store.WeighingConfigurations.Add(new ModelWeighingConfiguration
            {
                ModelName = Model,
                Manufacturer = "Pipette Balances",
                Configuration = new ConfigurationWeighing
                {
                    Capacity1 = capacity,
                    D1 = 0.0001m,
                    UnitOfMeasure = unit,
                    Sensitivity = new ConfigurationSensitivity { ReferenceWeight = 10m, Tolerance = 0.0005m, WeightClass = "E2" },
                    Repeatability = new ConfigurationRepeatability { ReferenceWeight = 10m, Tolerance = 0.0003m, Points = 2 }
                }
            });
            RecordService.AddProcessor(Records);
        }

        public RecordLog Records { get; } = new RecordLog();
    }

    /// <summary>
    /// The records the program made, as its record service hands them to the record processors.
    /// </summary>
    internal sealed class RecordLog : IRecordProcessor
    {
        private readonly List<Calralio.Record.Record> _records = new List<Calralio.Record.Record>();

        public Task ProcessAsync(Calralio.Record.Record record, string deviceSerialNumber)
        {
            lock (_records)
            {
                _records.Add(record);
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// The values of the last record of that activity; null before one.
        /// </summary>
        public string[] Of(Type type)
        {
            lock (_records)
            {
                var record = _records.LastOrDefault(r => r.Type == type.FullName);
                return record == null ? null : Values(record).ToArray();
            }
        }

        private static IEnumerable<string> Values(RecordElement element)
        {
            var node = element as RecordNode;
            return node == null ? new[] { ((RecordLeaf)element).Value } : node.Children.SelectMany(Values);
        }
    }
}
