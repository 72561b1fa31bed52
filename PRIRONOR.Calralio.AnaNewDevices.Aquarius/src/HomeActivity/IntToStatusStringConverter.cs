/*
 * One-way WPF converter that turns an int holding a SystemStatus value into a localized status
 * text. Null and unmatched values both fall back to the "not performed" text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Functions;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity
{
  public class IntToStatusStringConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter,
                          CultureInfo culture)
    {
      if (value != null)
      {
        // Unboxing needs a boxed int or an enum backed by int; a value of another type, such as a
        // long, throws InvalidCastException.
        switch ((int) value)
        {
          case (int) SystemStatus.Failed:
            return AquariusText.Failed;
          case (int) SystemStatus.Passed:
            return Text.TestResultPassed;
          case (int) SystemStatus.NotTestedOrNotProceeded:
            return CommonBaseClassesText.Low;
          case (int) SystemStatus.SystemNoGo:
             return AquariusText.NotPerformed;
        }
      }

      // Reached for null and for any int that matches none of the four cases, for example 99.
      return AquariusText.NotPerformed;
    }

    public object ConvertBack(object  value, Type targetType, object parameter,
                              CultureInfo culture)
    {
      // Status text cannot be turned back into a number, so two-way bindings fail here.
      throw new NotSupportedException();
    }
  }
}
