using PRIRONOR.Calralio.Activity.Checklist;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation
{
    /// <seealso cref="System.Windows.Controls.DataTemplateSelector" />
    public class PreparationListTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate" /> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource needs a framework element, so other containers and null items get no
            // template.
            var element = container as FrameworkElement;
            if (element != null)
            {
                if (item != null)
                {
                    var checklistItem = item as IChecklistItem;
                    // A non-empty Index selects the indexed template; items that are not checklist
                    // items use the service tools template.
                    if (checklistItem != null && checklistItem.Index != string.Empty)
                        return element.FindResource("ChecklistWithIndexItemTemplate") as DataTemplate;

                    return element.FindResource("ServiceToolsItemTemplate") as DataTemplate;
                }
            }

            return null;
        }
    }
}
