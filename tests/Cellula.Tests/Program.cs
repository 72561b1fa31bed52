using PRIRONOR.Calralio.Tests.Harness;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Tests
{
    /// <summary>
    /// The program as the bootstrapper joins it, without its views (see <see cref="AnalyticalProgram{TInstrument}"/>):
    /// Default.xml and Cellula.xml with the Cellula assembly in Extension\Device, and the Cellula stand-in on a
    /// loopback port. Only the finding is done by the test's connector, which dials the stand-in at the port the
    /// test picked (the G5 connector listens on a fixed port, which its own tests use).
    /// </summary>
    internal sealed class Program : AnalyticalProgram<ProtobufInstrument.Cellula>
    {
        public const string SerialNumber = "CE123456789";
        public const string Model = "Cellula";

        public Program()
            : base("cellula-", new ProtobufInstrument.Cellula(Model, SerialNumber, "5.0.2"), new[] { typeof(HomeActivity.HomeActivity) },
                new[] { typeof(WorkflowBase.Workflow.TestChapterType), typeof(CommonBaseClasses.Data.ModuleType) },
                new[] { typeof(Connectors.G5EthernetConnector.G5EthernetConnector), typeof(Connectors.SevenServiceUsbConnector.SevenServiceUsbConnector), typeof(Connectors.ConnectorBaseClasses.ServiceInterfaceConnection) })
        {
            var deviceClass = DeploymentInfo.DeviceClassPath + "Cellula.xml";
            System.IO.File.WriteAllText(deviceClass, System.IO.File.ReadAllText(deviceClass).Replace(
                typeof(Connectors.G5EthernetConnector.G5EthernetConnector).FullName, typeof(StandInConnector).FullName));

            SignIn("<ServiceDocument119>True</ServiceDocument119><ServiceDocument120>True</ServiceDocument120>", "<SignatureFile>ada-tech.png</SignatureFile>");
            AddDevice(SerialNumber, Model, "Cell counter");
            Connector = new StandInConnector("Cellula stand-in", Instrument, Core);
        }
    }
}
