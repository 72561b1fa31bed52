/*
 * A XAML markup extension that returns the member names of the enum type in Type, each replaced by
 * its entry in the Text resources, in the order Enum.GetNames gives them.
 */
using PRIRONOR.Calralio.Balance.Properties;
using System;
using System.Windows.Markup;

namespace PRIRONOR.Calralio.Balance.Weighing
{

    public class EnumerateExtension : MarkupExtension
    {
        public Type Type { get; set; }

        public EnumerateExtension(Type type)
        {
            this.Type = type;
        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            string[] names = Enum.GetNames(Type);
            string[] localizedNames = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // The enum member name is used as the resource key; a name with no resource entry
                // leaves null in its slot.
                localizedNames[i] = Text.ResourceManager.GetString(names[i]);
            }
            return localizedNames;
        }
    }
}
