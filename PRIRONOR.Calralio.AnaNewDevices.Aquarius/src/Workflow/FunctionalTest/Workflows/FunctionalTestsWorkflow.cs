/*
 * Binds the functional-test chapter factory to the shared base workflow without adding any
 * behaviour of its own.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
	using BaseClasses.Workflow.FunctionalTest;

	public class FunctionalTestsWorkflow : FunctionalTestsBaseWorkflow, IFunctionalTestsWorkflow
	{
		public FunctionalTestsWorkflow(IFunctionalTestsTestChapterFactory testChapterFactory) :
			base(testChapterFactory)
		{
		}
	}
}
