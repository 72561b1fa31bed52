/*
 * A wavelength selector limited to 198, 220 and 340 nm, with 340 as the default. The choice list
 * narrows with model compatibility, and values convert to and from decimal nanometres. Unlike the
 * other enum properties, the list is one field instance built once. UpdateEnumList therefore
 * changes the same collection that EnumList hands out. EUV compatibility adds 198 and 220 at the
 * front of the list; any other compatibility removes them after moving the default back to 340.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Certification.ReferenceMaterialData
{
    public class WavelengthEnumProperty : EnumBaseProperty
    {
        #region Fields
        /// <summary>
        /// Starts with every WavelengthEnum value.
        /// </summary>
        private ObservableCollection<Enum> _wavelengthEnumList = new ObservableCollection<Enum>(Enum.GetValues(typeof(WavelengthEnum)).Cast<Enum>().ToList());
        public override ObservableCollection<Enum> EnumList => _wavelengthEnumList;
        public string Unit => Properties.OsmanthusText.UnitNm;
        #endregion

        #region Constructor
        public WavelengthEnumProperty(string propertyName, string xmlAttributeName) : base(propertyName, WavelengthEnum.ThreeFourZero, true)
        {
            // XmlAttributeName is a getter-only override, so it can only be set here in the
            // constructor.
            XmlAttributeName = xmlAttributeName;
        }

        /// <summary>
        /// Copies only the name and XML attribute. The selection restarts at the 340 default.
        /// </summary>
        public WavelengthEnumProperty(WavelengthEnumProperty wavelengthEnumProperty) : this(wavelengthEnumProperty.PropertyName, wavelengthEnumProperty.XmlAttributeName)
        {
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Parsing is case-sensitive. A string that does not match keeps the current selection.
        /// </summary>
        public override void UpdateNewSelectedValue(string stringValue)
        {
            if (Enum.TryParse(stringValue, out WavelengthEnum wavelengthEnum))
            {
                NewSelectedValue = wavelengthEnum;
            }
        }
        public void UpdateEnumList(EModelCompatibility selectedModelCompatibility)
        {
            if (selectedModelCompatibility == EModelCompatibility.EUV)
            {
                // Insertion happens only when both entries are absent. Inserting 220 and then 198
                // at index 0 leaves the list starting 198, 220, followed by the rest.
                if (!(_wavelengthEnumList.Contains(WavelengthEnum.OneNineEight) || _wavelengthEnumList.Contains(WavelengthEnum.TwoTwoZero)))
                {
                    _wavelengthEnumList.Insert(0, WavelengthEnum.TwoTwoZero);
                    _wavelengthEnumList.Insert(0, WavelengthEnum.OneNineEight);
                }
            }
            else
            {
                // Removal happens only when both entries are present. The default is set to 340
                // and Reset runs first, so the default never names an entry that has left the
                // list.
                if (_wavelengthEnumList.Contains(WavelengthEnum.OneNineEight) && _wavelengthEnumList.Contains(WavelengthEnum.TwoTwoZero))
                {
                    UpdateDefaultValue(WavelengthEnum.ThreeFourZero);
                    Reset();
                    _wavelengthEnumList.Remove(WavelengthEnum.OneNineEight);
                    _wavelengthEnumList.Remove(WavelengthEnum.TwoTwoZero);
                }
            }
        }

        /// <summary>
        /// Accepts exact nanometre values, for example 220m selects TwoTwoZero and makes it the
        /// default. Any other number, such as 0 from a missing record value, leaves the selection
        /// unchanged. UpdateDefaultValue still runs, with whatever is currently selected.
        /// </summary>
        public void UpdateNewSelectedValueFromDecimal(decimal newValue)
        {
            if (newValue == 198)
            {
                NewSelectedValue = WavelengthEnum.OneNineEight;
            }
            else if (newValue == 220)
            {
                NewSelectedValue = WavelengthEnum.TwoTwoZero;
            }
            else if (newValue == 340)
            {
                NewSelectedValue = WavelengthEnum.ThreeFourZero;
            }

            UpdateDefaultValue(NewSelectedValue);
        }

        public override string XmlAttributeName { get; }

        /// <summary>
        /// Pairs the XML attribute name with the text value, read through StringBaseProperty.
        /// </summary>
        public KeyValuePair<string, object> XmlValue => new KeyValuePair<string, object>(XmlAttributeName, ((StringBaseProperty)this).NewValue);

        /// <summary>
        /// The reverse of UpdateNewSelectedValueFromDecimal. Any selection other than 198 or 220
        /// reports 340. The cast throws if NewSelectedValue is not a WavelengthEnum.
        /// </summary>
        public decimal DecimalValue
        {
            get
            {
                switch ((WavelengthEnum)NewSelectedValue)
                {
                    case WavelengthEnum.OneNineEight:
                        return 198;
                    case WavelengthEnum.TwoTwoZero:
                        return 220;
                    default:
                        return 340;
                }
            }
        }
        #endregion
    }
}
