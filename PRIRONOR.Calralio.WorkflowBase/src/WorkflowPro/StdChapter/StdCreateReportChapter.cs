/*
 * Builds a chapter whose only item is a CreateReportActivity and hands that activity its
 * configuration when it starts. The constructor keeps either the supplied configuration or a new
 * one named after the activity title. When the workflow asks for a configuration, the stored
 * object replaces the activity's own, after its HasPermission flag is refreshed from the workflow
 * handle.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter
{
    public class StdCreateReportChapter : SingleActivityChapter
    {
        /// <summary>
        /// Kept for the chapter's lifetime; every matching request returns this same object, so
        /// values set on it carry over from one start to the next.
        /// </summary>
        CreateReportActivityConfiguration _CreateReportActivityConfiguration = null;

        #region Constructor

        public StdCreateReportChapter(string chapterName, IActivityFactory factory, IWorkflowBaseProHandle workflowhandle, string ActivityTitle, CreateReportActivityConfiguration config = null)
            : base(chapterName, factory, workflowhandle, typeof(CreateReportActivity), ActivityTitle)
        {
            if (config == null)
            {
                _CreateReportActivityConfiguration = new CreateReportActivityConfiguration();
                _CreateReportActivityConfiguration.Name = ActivityTitle;
            }
            else
            {
                _CreateReportActivityConfiguration = config;
            }
        }
        #endregion Constructor

        #region Public Methods

        public override object GetActivityConfiguration(IWorkflowItem workflowItem, Type activityType, object activityConfiguration)
        {
            // Items that belong to other chapters are rejected with an exception.
            if (!Items.Contains(workflowItem))
            {
                throw new Exception("Error: WorkflowItem not a part of the chapter " + Name);
            }

            if (typeof(CreateReportActivity) == activityType)
            {
                // Only a CreateReportActivity whose current configuration is already a
                // CreateReportActivityConfiguration gets the stored one. Any other combination
                // returns the incoming object unchanged.
                if (activityConfiguration is CreateReportActivityConfiguration config)
                {
                    _CreateReportActivityConfiguration.HasPermission = _workflowHandle.HasPermissionToCreateFinalResult();
                    return _CreateReportActivityConfiguration;
                }
            }
            return activityConfiguration;
        }
        #endregion Public Methods
    }
}
