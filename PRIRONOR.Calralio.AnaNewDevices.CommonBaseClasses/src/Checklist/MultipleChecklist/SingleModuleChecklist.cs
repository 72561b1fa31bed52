using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist
{
    /// <summary>
    /// Container class for single module checklist with module data.
    /// </summary>
    public class SingleModuleChecklist : SingleBaseChecklist, ISingleModuleChecklist
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleModuleChecklist"/> class.
        /// </summary>
        /// <param name="identifier">Checklist identifier.</param>
        /// <param name="checklistItems">Checklist items.</param>
        /// <param name="moduleData">The Module data.</param>
        public SingleModuleChecklist(string identifier, IChecklistItems checklistItems, IModuleData moduleData)
            : this(identifier, checklistItems, moduleData, string.Empty, string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleModuleChecklist"/> class.
        /// </summary>
        /// <param name="identifier">Checklist identifier.</param>
        /// <param name="checklistItems">Checklist items.</param>
        /// <param name="moduleData">The Module data.</param>
        /// <param name="tableIdForReport">The identifier for the report table.</param>
        /// <param name="column1TitleForReport">Title of the checklist table column1.</param>
        /// <param name="column2TitleForReport">Title of the checklist table column2.</param>
        /// <param name="sectionName">Resource key for the sections name. If empty no section is created.</param>
        /// <param name="isExpanded">Should this section be expanded initially or not.</param>
        public SingleModuleChecklist(string identifier, IChecklistItems checklistItems, IModuleData moduleData, string tableIdForReport,
            string column1TitleForReport = "", string column2TitleForReport = "", string sectionName = "", bool isExpanded = false)
            : base(identifier, checklistItems, tableIdForReport, column1TitleForReport, column2TitleForReport, sectionName, isExpanded)
        {
            // Stored as given with no null check, so callers that read ModuleData must cope with
            // null if a null module was passed.
            ModuleData = moduleData;
        }

        /// <summary>
        /// A module data.
        /// </summary>
        public IModuleData ModuleData { get; }
    }
}
