/*
 * Chooses the item template for a module in the selection list: a checkbox template when the
 * module allows several selections, otherwise a radio-button template. Both are looked up from the
 * container's resources.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules
{
    public class SelectableModuleTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement element && item != null)
            {
                if (item is IAquariusModule module && module.IsMultipleSelectionAllowed)
                {
                    return element.FindResource("ImageCheckBoxDataTemplate") as DataTemplate;
                }
                // Any non-null item that is not a multiple-selection module, including objects
                // that are not modules, gets the radio-button template.
                return element.FindResource("ImageRadioButtonDataTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
