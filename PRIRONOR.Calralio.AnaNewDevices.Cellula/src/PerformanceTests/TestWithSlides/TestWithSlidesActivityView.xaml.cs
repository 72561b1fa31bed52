/*
 * Holds the code-behind for the slide test view and a value converter that turns a nullable
 * boolean into a visibility string.
 */
using System;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Style;
using System.Windows.Data;
using System.Globalization;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.PerformanceTests.TestWithSlides
{
    /// <summary>
    /// Interaction logic for TestWithSlidesActivityView.xaml
    /// </summary>
    public partial class TestWithSlidesActivityView : ActivityView
    {
        public TestWithSlidesActivityView()
        {
            this.InitializeComponent();
        }
    }
    /// <summary>
    /// True gives "Visible", while false or null gives "Collapsed"; a non-null value that is not a
    /// bool throws on the cast.
    /// </summary>
    public class IsResultGridVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           
            if(value!=null)
            return (bool)value? "Visible" : "Collapsed";
            return "Collapsed";

        }

        /// <summary>
        /// Conversion back throws, so bindings that use this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { throw new NotImplementedException(); }

    }

}
