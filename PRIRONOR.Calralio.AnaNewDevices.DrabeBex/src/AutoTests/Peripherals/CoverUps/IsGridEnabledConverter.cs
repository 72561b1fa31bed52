/*
 * One-way WPF converters for the cover-up view. They turn the activity state into an enabled
 * string ("true"/"false") and a visibility string ("Visible"/"Collapsed"), and turn a nullable
 * pass flag into localized Passed or Failed text. ConvertBack throws in all three.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.CoverUps
{
    public class IsGridEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "false";
            }
            var v = (CoverUpsTestState)value;
            // Enabled only in ReadyState and CoverUpTestFailedState; the started, running and
            // reset states, and a null value, give "false".
            if (v == CoverUpsTestState.ReadyState || v == CoverUpsTestState.CoverUpTestFailedState)
            {
                return "true";
            }
            return "false";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class IsGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "Collapsed";
            }
            var v = (CoverUpsTestState)value;
            // Visible in every state except ResetMechanicsState; a null value gives "Collapsed".
            if (v != CoverUpsTestState.ResetMechanicsState)
            {
                return "Visible";
            }
            return "Collapsed";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class BoolToPassFailedTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // A null value gives the literal "false", not the localized Failed text.
                return "false";
            }
            // True gives Passed and false gives Failed.
            var v = (bool?)value;
            if (v == true)
            {
                {
                    return Properties.DrabeBexText.Passed;
                }
            }
            return Properties.DrabeBexText.Failed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
