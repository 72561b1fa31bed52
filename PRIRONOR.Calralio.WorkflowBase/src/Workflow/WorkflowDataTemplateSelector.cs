/*
 * Chooses the item template from the container's resources: a CertificateWorkflowItem gets
 * "CertificateWorkflowItemTemplate" and any other item gets "ActivityWorkflowItemTemplate". With a
 * null item, or a container that is not a FrameworkElement, it returns null.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.WorkflowBase.Workflow
{
    public class WorkflowDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element != null && item != null)
            {
                if (item is PRIRONOR.Calralio.Workflow.CertificateWorkflowItem)
                {
                    return element.FindResource("CertificateWorkflowItemTemplate") as DataTemplate;
                }

                return element.FindResource("ActivityWorkflowItemTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
