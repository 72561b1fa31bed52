using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor
{
  /// <summary>
  ///  Converter. Used for showing the active instruction.
  /// </summary>
  public class SingleStateToVisibleConverter : IValueConverter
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
      // A missing state or parameter hides the element.
      if (value == null || parameter == null)
      {
        return "Collapsed";
      }

      // Both values must be boxed AnaSevenExecutorState values; a string parameter from XAML would
      // make this cast throw.
      AnaSevenExecutorState state = (AnaSevenExecutorState)value;
      AnaSevenExecutorState param = (AnaSevenExecutorState)parameter;

      // Only the element whose parameter matches the current state is shown, so one instruction
      // block is visible at a time.
      if (state == param)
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
