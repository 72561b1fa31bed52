/*
 * Chooses the data template for workflow items in the view. Certificate items get
 * CertificateWorkflowItemTemplatePro and any other non-null item gets
 * ActivityWorkflowItemTemplatePro; both are looked up as resources starting from the container.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.WorkflowBase.WorkflowPro
{
    public class WorkflowDataTemplateProSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A container that is not a FrameworkElement, or a null item, yields null.
            // FindResource throws if the key cannot be found along the resource lookup path.
            if (container is FrameworkElement element && item != null)
            {
                if (item is CertificateWorkflowItem)
                {
                    return element.FindResource("CertificateWorkflowItemTemplatePro") as DataTemplate;
                }
                return element.FindResource("ActivityWorkflowItemTemplatePro") as DataTemplate;
            }

            return null;
        }
    }
}
