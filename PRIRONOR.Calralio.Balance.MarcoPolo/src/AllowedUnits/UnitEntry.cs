/*
 * Holds one entry of a unit list, an enum value and its display name, and raises a change
 * notification whenever either of them is set.
 */
using System;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.AllowedUnits
{
    public class UnitEntry : ValidatableObservableObject
    {
        private Enum _value;
        private string _valueName;

        /// <summary>
        /// Typed as Enum, so it holds any enum boxed; the view model casts it back to Unit.
        /// </summary>
        public Enum Value
        {
            get { return _value; }
            set { _value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        public string ValueName
        {
            get { return _valueName; }
            set { _valueName = value;
                RaisePropertyChanged(() => ValueName);
            }
        }

    }
}
