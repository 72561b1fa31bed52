using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;

namespace PRIRONOR.Calralio.Style.Converter
{
    /// <summary>
    /// Turns an enum value into the text of its <see cref="DisplayAttribute"/>. The parameter names
    /// the attribute's text to read ("Name", "ShortName", "Description", ...); without one the Name
    /// is read. A value without the attribute or the text gives its plain name. Reports and lists
    /// call it directly, so it needs no WPF.
    /// </summary>
    public class EnumToDisplayAttributeConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var enumType = targetType != null && targetType.IsEnum ? targetType : value.GetType();
            var memberName = Enum.GetName(enumType, value);
            var display = memberName == null ? null : enumType.GetField(memberName).GetCustomAttribute<DisplayAttribute>();
            if (display == null)
            {
                return memberName ?? value.ToString();
            }

            var getText = typeof(DisplayAttribute).GetMethod("Get" + (parameter as string ?? "Name"), Type.EmptyTypes);
            return getText?.Invoke(display, null) as string ?? memberName;
        }
    }
}
