/*
 * Chooses the header template for a checklist table from the DataContext of the container's
 * templated parent. A SimpleChecklistTable gets the simple header, and any other context gets the
 * header with an additional text column. Without a FrameworkElement container or a templated
 * parent, null is returned.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    public class ChecklistHeaderTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement element)
            {
                FrameworkElement parent = element.TemplatedParent as FrameworkElement;
                if (parent != null)
                {
                    if (parent.DataContext is SimpleChecklistTable)
                    {
                        // FindResource searches upward from the element, so both keys must be
                        // reachable from where the header is placed.
                        return element.FindResource("SimpleChecklistHeaderTemplate") as DataTemplate;
                    }

                    return element.FindResource("ChecklistWithAdditionalTextHeaderTemplate") as DataTemplate;
                }
            }

            return null;
        }
    }
}
