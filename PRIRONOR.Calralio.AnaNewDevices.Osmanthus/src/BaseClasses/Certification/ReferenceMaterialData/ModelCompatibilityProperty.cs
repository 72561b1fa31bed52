/*
 * An enum property whose choices are every value of EModelCompatibility, with All as the default
 * selection.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using System;
using System.Collections.ObjectModel;
using System.Linq;
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public class ModelCompatibilityProperty : EnumBaseProperty
    {
        /// <summary>
        /// Because this is expression-bodied, every read builds a new collection of all enum
        /// values. Changes made to a returned list are therefore lost.
        /// </summary>
        private ObservableCollection<Enum> _compatibilityList => new ObservableCollection<Enum>(Enum.GetValues(typeof(EModelCompatibility)).Cast<Enum>().ToList());
        public override ObservableCollection<Enum> EnumList => _compatibilityList;
        public override void UpdateNewSelectedValue(string stringValue)
        {
            // Names are matched case-sensitively by this TryParse overload. A string that does not
            // parse leaves NewSelectedValue unchanged, with no error.
            if (Enum.TryParse(stringValue, out EModelCompatibility compatibility))
            {
                NewSelectedValue = compatibility;
            }
        }
        public ModelCompatibilityProperty(string propertyName, EModelCompatibility defaultSelectedValue = EModelCompatibility.All) : base(propertyName, defaultSelectedValue, true)
        {

        }
    }
}
