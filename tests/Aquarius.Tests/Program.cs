using System;
using System.IO;
using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="AnalyticalProgram{TInstrument}"/>):
    /// Default.xml and Aquarius.xml with the Aquarius assembly in Extension\Device, Extension\Connector as the shell ships
    /// it, and the Aquarius stand-in on a loopback port. The connection is made as the connectors make it; only the
    /// finding is done by the test's connector, which dials the stand-in at the port the test picked.
    /// </summary>
    internal sealed class Program : AnalyticalProgram<ProtobufInstrument.Aquarius>
    {
        public const string SerialNumber = "B512345678";
        public const string Model = "EVA V3";
        public const string DDrive = "DD00000001";
        public const string Burette = "BU00000001";
        public const string Sensor = "DS00000001";
        public const string Pump = "DP00000001";

        static Program()
        {
            WarmUp(typeof(HomeActivity.HomeActivity), typeof(CommonBaseClasses.Data.ModuleType), typeof(WorkflowBase.Workflow.TestChapterType));
        }

        public Program()
            : base("aquarius-", new ProtobufInstrument.Aquarius(Model, SerialNumber, "2.1.0.0"), new[] { typeof(HomeActivity.HomeActivity) },
                new[] { typeof(WorkflowBase.Workflow.TestChapterType), typeof(CommonBaseClasses.Data.ModuleType) },
                null)
        {
            // The Aquarius device class as shipped, with the test's connector beside its USB one; the G5
            // connector is left out, as it listens on the fixed port that the G5 connector tests use.
            var deviceClass = DeploymentInfo.DeviceClassPath + "Aquarius.xml";
            var text = File.ReadAllText(deviceClass).Replace(
                $"  <Connector><Type>{typeof(Connectors.G5EthernetConnector.G5EthernetConnector).FullName}</Type></Connector>{Environment.NewLine}", "");
            File.WriteAllText(deviceClass, text.Insert(text.IndexOf("  <DeviceModel>", StringComparison.Ordinal),
                $"  <Connector><Type>{typeof(StandInConnector).FullName}</Type></Connector>{Environment.NewLine}"));

            Instrument.AddTerminal("TE00000001", "2.1.0.0");
            Instrument.AddDDrive(DDrive, "1.4.0.0", Burette, 10);
            Instrument.AddSensor(Sensor, "1.1.0.0");
            Instrument.AddPump(Pump, "1.0.2.0");

            SignIn("<SkillSetTitrators>True</SkillSetTitrators>");
            foreach (var (serialNumber, model) in new[] { (SerialNumber, Model), (DDrive, "dDrive"), (Burette, "Burette 10 mL"), (Sensor, "dSens M143"), (Pump, "dPump KF") })
            {
                AddDevice(serialNumber, model, "Titrator");
            }

            // A job is started from the menu once the one before has handed back.
            Activation |= Calralio.Core.ActivationFlags.Enqueue;
            Connector = new StandInConnector("Aquarius stand-in", Instrument, Core);
        }
    }
}
