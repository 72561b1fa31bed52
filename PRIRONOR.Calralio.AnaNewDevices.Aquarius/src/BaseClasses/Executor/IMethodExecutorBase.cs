/*
 * Runs one test method for a module, given the test type and its configuration file paths, and
 * reports progress through MethodExecutorState with the result, result file name and device error
 * message. ExecuteMethod and InitiatBackup are asynchronous and cancellable, while Cancel and
 * Cleanup are synchronous.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor
{
    public interface IMethodExecutorBase : INotifyPropertyChanged, IUniqueExtension
    {
        AquariusTest TestType { get; }
        string ResultFilename { get; }
        string ErrorMessageFromDevice { get; }
        MethodExecutorState MethodExecutorState { get; }
        ExecutorResult Result { get; }
        /// <summary>
        /// The calibration executors add overloads of this method that insert measurement data
        /// between moduleData and the token.
        /// </summary>
        Task ExecuteMethod(AquariusTest testType, List<string> configFileFullPathList, IModuleData moduleData, CancellationToken cancellationToken);
        Task InitiatBackup(CancellationToken cancellationToken, string fileName);
        void Cancel();
        void Cleanup();
    }
}
