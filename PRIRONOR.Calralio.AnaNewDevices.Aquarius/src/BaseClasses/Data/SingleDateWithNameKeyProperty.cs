/*
 * Wraps a DateBaseProprerty in the single-date base property. It keeps its own reference so that
 * the wrapped property's name key can be read through PropertyNameKey.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data
{
    public class SingleDateWithNameKeyProperty : SingleDateBaseProperty
    {
        private DateBaseProprerty _property;

        public string PropertyNameKey => _property.PropertyNameKey;

        public SingleDateWithNameKeyProperty(DateBaseProprerty dateInfo)
            : base(dateInfo)
        {
            _property = dateInfo;
        }
    }
}
