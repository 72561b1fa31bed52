using System;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter
{
    /// <summary>
    /// A chapter holding exactly one activity item, added in the constructor.
    /// </summary>
    public class SingleActivityChapter : ChapterBasePro
    {
        #region Constructor

        /// <summary>
        /// Creates a chapter holding a single activity workflow item.
        /// </summary>
        /// <param name="chapterName"></param>
        /// <param name="factory"></param>
        /// <param name="workflowhandle"></param>
        /// <param name="ActivityType"></param>
        /// <param name="ActivityTitle"></param>
        /// <param name="isMandory"></param>
        public SingleActivityChapter(string chapterName, IActivityFactory factory, IWorkflowBaseProHandle workflowhandle, Type ActivityType, string ActivityTitle, bool isMandory = true)
            : base(chapterName, factory, workflowhandle)
        {
            // The item is mandatory by default.
            AddActivityWorkflowItem(ActivityType, isMandory, ActivityTitle);
        }
        #endregion Constructor
    }
}
