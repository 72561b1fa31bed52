/*
 * Chooses the row template for a checklist item: a SimpleChecklistItem gets the simple template,
 * and every other non-null item gets the one with additional text. A null item or a container that
 * isn't a FrameworkElement gives null.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist
{
    public class ChecklistItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(container is FrameworkElement element && item != null)
            {
                if(item is SimpleChecklistItem)
                {
                    return element.FindResource("SimpleChecklistItemTemplate") as DataTemplate;
                }
                else
                {
                    return element.FindResource("ChecklistWithAdditionalTextItemTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }
}
