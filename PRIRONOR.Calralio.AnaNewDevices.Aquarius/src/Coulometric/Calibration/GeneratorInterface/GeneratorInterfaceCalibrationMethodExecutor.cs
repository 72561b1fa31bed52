/*
 * Runs the generator interface calibration method through the shared executor base while holding
 * the multimeter used to format the result. The meter is stored first and the base run follows. As
 * a result, the GetFormattedResult override, which ignores testType, formats with that meter.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Calibration.GeneratorInterface
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using PRIRONOR.Calralio.Record;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public class GeneratorInterfaceCalibrationMethodExecutor : MethodExecutorBase, IGeneratorInterfaceCalibrationMethodExecutor
    {
        /// <summary>
        /// Keeps the last meter passed to ExecuteMethod until the next call replaces it.
        /// </summary>
        protected MultiMeterData _multiMeterData;
        
        public GeneratorInterfaceCalibrationMethodExecutor(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService) : base(core, deviceCommunication, recordService, armService)
        {
        }

        public async Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData, MultiMeterData multiMeterData, CancellationToken cancellationToken)
        {
            _multiMeterData = multiMeterData;
            await this.ExecuteMethod(testType, configFileFullPathList, moduleData, cancellationToken);
        }

        public override FormattedResult GetFormattedResult(AquariusTest testType, string fullPath, string titratorSerialNumber)
        {
            // Uses the same table helper call as the activity's Excel export, so the formatting
            // matches for the same file and meter.
            return AquariusTableHelper.GetCalibrateGeneratorInterfaceFormattedResult(fullPath, titratorSerialNumber, _multiMeterData);
        }
    }
}
