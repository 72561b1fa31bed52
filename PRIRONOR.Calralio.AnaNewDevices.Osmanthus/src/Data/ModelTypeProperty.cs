/*
 * Model type property that offers two enum choices. Before storing a selected enum name, it
 * converts it to the device-side name found in the Osmanthus model map.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class ModelTypeProperty : EnumBaseProperty
    {
        private ObservableCollection<Enum> _osmanthusModelList =>
            new ObservableCollection<Enum>
            {
                UvVisModelList.EasyUv,
                UvVisModelList.EasyVis
            };

        public IEnumerable<UvVisModelList> Models =>
            Enum.GetValues(typeof(UvVisModelList)).Cast<UvVisModelList>().ToList();

        public override ObservableCollection<Enum> EnumList => _osmanthusModelList;

        public override string NewValue { get => base.NewValue;
            set
            {
                base.CheckValue(value);
                // Text that parses to the enum, such as "EasyUv", is stored as its mapped entry
                // from OsmanthusModelType. Any other text that passes CheckValue is stored
                // unchanged.
                base.NewValue = Enum.TryParse(value, out UvVisModelList modelType)
                    ? OsmanthusConstants.OsmanthusModelType[modelType]
                    : value;
            }
        }

        public ModelTypeProperty(string propertyName, UvVisModelList defaultValue, string currentValue) :
            base(propertyName, defaultValue, true)
        {
            // The value read from the device is kept as the current value, separate from the
            // selectable default.
            CurrentValue = currentValue;
        }

        public override void UpdateNewSelectedValue(string stringValue)
        {
            // Text that cannot be parsed leaves NewSelectedValue as it was instead of throwing.
            if (Enum.TryParse(stringValue, out UvVisModelList selectedValue))
            {
                NewSelectedValue = selectedValue;
            }
        }
    }
}
