/*
 * Concrete MultipleValidatablePropertyBase that hands its name and child properties straight to
 * the base.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data
{
    public class MultipleValidatableProperty : MultipleValidatablePropertyBase
    {
        public MultipleValidatableProperty(string propertyName, IReadOnlyList<IValidatableDataProperty> properties)
            : base(propertyName, properties)
        {
        }
    }
}
