/*
 * Extends the test result with a series number and a display unit, so that one run of a
 * multi-series repeatability test can be tracked and shown.
 */
using PRIRONOR.Calralio.Balance.BaseClasses;
using PRIRONOR.Calralio.Balance.Weighing;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability.Internal
{
    public class InternalRepeatabilitySeriesBaseResult : InternalRepeatabilityBaseTestResult
    {
        public int SeriesNumber { get; set; }

        public Unit DisplayUnit { get; set; }

        public InternalRepeatabilitySeriesBaseResult(int seriesNumber, Unit displayUnit)
            : base()
        {
            SeriesNumber = seriesNumber;
            DisplayUnit = displayUnit;
        }

        public override TestResult TestResult
        {
            get
            {
                // A stored Timeout overrides whatever result the base class would report.
                if (_testResult == TestResult.Timeout)
                {
                    return TestResult.Timeout;
                }
                return base.TestResult;
            }
            set
            {
                base.TestResult = value;
                // The setter raises TestResult again so that bindings refresh after the base
                // stores the value.
                RaisePropertyChanged("TestResult");
            }
        }
    }
}
