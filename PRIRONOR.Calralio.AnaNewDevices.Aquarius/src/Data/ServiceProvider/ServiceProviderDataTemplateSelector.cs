/*
 * Picks the WPF item template for each service provider field: the technician field gets its own
 * template, and every other SingleStringDeviceProperty gets the general provider template.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceProvider
{
    public class ServiceProviderDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement element && item != null)
            {
                if (item is SingleStringDeviceProperty prop1)
                {
                    // FindResource searches upward from the container and throws if the key is not
                    // found.
                    return prop1.PropertyNameKey == "Aquarius:ServiceTechnician" ? element.FindResource("ServiceTechnicianItemTemplate") as DataTemplate : element.FindResource("ServiceProviderItemTemplate") as DataTemplate;
                }
            }

            // No template is chosen for a null item, for a container that is not a
            // FrameworkElement, or for any other item type.
            return null;
        }
    }
}
