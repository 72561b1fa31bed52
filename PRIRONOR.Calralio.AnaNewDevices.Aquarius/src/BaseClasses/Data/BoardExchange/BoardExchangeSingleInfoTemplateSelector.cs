/*
 * Chooses the row template for a board exchange property. Enum properties, such as the model
 * type's new value, get the enum template, and every other non-null item gets the string template.
 * Both are found as resources through the container element; without a FrameworkElement container
 * or an item, null is returned.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange
{
    public class BoardExchangeSingleInfoTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;

            if (element != null && item != null)
            {
                if (item is SingleEnumDeviceProperty)
                {
                    return element.FindResource("BoardExchangeDataPropertyEnumItemTemplate") as DataTemplate;
                }

                return element.FindResource("BoardExchangeDataPropertyStringItemTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
