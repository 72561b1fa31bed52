/*
 * Runs a D-sens calibration method and formats its result from multimeter and resistor-box
 * readings supplied by the caller. ExecuteMethod stores both data objects in fields and then
 * delegates to the shared direct-connect executor. GetFormattedResult passes both fields to the
 * table helper, so formatting uses the values from the last ExecuteMethod call.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.DirectConnect
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using PRIRONOR.Calralio.Record;

    public class DSensCalibrationMethodExecutor : DirectConnectMethodExecutorBase, IDSensCalibrationMethodExecutor
    {
        /// <summary>
        /// Both fields are null until this class's ExecuteMethod overload has run. They are
        /// protected, so subclasses can format with them too.
        /// </summary>
        protected MultiMeterData _multiMeterData;
        protected ResistorBoxData _resistorBoxData;

        public DSensCalibrationMethodExecutor(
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
            MultiMeterData multiMeterData,
            ResistorBoxData resistorBoxData,
            CancellationToken cancellationToken)
        {
            // Both values are stored before the base run starts, so formatting sees a matching
            // pair of readings.
            _multiMeterData = multiMeterData;
            _resistorBoxData = resistorBoxData;

            await base.ExecuteMethod(testType, configFileFullPathList, moduleData, cancellationToken);
        }

        public override FormattedResult GetFormattedResult(AquariusTest testType, string fullPath, string titratorSerialNumber)
        {
            return AquariusTableHelper.GetCalibrateDSensFormattedResult(fullPath, titratorSerialNumber, _multiMeterData, _resistorBoxData);
        }
    }
}
