/*
 * Runs a D-drive calibration method and formats its result using micrometer data supplied by the
 * caller. ExecuteMethod stores the micrometer data in a field and then hands the run to the shared
 * direct-connect executor. GetFormattedResult later reads that field, so the report reflects
 * whatever data the most recent ExecuteMethod call stored.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using PRIRONOR.Calralio.Record;
    using ServiceInterface;

    public class DDriveCalibrationMethodExecutor : DirectConnectMethodExecutorBase, IDDriveCalibrationMethodExecutor
    {
        /// <summary>
        /// Read by GetFormattedResult here and in derived executors. It stays null until this
        /// class's ExecuteMethod overload has been called.
        /// </summary>
        protected MicrometerData _micrometerData;

        public DDriveCalibrationMethodExecutor(
            ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService) : base(core, deviceCommunication, recordService, armService)
        {
        }

        public async Task ExecuteMethod(
            AquariusTest testType,
            List<string> configFileFullPathList,
            IModuleData moduleData,
            MicrometerData micrometerData,
            CancellationToken cancellationToken)
        {
            // Assigned before the base run starts, so the data is already in place for any result
            // formatting requested during or after the run.
            _micrometerData = micrometerData;

            await base.ExecuteMethod(testType, configFileFullPathList, moduleData, cancellationToken);
        }

        public override FormattedResult GetFormattedResult(AquariusTest testType, string fullPath, string titratorSerialNumber)
        {
            return AquariusTableHelper.GetCalibrateDDriveFormattedResult(fullPath, titratorSerialNumber, _micrometerData);
        }
    }
}
