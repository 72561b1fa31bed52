using System.Collections.Generic;

namespace PRIRONOR.Calralio.Shell
{
	/// <summary>
	/// A view-model that represents the menu group as a whole.
	/// </summary>
	public interface IMenuGroupViewModel
	{
		/// <summary>
		/// The localized display name of this menu group.
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// Unique name (key) as used in localization. Used to reference menu groups internally.
		/// </summary>
		string NameKey { get; }

		/// <summary>
		/// A flag telling whether this menu bar should be expanded or not.
		/// </summary>
		bool IsExpanded { get; set; }

		/// <summary>
		/// Gets a list of all menu item view-model instances.
		/// </summary>
		IEnumerable<IMenuItemViewModel> Items { get; }
	}
}
