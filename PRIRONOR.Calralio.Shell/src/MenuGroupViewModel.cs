using System.Collections.Generic;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.Shell
{
    /// <summary>
    /// The view model for a collection of activities of a single type.
    /// </summary>
    internal class MenuGroupViewModel : ObservableObject, IMenuGroupViewModel, ILocalized
    {
        /// <summary>
        /// Shared across all groups, so at most one group is expanded at any time.
        /// </summary>
        private static MenuGroupViewModel _expandedGroup;

        /// <summary>
        /// Gets the display name of group.
        /// </summary>
        /// <value> The display name of group. </value>
        public string DisplayName => LocalizationManager.Translate(NameKey);
        /// <summary>
        /// Gets the name key of group.
        /// </summary>
        /// <value> The name key of group. </value>
        public string NameKey { get; }

        public bool IsExpanded
        {
            get => _expandedGroup != null && _expandedGroup == this;
            set
            {
                // Expanding this group collapses the previously expanded one, which must be
                // notified so its binding updates.
                if (value)
                {
                    var groupToCollapse = _expandedGroup;
                    _expandedGroup = this;
                    groupToCollapse?.RaisePropertyChanged(nameof(IsExpanded));
                }
                else
                {
                    // Collapsing clears the shared field even if another group was expanded, so
                    // that group also reads as collapsed without being notified.
                    _expandedGroup = null;
                }
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Gets or sets all the <see cref="IMenuItemViewModel"/> that are part of this group.
        /// </summary>
        /// <value> An enumerable of <see cref="IMenuItemViewModel"/>. </value>
        public IEnumerable<IMenuItemViewModel> Items { get; set; }

        public MenuGroupViewModel(string nameKey)
        {
            NameKey = nameKey;
            // Registered so a language switch calls NotifyLanguageChange and the bound name is
            // re-translated.
            LocalizationManager.RegisterProperty(this);
        }

        public void NotifyLanguageChange() => RaisePropertyChanged(nameof(DisplayName));
    }
}
