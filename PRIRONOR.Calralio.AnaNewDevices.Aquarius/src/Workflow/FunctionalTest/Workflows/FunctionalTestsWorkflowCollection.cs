/*
 * Assembles the four workflows of a functional-test run into one observable list in a fixed order:
 * define modules, preparation, functional tests, closing steps. The functional-tests workflow is
 * also exposed through its own property.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
	using System;
	using BaseClasses.Workflow;

	public class FunctionalTestsWorkflowCollection : AquariusBaseWorkflowCollection, IFunctionalTestsWorkflowCollection
	{
		#region - Fields -----------------------------------------------------
		/// <summary>
		/// Returns the same list instance on every call, so observers of List see the entries added
		/// in the constructor.
		/// </summary>
		public override System.Collections.ObjectModel.ObservableCollection<IAquariusBaseWorkflow> List
		{
			get
			{
				return _workflowList;
			}
		}

		public IFunctionalTestsWorkflow FunctionalTestsWorkflow { get; }

		/// <summary>
		/// Filled once in the constructor; nothing in this class adds or removes entries
		/// afterwards.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<IAquariusBaseWorkflow> _workflowList =
			new System.Collections.ObjectModel.ObservableCollection<IAquariusBaseWorkflow>();
		#endregion

		#region - Constructors -----------------------------------------------
		public FunctionalTestsWorkflowCollection(IDefineModulesWorkflow defineModulesWorkflow,
		                                         IPreparationWorkflow preparationWorkflow,
		                                         IFunctionalTestsWorkflow functionalTestsWorkflow,
		                                         IClosingStepsWorkflow closingStepsWorkflow)
		{
			if (defineModulesWorkflow == null)
			{
				throw new ArgumentNullException("defineModulesWorkflow");
			}
			if (preparationWorkflow == null)
			{
				throw new ArgumentNullException("preparationWorkflow");
			}
			if (functionalTestsWorkflow == null)
			{
				throw new ArgumentNullException("functionalTestsWorkflow");
			}
			if (closingStepsWorkflow == null)
			{
				throw new ArgumentNullException("closingStepsWorkflow");
			}

			// Insertion order sets list order, so after construction index 2 holds the
			// functional-tests workflow.
			_workflowList.Add(defineModulesWorkflow);
			_workflowList.Add(preparationWorkflow);
			_workflowList.Add(functionalTestsWorkflow);
			_workflowList.Add(closingStepsWorkflow);
			FunctionalTestsWorkflow = functionalTestsWorkflow;
		}
		#endregion
	}
}
