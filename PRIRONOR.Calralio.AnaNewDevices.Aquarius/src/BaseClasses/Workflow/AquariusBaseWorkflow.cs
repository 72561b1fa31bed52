/*
 * Keeps a workflow's chapters in two ordered collections, the visible Chapters and a queue of
 * InactiveChapters, and moves chapters between them as mandatory items complete. InitializeAsync
 * queues the chapters from CreateChapters and subscribes TestCompleted to each item's Completed
 * event, and SetToActive then shows the first queued chapter. When the last shown chapter can
 * finish, TestCompleted pulls further chapters forward. When an earlier chapter drops back, the
 * later chapters return to the front of the queue. The overload taking finished results loads its
 * chapters straight into Chapters and marks the workflow finishable.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow.AsFoundTest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow
{
    public abstract class AquariusBaseWorkflow : AsFoundTestBaseWorkflow, IAquariusBaseWorkflow
    {
        #region ABSTRACT METHODS

        protected abstract List<Chapter> CreateChapters();
        protected abstract List<Chapter> CreateChapters(Dictionary<Object, ExecutorResult> finishedResults);

        #endregion
        /// <summary>
        /// Changed only by SetToActive, SetToInactive and SetToFinished.
        /// </summary>
        public WorkflowStatus Status { get; private set; }

        /// <summary>
        /// Chapters not yet shown, in workflow order; the front entry is the next one
        /// AddNextChapter shows.
        /// </summary>
        public ObservableCollection<Chapter> InactiveChapters { get; } = 
            new ObservableCollection<Chapter>();

        public AquariusBaseWorkflow(IWorkflowTestChapterBaseFactory testChapterFactory)
            : base(testChapterFactory)
        {
        }

        public override Task InitializeAsync()
        {
            foreach (Chapter chapter in CreateChapters())
            {
                foreach (IWorkflowItem item in chapter.Items)
                {
                    item.Completed += TestCompleted;
                }
                // Chapters are only queued here, so nothing is visible until SetToActive.
                InactiveChapters.Add(chapter);
            }

            return Task.FromResult(0);
        }

        public virtual Task InitializeAsync(Dictionary<Object, ExecutorResult> finishedResults)
        {
            // A null result set falls back to a fresh, queued initialization.
            if (finishedResults == null)
            {
                return InitializeAsync();
            }

            foreach (Chapter chapter in CreateChapters(finishedResults))
            {
                foreach (IWorkflowItem item in chapter.Items)
                {
                    item.Completed += TestCompleted;
                }
                // Restored chapters are shown at once and the inactive queue is left untouched.
                Chapters.Add(chapter);
            }
            CanFinish = true;

            return Task.FromResult(0);
        }

        protected void TestCompleted(Object sender, EventArgs e)
        {
            IWorkflowItem item = sender as IWorkflowItem;
            if (item == null)
                return;

            var currentChapter = item.Chapter;
            var currentChapterCanFinish = CanChapterFinish(currentChapter);

            // Expects at least one shown chapter, as after SetToActive.
            var lastChapter = Chapters.Last();
            var inActiveChapter = InactiveChapters.FirstOrDefault();

            // Forward case: the loop keeps adding while the newest shown chapter is already
            // finishable. Example: with A shown and B, C queued, where B's items already passed,
            // completing A adds B, B adds C, and the loop stops at C.
            if (currentChapterCanFinish && currentChapter == lastChapter)
            {
                if (inActiveChapter != null && !Chapters.Contains(inActiveChapter))
                {
                    while (CanChapterFinish(lastChapter) && inActiveChapter != null)
                    {
                        AddNextChapter();
                        lastChapter = Chapters.Last();
                        inActiveChapter = InactiveChapters.FirstOrDefault();
                    }
                    CanFinish = CanChapterFinish(Chapters.Last());
                }
                else if (inActiveChapter == null)
                {
                    // No chapter is left to queue, so finishing the last one finishes the
                    // workflow.
                    CanFinish = true;
                }
            }
            else if (!currentChapterCanFinish && currentChapter != lastChapter)
            {
                if (!InactiveChapters.Contains(lastChapter))
                {
                    while (currentChapter != lastChapter)
                    {
                        RemoveLastChapter();
                        lastChapter = Chapters.Last();
                    }
                    CanFinish = false;
                }
            }
            RaisePropertyChanged(nameof(HasUnsavedData));
            RaiseCompleted();
        }

        private Boolean CanChapterFinish(Chapter chapter)
        {
            // True only if each mandatory item is not exactly a CertificateWorkflowItem and has an
            // accepted result. An exact type check lets subclasses through. An empty
            // MandatoryItems counts as finishable.
            return chapter.MandatoryItems.All(test => test.GetType() != typeof(CertificateWorkflowItem) && test.IsMandatory && 
                (test.Result == ExecutorResult.Passed || test.Result == ExecutorResult.Potential ||
                test.Result == ExecutorResult.Finished || test.Result == ExecutorResult.MissingParameters));
        }

        public void SetToActive()
        {
            if (this.Status != WorkflowStatus.Inactive)
            {
                return;
            }
            // Only one chapter is shown here; the rest arrive through TestCompleted.
            AddNextChapter();
            this.Status = WorkflowStatus.Active;
        }

        public void SetToInactive()
        {
            if (this.Status != WorkflowStatus.Active)
            {
                return;
            }
            Int32 index = 0;
            // A copy is iterated because Chapters changes in the loop. The rising index puts the
            // chapters ahead of the remaining queue in their original order.
            List<Chapter> chapters = new List<Chapter>(Chapters);
            foreach (Chapter chapter in chapters)
            {
                Chapters.Remove(chapter);
                InactiveChapters.Insert(index++, chapter);
            }
            this.Status = WorkflowStatus.Inactive;
        }

        protected virtual void AddNextChapter()
        {
            Chapter ch = InactiveChapters.FirstOrDefault();
            if (ch != null && !Chapters.Contains(ch))
            {
                Chapters.Add(ch);
                InactiveChapters.Remove(ch);
            }
        }

        private void RemoveLastChapter()
        {
            Chapter chapter = Chapters.LastOrDefault();
            if (chapter != null && !InactiveChapters.Contains(chapter))
            {
                Chapters.Remove(chapter);
                // Inserting at the front keeps the queue in workflow order across repeated
                // removals.
                InactiveChapters.Insert(0, chapter);
            }
        }

        public void SetToFinished()
        {
            Status = WorkflowStatus.Finished;
        }
    }
}
