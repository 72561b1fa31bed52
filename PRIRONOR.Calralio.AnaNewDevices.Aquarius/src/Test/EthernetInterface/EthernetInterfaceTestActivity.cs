using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.EthernetInterface
{
    /// <summary>
    /// Implementation of the EthernetInterface test activity
    /// </summary>
    public class EthernetInterfaceTestActivity : ExecutorBaseActivity
    {
        /// <summary>
        /// Gets the activity's name text id. This id will be looked up in the workflow's resource and must exist. 
        /// </summary>
        /// <value>
        /// Activity name text id that will be looked up in the workflow's resource.
        /// </value>
        public override string ActivityNameTextId
        {
            // This id must exist in the workflow's resources, as the base contract requires, or
            // the name lookup fails.
            get { return "Aquarius:EthernetInterfaceTitle"; }
        }

        /// <summary>
        /// Gets the type of the test the derived activity is responsible for.
        /// </summary>
        /// <value>
        /// The type of the test.
        /// </value>
        protected override AquariusTest TestType
        {
            // The base class uses this value to select the Ethernet interface test.
            get { return AquariusTest.EthernetInterface; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EthernetInterfaceTestActivity"/> class.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <param name="methodExecutor">The method executor.</param>
        /// <param name="recordService">The record service.</param>
        public EthernetInterfaceTestActivity(ICore core, IDeviceCommunication deviceCommunication, IMethodExecutor methodExecutor, IRecordService recordService)
            : base(core, deviceCommunication, methodExecutor, recordService)
        {
        }

        /// <summary>
        /// Adds the results to record.
        /// </summary>
        /// <param name="formattedResult">The formatted result.</param>
        /// <param name="fullPath">The full path.</param>
        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
        }
    }
}
