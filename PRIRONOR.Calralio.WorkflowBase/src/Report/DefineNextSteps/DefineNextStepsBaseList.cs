namespace PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Reflection;

    using global::PRIRONOR.Calralio.Activity.Checklist;
    using PRIRONOR.Calralio.WorkflowBase.Properties;

    /// <summary>
    /// The define next steps base list.
    /// </summary>
    public abstract class DefineNextStepsBaseList : IDefineNextStepsList, IUniqueExtension
    {
        /// <summary>
        /// Creates the options.
        /// </summary>
        /// <returns>
        ///   The <see cref="IChecklistItemOption" />.
        /// </returns>
        public IChecklistItemOption[] CreateOptions()
        {
            // Each call returns a new array holding one "select" option. Its IsChecked flag is
            // what DefineNextStepsBaseActivity reads as the item's choice.
            return new IChecklistItemOption[]
                       {
                           new ChecklistItemOption()
                               {
                                   Name = WorkflowBaseText.Select,
                                   RelatedResult = ExecutorResult.Succeeded
                               }
                       };
        }

        /// <summary>
        /// Gets the checklist: one item for each next step that has a label (Suspend, Continue,
        /// Finish), labelled with it. Each call builds new items, so a reset starts unchecked.
        /// </summary>
        /// <value>
        /// The checklist.
        /// </value>
        public virtual System.Collections.Generic.IEnumerable<IChecklistItem> Checklist
        {
            get
            {
                return Enum.GetValues(typeof(NextStepResult)).Cast<NextStepResult>()
                    .Where(step => step != NextStepResult.None)
                    .Select(step => new { Step = step, Label = typeof(NextStepResult).GetField(step.ToString()).GetCustomAttribute<DisplayAttribute>() })
                    .Where(step => step.Label != null)
                    .Select((step, index) => (IChecklistItem)new DefineNextStepsItem((index + 1).ToString(), step.Step.ToString(), step.Label.GetName(), this.CreateOptions(), step.Step))
                    .ToList();
            }
        }
    }
}
