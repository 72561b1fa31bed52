using System.Windows;
using System.Windows.Media;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    /// <summary>
    /// Class for Local Helper Functions
    /// </summary>
    public static class LocalHelper
    {
        /// <summary>
        /// Find a wpf control by its name and type
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <param name="parent">The parent control tree</param>
        /// <param name="childName">The child name</param>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            // Confirm parent is valid.
            if (parent == null) return null;

            // Stays null when no match exists, so callers get null both for an empty tree and for
            // a missing name.
            T foundChild = null;

            // Walks the visual tree only, so a child not yet in the visual tree, such as an
            // unapplied template, is not found.
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                // Search is depth-first in child order: the first match wins, even if a shallower
                // match sits in a later sibling.
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                if (!(child is T))
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child.
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // If the child's name is set for search
                    if (child is FrameworkElement frameworkElement && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }

                    // A child of type T with another name is searched further, so a match
                    // nested inside it is found.
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child.
                    if (foundChild != null) break;
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    // With no name given, the first child of type T is returned.
                    break;
                }
            }

            return foundChild;
        }
    }
}
