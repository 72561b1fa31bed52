/*
 * Builds the closing-steps maintenance workflow from two chapter factories and controls how its
 * chapters advance. A fresh run gets five chapters in a fixed order, while the overload that takes
 * finished results rebuilds only the factory's own test chapter. AddNextChapter may close and
 * clear the active chapters, then keeps advancing through the base class until it has added a
 * chapter with mandatory items. RefreshChaptersFromDefinedModules swaps an inactive chapter for a
 * newly built one and moves the TestCompleted handler from the old items to the new ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
	public class ClosingStepsWorkflow : AquariusBaseWorkflow, IClosingStepsWorkflow
	{
		/// <summary>
		/// Supplies four of the five fresh chapters, the single chapter used when finished results
		/// are replayed, and is also passed to the base constructor.
		/// </summary>
		private readonly IClosingStepsTestChapterFactory _testChapterFactory;
		/// <summary>
		/// Supplies the second fresh chapter and the replacement chapter built from defined
		/// modules.
		/// </summary>
		private readonly ISetResetCountersTestChapterFactory _countersChapterFactory;

		public override string Name => AquariusText.ClosingStepsWorkflowTitle;

		public ClosingStepsWorkflow(IClosingStepsTestChapterFactory testChapterFactory, ISetResetCountersTestChapterFactory countersChapterFactory)
			: base(testChapterFactory)
		{
			_testChapterFactory = testChapterFactory;
			_countersChapterFactory = countersChapterFactory;
		}

		protected override List<Chapter> CreateChapters()
		{
			// The list order is the order in which the chapters are offered.
			return new List<Chapter>
			{
				_testChapterFactory.CreateWearAndSparePartsChapter(),
				_countersChapterFactory.CreateTestChapter(), 
				_testChapterFactory.CreateServiceDataChapter(),	
				_testChapterFactory.CreateCreateReportChapter(),
				_testChapterFactory.CreateTestChapter()
			};
		}

		/// <summary>
		/// Only one chapter is restored from finishedResults; the other four fresh chapters are not
		/// rebuilt on this path.
		/// </summary>
		protected override List<Chapter> CreateChapters(Dictionary<object, ExecutorResult> finishedResults)
		{
			return new List<Chapter>
			{
				_testChapterFactory.CreateTestChapter(finishedResults)				
			};
		}

		protected override void AddNextChapter()
		{
			//if this is the first new chapter then remove the old one that got statatues "cancelled" after stoping the tests
			if (InactiveChapters.Count == 1)
			{
				// Finds the first chapter that has mandatory items and ended failed or skipped; if
				// none exists, nothing is closed or cleared.
				Chapter lastChapter = Chapters.FirstOrDefault(chapter => chapter.MandatoryItems.Count > 0 && (chapter.Result == ExecutorResult.ExecutorFailed || chapter.Result == ExecutorResult.ExecutorSkipped));
				if (lastChapter != null)
				{
					foreach (var chapter in Chapters)
					{
						// A chapter is closed if it has no mandatory items at all, whatever its
						// result, or if it failed or was skipped.
						if (chapter.MandatoryItems.Count < 1 || chapter.Result == ExecutorResult.ExecutorFailed || chapter.Result == ExecutorResult.ExecutorSkipped)
						{
							chapter.IsOpen = false;
						}						
					}		
					
				}
				// The old chapters are cleared when exactly one inactive chapter remains
				// and a stopped chapter was found.
				if (lastChapter != null)
				{
					Chapters.Clear();
				}
			}
			// Whether the chapter about to be added has mandatory items is read before the base
			// call advances, so the loop ends right after that chapter is added. InactiveChapters
			// must not be empty on any pass, or First throws.
			bool nextIsMandatory;
			do
			{
				nextIsMandatory = InactiveChapters.First().MandatoryItems.Count > 0;
				base.AddNextChapter();
			} while ( !nextIsMandatory );
		}

		public async Task RefreshChaptersFromDefinedModules(System.Threading.CancellationToken cancellationToken)
		{
			// The awaited factory call can be cancelled through cancellationToken before anything
			// in InactiveChapters is changed.
			Chapter newChapter = await _countersChapterFactory.CreateTestChapterFromDefinedModules(cancellationToken);
			Chapter adjustmentsChapter = newChapter;
			for (int i = 0; i < InactiveChapters.Count; i++)
			{
				if (InactiveChapters[i].Name == adjustmentsChapter.Name)
				{
					// A chapter whose item count matches the new one is left as it is, even if its
					// items differ.
					if (InactiveChapters[i].Items.Count != adjustmentsChapter.Items.Count)
					{
						//remove handler from old chapter
						foreach (var item in InactiveChapters[i].Items)
						{
							// Detaching first stops the old items from still reporting completion
							// once they leave the list.
							item.Completed -= TestCompleted;
						}
                        // Removing and then inserting at the same index keeps the chapter's
                        // position and the list length, so the loop index stays valid.
                        InactiveChapters.RemoveAt(i);
						InactiveChapters.Insert(i,adjustmentsChapter);
						
						foreach (var item in adjustmentsChapter.Items)
						{
							item.Completed += TestCompleted;
						}
					}
				}
			}
		}
	}
}
