/*
 * Holds one unit choice as an enum value with its display name, raising a property change for each
 * setter.
 */
using System;

namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    public class UnitEntry : ValidatableObservableObject
    {
        private Enum _value;
        private string _valueName;

        public Enum Value { get => _value; set { _value = value; RaisePropertyChanged(nameof(Value)); } }
        public string ValueName { get => _valueName; set { _valueName = value; RaisePropertyChanged(nameof(ValueName)); } }

    }
}
