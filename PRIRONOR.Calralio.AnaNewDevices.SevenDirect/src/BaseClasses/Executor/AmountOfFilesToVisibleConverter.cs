using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor
{
  /// <summary>
  /// Converter for showing the amount of Input files
  /// </summary>
  public class AmountOfFilesToVisibleConverter : IValueConverter
  {
    /// <summary>
    /// Converts a source value to a value for the binding target in the data binding engine.
    /// </summary>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used. A return value of <see cref="T:System.Windows.DependencyProperty"/>.<see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> if it is available, or else will use the default value. A return value of <see cref="T:System.Windows.Data.Binding"/>.<see cref="F:System.Windows.Data.Binding.DoNothing"/> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> or the default value.
    /// </returns>
    /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A missing count or parameter hides the element instead of throwing.
      if (value == null || parameter == null)
      {
        return "Collapsed";
      }

      // The value must be a boxed int and the parameter a string of digits; anything else throws
      // from the cast or from int.Parse.
      int v = (int)value;
      int p = int.Parse((string)parameter);

      // With no tool files every slot is hidden, whatever the parameter is.
      if (v == 0)
      {
        return "Collapsed";
      }


      // A parameter gives a slot's 1-based position: with 2 files, slots "1" and "2" are visible
      // and slot "3" is collapsed.
      if (p <= v)
      {
        return "Visible";
      }
      return "Collapsed";
    }

    /// <summary>
    /// Converts a binding target value to the source binding values.
    /// </summary>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
