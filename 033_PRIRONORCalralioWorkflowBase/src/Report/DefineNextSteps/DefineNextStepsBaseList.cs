namespace PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps
{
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
        /// Gets the checklist.
        /// </summary>
        /// <value>
        /// The checklist.
        /// </value>
        public abstract System.Collections.Generic.IEnumerable<IChecklistItem> Checklist { get; }
    }
}
