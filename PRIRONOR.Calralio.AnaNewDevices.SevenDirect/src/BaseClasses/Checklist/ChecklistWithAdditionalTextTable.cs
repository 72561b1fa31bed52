/*
 * Adds a checklist row that carries a second translated text, and a table with translated titles
 * for its main and additional columns. Both keep keys and translate on every read, so the text
 * follows the current language.
 */
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Activity.Checklist;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    public class ChecklistItemWithAdditionalText : ChecklistItemWithCheckAllVisibility, IChecklistItemWithAdditionalText
    {
        /// <summary>
        /// Translated on each read, so nothing is cached.
        /// </summary>
        public string AdditionalText => LocalizationManager.Translate(AdditionalTextKey);

        public string AdditionalTextKey { get; }

        /// <summary>
        /// Index, identifier, text key and options go to the base row; only the additional text key
        /// is kept here.
        /// </summary>
        public ChecklistItemWithAdditionalText(string index, string identifier, string textKey, string additionalTextKey, IChecklistItemOptionWithCheckAllVisibility[] options)
            : base(index, identifier, textKey, options)
        {
            AdditionalTextKey = additionalTextKey;
        }
    }
    
    public class ChecklistWithAdditionalTextTable : ChecklistTable
    {
        public string MainColumnTitleKey { get; }
        public string MainColumnTitle => LocalizationManager.Translate(MainColumnTitleKey);
        public string AdditionalColumnTitleKey { get; }
        public string AdditionalColumnTitle => LocalizationManager.Translate(AdditionalColumnTitleKey);

        /// <summary>
        /// Both column keys are required; the table title key defaults to empty, and for an empty
        /// key the activity's formatted result writes no title.
        /// </summary>
        public ChecklistWithAdditionalTextTable(ChecklistTableData checklistTable, string mainColumnTitleKey, string additionalColumnTitleKey, string tableTitleKey = "") 
            : base(checklistTable, tableTitleKey)
        {
            MainColumnTitleKey = mainColumnTitleKey;
            AdditionalColumnTitleKey = additionalColumnTitleKey;
        }
    }
}
