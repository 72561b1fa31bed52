/*
 * Burette calibration executor that adds an ExecuteMethod overload taking BalanceData and
 * BuretteData between the module data and the token. The inherited four-argument ExecuteMethod
 * stays in the contract, so implementers provide both and callers pick one by argument list.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Calibration.Burette
{
    public interface IBuretteCalibrationMethodExecutor : IMethodExecutorBase, INotifyPropertyChanged, IUniqueExtension
    {
        Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData, BalanceData balanceData, BuretteData buretteData, CancellationToken cancellationToken);
    }
}
