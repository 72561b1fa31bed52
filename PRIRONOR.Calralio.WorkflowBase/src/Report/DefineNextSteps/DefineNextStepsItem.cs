namespace PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps
{
    using PRIRONOR.Calralio.Activity.Checklist;

    /// <summary>
    /// The common item.
    /// </summary>
    public class DefineNextStepsItem : ChecklistItemBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefineNextStepsItem"/> class.
        /// </summary>
        /// <param name="index"> The index.</param>
        /// <param name="identifier"> The identifier.</param>
        /// <param name="textKey"> The text key.</param>
        /// <param name="options"> The options.</param>
        /// <param name="relatedEnumResult"></param>
        public DefineNextStepsItem(string index, string identifier, string textKey, IChecklistItemOption[] options, NextStepResult relatedEnumResult)
            : base(index, identifier, textKey, options, true)
        {
            // RelatedEnumResult is the next step that becomes EnumResult when this item is
            // selected.
            this.RelatedEnumResult = relatedEnumResult;
        }

        public NextStepResult RelatedEnumResult { get; private set; }
    }
}
