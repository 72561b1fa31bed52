/*
 * Picks WPF templates and button visibility for tables with removable wavelength values. The
 * header selector decides by the data context of the container's templated parent, and the item
 * selector decides by the item's runtime type. Both look up their resource starting from the
 * container, and both return null when there is no FrameworkElement. The converter asks the bound
 * table whether a value may be removed.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    using global::System;
    using global::System.Windows;
    using global::System.Windows.Controls;
    using global::System.Windows.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData;

    public class RemovableTableValuesHeaderTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element!= null)
            {
                FrameworkElement templateParent = element.TemplatedParent as FrameworkElement;
                if (templateParent != null)
                {
                    // Photometric accuracy tables get their own header, and every other data
                    // context, including null, gets the simple header.
                    if (templateParent.DataContext is PhotometricAccuracyBaseValues)
                    {
                        return element.FindResource("RemovablePhotometricTableValuesHeaderTemplate") as DataTemplate;
                    }

                    return element.FindResource("SimpleRemovableTableValuesHeaderTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }

    public class RemovableTableValuesItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null && item != null)
            {
                // Photometric wavelength items get the photometric item template, and any other
                // non-null item gets the general removable item template.
                if(item is SinglePhotometricWavelengthValueProperty)
                {
                    return element.FindResource("RemovablePhotometricTableValuesItemTemplate") as DataTemplate;
                }

                return element.FindResource("RemovableTableValuesItemTemplate") as DataTemplate;
            }
            return null;
        }
    }

    public class RemoveWavelengthButtonVisibilityConverter : IMultiValueConverter
    {
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            global::System.Globalization.CultureInfo culture)
        {
            // Exactly three bound values are required. values[0] must be the string naming the
            // value and values[1] the ReferenceTableWithRemovableValues, or the casts throw.
            if(values.Length != 3)
            {
                throw new ArgumentException();
            }

            var param = (ReferenceTableWithRemovableValues)values[1];

            var type = (string)values[0];

            // Hidden rather than Collapsed, so the button keeps its layout space when removal is
            // not allowed.
            return (param).CanRemoveWavelength(type) == true ? Visibility.Visible : Visibility.Hidden;
        }

        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            global::System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
