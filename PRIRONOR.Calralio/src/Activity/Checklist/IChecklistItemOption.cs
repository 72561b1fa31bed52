using System.ComponentModel;

namespace PRIRONOR.Calralio.Activity.Checklist
{
	/// <summary>
	/// Represents an option for checklist item like PASS/Not Done.
	/// </summary>
	public interface IChecklistItemOption : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the name of the option.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Localization key for the option name.
        /// </summary>
        string NameKey { get; }

        /// <summary>
        /// Gets a value that indicates whether the option is checked or not.
        /// </summary>
        /// <remarks>
        /// If setting IsChecked to <see langword="true"/> in client code, derived classes have to
        /// ensure that this property will return <see langword="true"/> afterwards. It is not
        /// enough to just unsubscribe from <see cref="PropertyChanged"/> temporarily.
        /// </remarks>
        bool IsChecked { get; set; }        

        /// <summary>
        /// Gets the corresponding ExecutorResult to this ChecklistItemOption.
        /// </summary>
        ExecutorResult RelatedResult { get; }
    }
}
