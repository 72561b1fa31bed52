/*
 * Picks the display template for each information property by its runtime type: a date template,
 * an enum template, and a string template for everything else.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools
{
  #region CalibrationTestTools

  namespace CalibrationTestTools
  {
    /// <summary>
    /// Template selector for the different type of information
    /// </summary>
    public class SingleInfoTemplateSelector : DataTemplateSelector
    {
      #region Methods

      #region General methods

      public override DataTemplate SelectTemplate(object item, DependencyObject container)
      {
        // Without a FrameworkElement container, or with a null item, no resource can be looked up,
        // so null is returned; FindResource searches the element and its ancestors and throws if
        // the key is missing.
        if (container is FrameworkElement element && item != null)
        {
          if (item is SingleDateWithNameKeyProperty)
          {
            return element.FindResource("SingleDateInfoTemplate") as DataTemplate;
          }
          else if (item is SingleEnumDeviceProperty)
          {
            return element.FindResource("SingleEnumPropertyTemplate") as DataTemplate;
          }
          else
          {
            return element.FindResource("SingleStringInfoTemplate") as DataTemplate;
          }
        }

        return null;
      }

      #endregion

      #endregion
    }
  }

  #endregion
}
