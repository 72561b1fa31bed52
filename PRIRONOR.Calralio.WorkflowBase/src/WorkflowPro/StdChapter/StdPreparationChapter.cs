/*
 * Builds a chapter whose only item is a PreparationActivity and substitutes its own
 * PreparationConfiguration when that activity asks for one. If no configuration is supplied, a
 * default-constructed one is kept, and unlike the report chapter nothing is copied into it.
 */
using System;
using System.Linq;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.Preparation;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter
{
    public class StdPreparationChapter : SingleActivityChapter
    {
        PreparationConfiguration _PreparationConfiguration = null;

        #region Constructor

        public StdPreparationChapter(string chapterName, IActivityFactory factory, IWorkflowBaseProHandle workflowhandle, string ActivityTitle, PreparationConfiguration config = null)
            : base(chapterName, factory, workflowhandle, typeof(PreparationActivity), ActivityTitle)
        {
            if (config == null)
            {
                _PreparationConfiguration = new PreparationConfiguration();
            }
            else
            {
                _PreparationConfiguration = config;
            }
        }
        #endregion Constructor

        #region Public Methods

        public override object GetActivityConfiguration(IWorkflowItem workflowItem, Type activityType, object activityConfiguration)
        {
            // A request for an item outside this chapter throws.
            if (!Items.Contains(workflowItem))
            {
                throw new Exception("Error: WorkflowItem not a part of the chapter " + Name);
            }

            if (typeof(PreparationActivity) == activityType)
            {
                // The stored configuration replaces the incoming one only when both the activity
                // type and the incoming configuration type match. Otherwise the argument is passed
                // back as it came.
                if (activityConfiguration is PreparationConfiguration config)
                {
                    return _PreparationConfiguration;
                }
            }
            return activityConfiguration;
        }
        #endregion Public Methods
    }
}
