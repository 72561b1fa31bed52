/*
 * Simulated activity whose outcome is set by hand: initializing opens a record, and Pass or Fail
 * sets the result, finishes that record and raises completion.
 */
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Balance.Workflow
{
    public class FakeActivity : BaseActivity
    {
        private readonly IRecordService _recordService;
        public FakeActivity(string name, IRecordService recordService)
        {
            Name = name;
            _recordService = recordService;
        }

        public override string Name { get; }

        /// <summary>
        /// The record is keyed by this class's full type name, not by the Name given in the
        /// constructor.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            _recordService.StartRecord(GetType().FullName);
            return base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Expects OnInitializeAsync to have opened the record before it is finished here.
        /// </summary>
        public void Pass()
        {
            Result = ExecutorResult.Pass;
            _recordService.FinishRecord();
            RaiseCompleted();
        }

        public void Fail()
        {
            Result = ExecutorResult.Fail;
            _recordService.FinishRecord();
            RaiseCompleted();
        }
    }
}
