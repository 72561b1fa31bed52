/*
 * Picks the WPF data template for a checklist test entry. Calibration tests get their own
 * template, and other tests get a with-name or without-name template depending on whether Name
 * holds any non-whitespace text.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public class ChecklistTestTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item, or a container that isn't a FrameworkElement, yields null and leaves
            // WPF to its default; FindResource throws if a key is missing from the resources in
            // reach.
            if (container is FrameworkElement element && item != null)
            {
                if (item is ICalibrationChecklistTest)
                {
                    return element.FindResource("CalibrationChecklistTestDataTemplate") as DataTemplate;
                }
                else
                {
                    var checklistTest=item as IChecklistTest;
                    bool hasTestNumber=checklistTest != null && !string.IsNullOrWhiteSpace(checklistTest.Name);
                    return hasTestNumber
                        ? element.FindResource("SingleChecklistTestWithNameTemplate") as DataTemplate
                        : element.FindResource("SingleChecklistTestWithoutNameTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }
}
