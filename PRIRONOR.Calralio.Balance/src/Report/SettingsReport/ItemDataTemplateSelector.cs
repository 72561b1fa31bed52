/*
 * Picks the row template for a settings item: an item with at least one value option gets the
 * combo-box template from resources, and any other item, including a null one, gets the text-box
 * template.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.Report.SettingsReport
{
    public class ItemDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = (FrameworkElement)container;
            var sectionInfo = (SettingsItemViewModel)item;
            if (sectionInfo != null && sectionInfo.ValueOptions?.Any() == true)
            {
                    return element.FindResource("ComboBoxItemTemplate") as DataTemplate;
            }
            return element.FindResource("TextBoxItemTemplate") as DataTemplate;
        }
    }
}
