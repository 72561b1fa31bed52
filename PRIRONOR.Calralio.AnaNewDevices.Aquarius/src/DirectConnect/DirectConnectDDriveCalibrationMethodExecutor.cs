namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using PRIRONOR.Calralio.Record;
    using BaseClasses.Data;

    /// <summary>
    /// Class for executing Calibrate DDrive and retrieving results for Aquarius.
    /// </summary>
    public class DirectConnectDDriveCalibrationMethodExecutor : DDriveCalibrationMethodExecutor, IDirectConnectDDriveCalibrationMethodExecutor
    {
        public DirectConnectDDriveCalibrationMethodExecutor(
            ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService) : base(core, deviceCommunication, recordService, armService)
        {
        }

        /// <summary>
        /// Gets the formatted result.
        /// </summary>
        /// <param name="testType">Type of the test.</param>
        /// <param name="fullPath">The full path.</param>
        /// <param name="titratorSerialNumber">The titrator serial number.</param>
        public override FormattedResult GetFormattedResult(AquariusTest testType, string fullPath, string titratorSerialNumber)
        {
            // Same micrometer data as the base class, but formatted through the Miracal variant of
            // the D-drive table.
            return AquariusTableHelper.GetCalibrateDDriveFormattedResultMiracal(fullPath, titratorSerialNumber, _micrometerData);
        }
    }
}
