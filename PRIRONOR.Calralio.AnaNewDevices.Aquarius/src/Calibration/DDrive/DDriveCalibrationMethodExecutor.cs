/*
 * Runs a D-drive calibration method through MethodExecutorBase and formats its result with the
 * micrometer data passed to the last ExecuteMethod call. The micrometer data is stored in a field
 * before the base run starts. GetFormattedResult reads that field when it builds the D-drive
 * table.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DDrive
{
    public class DDriveCalibrationMethodExecutor : MethodExecutorBase, IDDriveCalibrationMethodExecutor
    {
        /// <summary>
        /// Protected, so subclasses can read or replace it; it is null until ExecuteMethod first
        /// runs.
        /// </summary>
        protected MicrometerData _micrometerData;

        public DDriveCalibrationMethodExecutor(
            ICore core,
            IDeviceCommunication deviceCommunication,
            IRecordService recordService,
            IArmService armService)
            : base(core, deviceCommunication, recordService, armService)
        {
        }

        /// <summary>
        /// The field is assigned before the base run is awaited, so formatting done during or after
        /// the run uses this call's micrometer.
        /// </summary>
        public async Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData, MicrometerData micrometerData, CancellationToken cancellationToken)
        {
            _micrometerData = micrometerData;
            await base.ExecuteMethod(testType, configFileFullPathList, moduleData, cancellationToken);
        }

        /// <summary>
        /// Builds the D-drive table from the given result path and serial number plus the stored
        /// micrometer data.
        /// </summary>
        public override FormattedResult GetFormattedResult(AquariusTest testType, string fullPath, string titratorSerialNumber)
        {
            return AquariusTableHelper.GetCalibrateDDriveFormattedResult(fullPath, titratorSerialNumber, _micrometerData);
        }
    }
}
