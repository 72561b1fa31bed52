using System.Collections.Generic;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.ClosingSteps
{
    /// <summary>
    ///     The Closing Steps list used to store the list outside the assemblies.
    /// </summary>
    public class ClosingStepsList : IClosingStepsList
    {
        /// <summary>
        /// No items of its own.
        /// </summary>
        public IEnumerable<IChecklistItem> Checklist => new IChecklistItem[0];
    }
}
