/*
 * A selectable device property for whether a balance is connected. It offers Select, Yes and No,
 * parses incoming strings into that enum and rejects Select when a value is checked. It also keeps
 * the XML attribute name its caller passes in.
 */
using System;
using System.Collections.ObjectModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Calibration
{
    public class BalanceConnectedProperty : DeviceEnumBaseProperty
    {
        /// <summary>
        /// Each read builds a new collection, so a caller that changes the returned list does not
        /// affect later reads.
        /// </summary>
        private ObservableCollection<Enum> _compatibilityList
        {
            get
            {
                return new ObservableCollection<Enum>
                {
                    BalanceConnected.Select,
                    BalanceConnected.Yes,
                    BalanceConnected.No
                };
            }
        }

        public override ObservableCollection<Enum> EnumList
        {
            get
            {
                return _compatibilityList;
            }
        }

        public string XmlAttributeName { get; }

        public override void UpdateNewSelectedValue(string stringValue)
        {
            BalanceConnected parsedEnum;
            // Enum.TryParse accepts a member name or a numeric string; when parsing fails,
            // NewSelectedValue keeps its previous value.
            if (Enum.TryParse(stringValue, out parsedEnum))
            {
                NewSelectedValue = parsedEnum;
            }
        }

        public BalanceConnectedProperty(string propertyNameKey, string xmlAttributeName, BalanceConnected defaultSelectedValue = BalanceConnected.None)
            : base(propertyNameKey, defaultSelectedValue)
        {
            XmlAttributeName = xmlAttributeName;
        }

        protected override void CheckEnumValue(Enum value)
        {
            // Select is only a placeholder in the list, so a value still equal to it means the
            // user made no choice.
            if ((BalanceConnected)value == BalanceConnected.Select)
            {
                throw new ArgumentException("Selection is required.");
            }
        }
    }
}
