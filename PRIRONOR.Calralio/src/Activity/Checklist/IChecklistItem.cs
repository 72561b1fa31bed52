namespace PRIRONOR.Calralio.Activity.Checklist
{
    /// <summary>
    /// Represents an item in a checklist.
    /// </summary>
    public interface IChecklistItem
    {
        /// <summary>
        /// Gets the index of the checklist item.
        /// </summary>
        /// <remarks>
        /// Item index contains a dot separated alphanumeric list of all indexes on the way to the
        /// item from the top level.
        /// That is '1', 'a.1', and 'i.x.2' are examples of fully-formed item indexes.
        /// </remarks>
        string Index { get; }

        /// <summary>
        /// Returns a value that identifies the checklist item.
        /// </summary>
        string Identifier { get; }        

        /// <summary>
        /// Gets the text for the checklist item.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Localization key for the item text.
        /// </summary>
        string TextKey { get; }

        /// <summary>
        /// Gets the options for a checklist item, i.e. PASS/Not done, IN/OUT, IN/NONE.
        /// </summary>
        IChecklistItemOption[] Options { get; }

        /// <summary>
        /// Gets and sets the property if the checklist entry is editable or not.
        /// </summary>
        bool IsEditable { get; set; }
    }
}
