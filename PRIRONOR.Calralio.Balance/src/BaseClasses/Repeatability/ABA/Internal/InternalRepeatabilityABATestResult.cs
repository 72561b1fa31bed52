/*
 * Holds one series' ABA repeatability outcome together with its series number and maps the test
 * verdict to an ExecutorResult. Passed and InTolerance map to Completed, Failed and OutOfTolerance
 * map to Failed, and any other verdict falls back to the result stored by one of the Set...Error
 * methods.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.ABA.Internal
{
    public class InternalRepeatabilityAbaTestResult : RepeatabilityAbaTestResult
    {
        private readonly int _seriesNumber;
        /// <summary>
        /// Keeps its default value until a Set...Error call and is read only when TestResult has no
        /// pass or fail verdict.
        /// </summary>
        private ExecutorResult _overridableResult;

        public int SeriesNumber => _seriesNumber;

        public ExecutorResult ExecutorResult
        {
            get
            {
                switch (TestResult)
                {
                    case TestResult.Passed:
                    case TestResult.InTolerance:
                        return ExecutorResult.Completed;
                    case TestResult.Failed:
                    case TestResult.OutOfTolerance:
                        return ExecutorResult.Failed;
                    default:
                        return _overridableResult;
                }
            }
        }

        public InternalRepeatabilityAbaTestResult(int seriesNumber)
        {
            _seriesNumber = seriesNumber;
        }

        public void SetTimeoutError()
        {
            _overridableResult = ExecutorResult.TimeoutError;
            // ExecutorResult is computed rather than stored, so bindings must be notified
            // explicitly.
            RaisePropertyChanged("ExecutorResult");
        }

        public void SetCanceledError()
        {
            _overridableResult = ExecutorResult.Canceled;
            RaisePropertyChanged("ExecutorResult");
        }

        public void SetFailedError()
        {
            _overridableResult = ExecutorResult.Failed;
            RaisePropertyChanged("ExecutorResult");
        }
    }
}
