/*
 * Declares an asynchronous, cancellable calibration run. The caller supplies the test type, a list
 * of configuration file paths, the module data, multimeter data and resistor box data.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.DSens
{
    public interface IDSensCalibrationMethodExecutor : IMethodExecutorBase, IUniqueExtension
    {
        /// <summary>
        /// Returns a plain Task, so no result comes back through the return value; the cancellation
        /// token is the last parameter.
        /// </summary>
        Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData,
            MultiMeterData multiMeterData, ResistorBoxData resistorBoxData, CancellationToken cancellationToken);
    }
}
