/*
 * Runs a burette calibration method through MethodExecutorBase while holding balance and burette
 * data for result formatting. ExecuteMethod stores both data objects in fields before it delegates
 * to the base run. GetFormattedResult later reads those fields, so its output reflects the data
 * passed to the most recent ExecuteMethod call.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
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

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public class BuretteCalibrationMethodExecutor : MethodExecutorBase, IBuretteCalibrationMethodExecutor
    {
        /// <summary>
        /// Set by ExecuteMethod and read by GetFormattedResult; both stay null until ExecuteMethod
        /// first runs.
        /// </summary>
        private BalanceData _balanceData;
        private BuretteData _buretteData;

        public BuretteCalibrationMethodExecutor(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService, IArmService armService)
            : base(core, deviceCommunication, recordService, armService)
        {
        }

        /// <summary>
        /// The fields are assigned before the base run is awaited, so any GetFormattedResult call
        /// made during or after that run uses this call's balance and burette data.
        /// </summary>
        public async Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData, BalanceData balanceData, BuretteData buretteData, CancellationToken cancellationToken)
        {
            _balanceData = balanceData;
            _buretteData = buretteData;
            await base.ExecuteMethod(testType, configFileFullPathList, moduleData, cancellationToken);
        }

        /// <summary>
        /// Builds the burette table from the test type, the result path and the serial number, plus
        /// the two stored data objects.
        /// </summary>
        public override FormattedResult GetFormattedResult(AquariusTest testType, string fullPath, string titratorSerialNumber)
        {
            return AquariusTableHelper.GetCalibrateBuretteFormattedResult(testType, fullPath, titratorSerialNumber, _balanceData, _buretteData);
        }
    }
}
