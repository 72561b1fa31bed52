using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.Localization;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data
{
    public class FilterPositionEnumToDisplayAttributeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts an enum value into a string by translating its display attribute.
        /// </summary>
        /// <param name="values">The input value pair consisting of the enum and the texts available to all enums 
        /// of the same type.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Throws an ArgumentOutOfRangeException if the input could not
        /// be translated into a string.
        /// </exception>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] is the enum and values[1] the per-type text table; while either binding is
            // still unset the target keeps its current value instead of failing.
            if (values[0] == null || !values[0].GetType().IsEnum || values[1] == null)
                return Binding.DoNothing;

            // Reads the DisplayAttribute from the enum field itself; a value with no named field,
            // such as a combined or undefined number, makes GetField return null here.
            var displayAttributes = values[0].GetType()
                .GetField(values[0].ToString())
                .GetCustomAttributes(false)
                .OfType<DisplayAttribute>();

            var attr = displayAttributes.FirstOrDefault();

            // The display text comes from the static ResourceManager property of the attribute's
            // ResourceType, looked up by reflection.
            var resource = attr?.ResourceType.InvokeMember("ResourceManager",
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null,
                null, new object[] {}) as ResourceManager;

            if (resource != null)
            {
                var resourceText = resource.GetString(attr.Name, Thread.CurrentThread.CurrentUICulture);
                // The cast assumes the bound enum is EDiagFilterPos; any other enum type passes
                // the IsEnum check above and fails here.
                EDiagFilterPos filterPosition = (EDiagFilterPos)values[0];
                var filterPositionEnumTexts = values[1] as IFilterPositionEnumTexts;
                string filterPositionText = string.Empty;
                // The extra label in parentheses is added only when the table has an entry for
                // this position; otherwise the display name stands alone.
                if (filterPositionEnumTexts != null && filterPositionEnumTexts.EnumTexts.ContainsKey(filterPosition))
                    filterPositionText = string.Format(" ({0})", LocalizationManager.Translate(filterPositionEnumTexts.EnumTexts[filterPosition]));

                return $"{resourceText}{filterPositionText}";
            }

            // Reached when the enum has no DisplayAttribute or its resource type offers no
            // ResourceManager.
            throw new ArgumentOutOfRangeException($"Cannot translate enum {values[0]}");
        }

        /// <exception cref="System.NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
