/*
 * Defines a checklist option that translates its name when set and keeps the raw key, and an
 * abstract item with fixed options and a translated text. The checklist activity listens to each
 * option's IsChecked change to recompute its state. It later reads NameKey for the record and Name
 * for the customer report, so both come from one assignment to Name.
 */
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    /// <summary>
    /// Option that translates its name on set and keeps the untranslated key for the record.
    /// </summary>
    public class ChecklistItemOptionWithCheckAllVisibility : ObservableObject, IChecklistItemOptionWithCheckAllVisibility
    {
        private string _name;
        private bool _isChecked;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Translate runs first, so _name holds the translated text while NameKey holds the
                // value exactly as given.
                _name = LocalizationManager.Translate(value);
                NameKey = value;
            }
        }
        public string NameKey { get; private set; }
        public bool IsChecked 
        { 
            get { return _isChecked; } 
            set 
            {
                // Change notification only fires on a real change, so re-checking does not update
                // the activity state again.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }
        public bool CanSelectAll { get; set; }
        /// <summary>
        /// Defaults to Ok, so an option given no result never makes the checklist fail or warn.
        /// </summary>
        public ExecutorResult RelatedResult { get; set; } = ExecutorResult.Ok;
    }

    public abstract class ChecklistItemWithCheckAllVisibility : IChecklistItemWithCheckAllVisibility
    {
        public string Index { get; }
        public string Identifier { get; }
        /// <summary>
        /// Computed on each read rather than stored, while TextKey stays fixed for the record.
        /// </summary>
        public string Text => LocalizationManager.Translate(TextKey);
        public string TextKey { get; }
        public IChecklistItemOptionWithCheckAllVisibility[] Options { get; }

        public ChecklistItemWithCheckAllVisibility(string index, string identifier, string textKey, IChecklistItemOptionWithCheckAllVisibility[] options)
        {
            Index = index;
            Identifier = identifier;
            TextKey = textKey;
            Options = options;
        }
    }
}
