using System.ComponentModel;

namespace PRIRONOR.Calralio.Shell
{
	/// <summary>
	/// A view-model that represents a menu item.
	/// </summary>
	public interface IMenuItemViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the type of this menu item.
		/// </summary>
		string Type { get; }

		/// <summary>
		/// Gets the localized name of this menu item used as display name.
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// A flag indicating whether this menu item is currently being executed.
		/// </summary>
		bool IsExecuting { get; }
	}
}
