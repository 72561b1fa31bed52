/*
 * Holds one workflow activity's name, its executor result and whether the activity is mandatory.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow
{
    public class WorkflowActivityDetails
    {
        public string Name { get; set; }
        public ExecutorResult Result { get; set; }
        public bool IsMandatory { get; set; }
        /// <summary>
        /// Leaves Name and Result null and IsMandatory false until the properties are set.
        /// </summary>
        public WorkflowActivityDetails() {}

        public WorkflowActivityDetails(string name, ExecutorResult result, bool isMandatory)
        {
            Name = name;
            Result = result;
            IsMandatory = isMandatory;
        }
    }
}
