using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Activity.Checklist
{
    /// <summary>
    /// An item's identity, text key and options are fixed after construction; only IsEditable can
    /// change.
    /// </summary>
    public abstract class ChecklistItemBase : IChecklistItem
    {
        public string Index { get; }
        public string Identifier { get; }

        public bool IsEditable { get; set; }

        /// <summary>
        /// Translated on every read, so a language change shows on the next refresh.
        /// </summary>
        public string Text => LocalizationManager.Translate(TextKey);

        public string TextKey { get; }

        public IChecklistItemOption[] Options { get; }

        public ChecklistItemBase(string index, string identifier, string textKey, IChecklistItemOption[] options, bool isEditable = true)
        {
            Index = index;
            Identifier = identifier;
            TextKey = textKey;
            Options = options;
            IsEditable = isEditable;

            // The options of an item are one group: ticking one clears the others, so an item
            // holds one answer however it is ticked (on the screen, by a test's result or by N/A).
            foreach (var option in options ?? new IChecklistItemOption[0])
            {
                option.PropertyChanged += (sender, e) =>
                {
                    foreach (var other in Options)
                    {
                        if (option.IsChecked && other != option)
                        {
                            other.IsChecked = false;
                        }
                    }
                };
            }
        }
    }
}
