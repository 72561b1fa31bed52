/*
 * Picks the data template for each checklist entry. A checklist whose SectionName is not
 * string.Empty gets the with-name template, and any other non-null item gets the without-name
 * template. When the item is null or the container is not a FrameworkElement, no template is
 * returned.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Activity.MultipleChecklist
{
    public class MultipleChecklistTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement element && item != null)
            {
                if (item is ISingleBaseChecklist checklist && checklist.SectionName != string.Empty)
                {
                    // FindResource throws if the resource key cannot be found from this element.
                    return element.FindResource("SingleChecklistWithNameTemplate") as DataTemplate;
                }
                return element.FindResource("SingleChecklistWithoutNameTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
