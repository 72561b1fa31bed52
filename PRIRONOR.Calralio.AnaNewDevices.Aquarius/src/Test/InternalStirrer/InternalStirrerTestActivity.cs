using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.InternalStirrer
{
    /// <summary>
    /// Implementation of the activity for the internal stirrer test
    /// </summary>
    public class InternalStirrerTestActivity : ExecutorBaseActivity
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
            get { return "Aquarius:InternalStirrerTitle"; }
        }

        /// <summary>
        /// Gets the type of the test the derived activity is responsible for.
        /// </summary>
        /// <value>
        /// The type of the test.
        /// </value>
        protected override AquariusTest TestType
        {
            // The base class uses this value to select the internal stirrer test.
            get { return AquariusTest.InternalStirrer; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalStirrerTestActivity"/> class.
        /// </summary>
        /// <param name="core">The core.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <param name="methodExecutor">The method executor.</param>
        /// <param name="recordService">The record service.</param>
        public InternalStirrerTestActivity(ICore core, IDeviceCommunication deviceCommunication, IMethodExecutor methodExecutor, IRecordService recordService)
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
