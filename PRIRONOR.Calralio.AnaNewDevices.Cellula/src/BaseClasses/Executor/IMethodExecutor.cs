/*
 * Defines the contract for an object that runs one CellulaTest against a device, given a list of
 * config file paths and a cancellation token. Progress is exposed through MethodExecutorState and
 * the outcome through Result, ResultFilename and the two slide collections, and PropertyChanged
 * lets bound views see changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.BaseClasses.Executor
{
    public interface IMethodExecutor : INotifyPropertyChanged, IUniqueExtension
    {
        CellulaTest TestType { get; }

        string ResultFilename { get; }

        string ErrorMessageFromDevice { get; }

        MethodExecutorState MethodExecutorState { get; }

        ExecutorResult Result { get; }

        ObservableCollection<ISlideTestResults> SlideTestResultsCollection { get; set; }

        ObservableCollection<ISlideTestData> SlideTestDataCollection { get; set; }

        /// <summary>
        /// The test type is passed per call, and the cancellation token can stop the running task.
        /// </summary>
        Task ExecuteMethod(CellulaTest testType, System.Collections.Generic.List<string> configFileFullPathList, CancellationToken cancellationToken);
        Task InitiatBackup(CancellationToken cancellationToken, string fileName);

        /// <summary>
        /// Cancel takes no token, so it is a second way to stop a run besides the token given to
        /// ExecuteMethod.
        /// </summary>
        void Cancel();

        void Cleanup();
    }
}
