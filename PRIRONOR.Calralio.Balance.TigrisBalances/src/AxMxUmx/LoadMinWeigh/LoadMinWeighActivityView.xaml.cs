/*
 * Keeps the view's row-delete buttons and the view model in step, and supplies two one-way
 * converters that return strings for min-weigh range visibility and radio-button checked state. A
 * delete click only records the chosen id on the view model. The deletion itself runs when
 * DeleteMinWeighCommand executes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using DataGrid = System.Windows.Controls.DataGrid;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh
{
    /// <summary>
    /// Interaction logic for LoadMinWeighActivityView.xaml
    /// </summary>
    public partial class LoadMinWeighActivityView
    {
        public LoadMinWeighActivityView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The button's CommandParameter must hold a boxed int, or the casts throw. The id is
        /// copied to MinWeighIdToDelete only when the list holds an entry with that id. If there is
        /// no match or the list is null, the previous value stays.
        /// </summary>
        private void ButtonDeleteMinWeigh_OnClick(object sender, RoutedEventArgs e)
        {
            var button = (Button) sender;
            var viewModel = (LoadMinWeighActivityViewModel) DataContext;

            if (viewModel.MinWeighDataList != null &&
                viewModel.MinWeighDataList.Any(o => o.Id == (int)button.CommandParameter))
            {
   
                viewModel.MinWeighIdToDelete = (int) button.CommandParameter;
            }
        }
    }

    public class MinWeighRangeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                // The parameter must be an int-parsable string, the row's range number. For
                // example, value 2 with parameter "2" gives "Visible", while value 1 with
                // parameter "2" gives "Hidden".
                if ((int)value >= int.Parse((string) parameter))
                {
                    return "Visible";
                }
            }

            // A null value or a null parameter also falls through to "Hidden".
            return "Hidden";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class MinWeighBooleanToRadioButtonIsCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value yields "False", the same as false.
            if (value != null && (bool) value)
            {
                return "True";
            }

            return "False";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
