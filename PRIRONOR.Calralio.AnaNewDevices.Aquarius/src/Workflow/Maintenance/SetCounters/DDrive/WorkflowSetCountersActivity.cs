namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.SetCounters.DDrive
{
    #region

    using Aquarius.BaseClasses.Data.ModuleCounters;
    using CommonBaseClasses.Data;
    using CommonBaseClasses.DeviceCommunication;
    using Data.DDrive.SetCounters;
    using DSM.Arm.V1;
    using FunctionalTest.DefineModules.Data;
    using Properties;
    using Record;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DDrive.SetCounters;

    #endregion

    /// <summary>
    /// The basic implementation of a workflow activity to set d drive counters.
    /// </summary>
    public class WorkflowSetCountersActivity : ModuleCountersBaseActivity
    {
        #region protected properties

        /// <inheritdoc/>
        protected override ModuleType ModuleType => ModuleType.dDrive;

        #endregion

        #region public properties

        /// <summary>
        /// Gets a texting id to use when instantiating the activity name.
        /// </summary>
        /// <value>
        /// A texting id to use when instantiating the activity name.
        /// </value>
        public override string ActivityNameTextId => AquariusText.DDriveSetResetCountersTitle;

        #endregion

        #region constructor

        /// <summary>
        /// Constructs a new instance of the <see cref="WorkflowSetCountersActivity"/> class.
        /// </summary>
        /// <param name="propertyList">The property list.</param>
        /// <param name="connectedModuleManager">The connected module manager.</param>
        /// <param name="moduleManager">The defined module manager.</param>
        /// <param name="core">The core.</param>
        /// <param name="deviceCommunication">The device communication.</param>
        /// <param name="recordService">The record service instance.</param>
        /// <param name="armService">The ARM service.</param>
        public WorkflowSetCountersActivity(
            IDDriveCounters propertyList,
            Aquarius.BaseClasses.ModuleManager.Connected.IConnectedModuleManager connectedModuleManager,
            FunctionalTest.DefineModules.Data.IFunctionalTestDefinedModuleManager moduleManager,
            ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService)
            : base(
                propertyList,
                connectedModuleManager,
                moduleManager,
                core,
                deviceCommunication,
                recordService,
                armService)
        {
        }

        #endregion
    }
}
