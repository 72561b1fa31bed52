/*
 * One answer an item can take: Name holds the translated text and NameKey the key it came from,
 * IsChecked is the tick, and RelatedResult is the result this answer scores as.
 */
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Activity.Checklist
{
    public class ChecklistItemOption : ObservableObject, IChecklistItemOption
    {
        private string _name;
        private bool _isChecked;

        public string Name
        {
            get => _name;
            set
            {
                // Setting Name with a key stores the translation for display and keeps the key for
                // records; Name raises no change notification.
                _name = LocalizationManager.Translate(value);
                NameKey = value;
            }
        }

        public string NameKey { get; private set; }
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // The equality check keeps the exclusivity handler in ChecklistItemBase from
                // raising again when it clears an option that is already unchecked.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Defaults to Passed, so an option without an explicit result never fails the checklist.
        /// </summary>
        public ExecutorResult RelatedResult { get; set; } = ExecutorResult.Passed;

        public ChecklistItemOption()
        {

        }
    }
}
