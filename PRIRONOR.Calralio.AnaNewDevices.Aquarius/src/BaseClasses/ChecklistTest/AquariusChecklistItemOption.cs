/*
 * Checklist option whose Name setter stores the localized text of the given value and keeps the
 * raw value as NameKey; IsChecked raises a property-changed notification for binding.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public class AquariusChecklistItemOption : ObservableObject, IChecklistItemOption
    {
        public string Name
        {
            get { return _name; }
            set
            {
                // Name then returns the translated text, while NameKey keeps the untranslated
                // value passed in for later lookups.
                _name = LocalizationManager.Translate(value);
                NameKey = value;
            }
        }

        private string _name;

        public string NameKey { get; set; }

        public ExecutorResult RelatedResult { get; set; } = ExecutorResult.Passed;

        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // The notification fires only on a real change, so assigning the current value
                // again raises nothing.
                if (value != _isChecked)
                {
                    _isChecked = value;

                    RaisePropertyChanged("IsChecked");
                }
            }
        }
    }
}
