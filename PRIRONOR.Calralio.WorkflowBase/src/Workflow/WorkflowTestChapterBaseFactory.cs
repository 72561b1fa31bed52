/*
 * Base for chapter factories, where subclasses build the chapter for each TestChapterType.
 * GetWorkflowItem wraps an activity type in an ActivityWorkflowItem that shares the injected
 * activity factory and carries the given mandatory flag.
 */
using System;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.Workflow
{
    public abstract class WorkflowTestChapterBaseFactory : IWorkflowTestChapterBaseFactory
    {
        private readonly IActivityFactory _activityFactory;

        public abstract Chapter CreateTestChapter(TestChapterType testChapterType);

        #region Constructors

        protected WorkflowTestChapterBaseFactory(IActivityFactory activityFactory)
        {
            _activityFactory = activityFactory;
        }

        #endregion

        #region GetWorkflowItem(...)
        /// <summary>
        /// A null newWorkflowItemName is passed on to ActivityWorkflowItem unchanged.
        /// </summary>
        public IWorkflowItem GetWorkflowItem(Type type, Chapter chapter, bool isMandatory, string newWorkflowItemName = null) => new ActivityWorkflowItem(_activityFactory, type, chapter, newWorkflowItemName) {
            IsMandatory = isMandatory
        };
        #endregion

    }
}
