namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData
{
    using System;


    /// <summary>
    /// Holds a pair of nullable service dates and the defaults they reset to; subclasses supply the
    /// validation rules for each date.
    /// </summary>
    public abstract class ServiceDatesBaseInfo : ObservableObject
    {
        private DateTime? _lastServiceDate = null;
        private DateTime? _nextServiceDate = null;

        #region Properties
        public string LastServiceDatePropertyName { get; }

        public string NextServiceDatePropertyName { get; }

        public DateTime? LastServiceDateDefaultValue { get; private set; }

        public DateTime? NextServiceDateDefaultValue { get; private set; }

        /// <summary>
        /// Compares against the defaults, so a value set back to its default counts as saved; null
        /// equals null here under lifted comparison.
        /// </summary>
        public bool HasUnsavedData => (LastServiceDate != LastServiceDateDefaultValue) || (NextServiceDate != NextServiceDateDefaultValue);

        public DateTime? LastServiceDate
        {
            get
            {
                return _lastServiceDate;
            }
            set
            {
                // Validation runs before the equality check, so an invalid value throws even when
                // it equals the current one, and the field stays unchanged.
                ValidateLastServiceDate(value);
                if (_lastServiceDate != value)
                {
                    _lastServiceDate = value;
                    RaisePropertyChanged(nameof(LastServiceDate));
                }
            }
        }

        public DateTime? NextServiceDate
        {
            get
            {
                return _nextServiceDate;
            }
            set
            {
                ValidateNextServiceDate(value);
                if (_nextServiceDate != value)
                {
                    _nextServiceDate = value;
                    RaisePropertyChanged(nameof(NextServiceDate));
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates an instance of <see cref="ServiceDatesBaseInfo"/>.
        /// </summary>
        /// <param name="lastServiceDatePropertyName">Property name of LastServiceDate</param>
        /// <param name="nextServiceDatePropertyName">Property name of NextServiceDate</param>
        public ServiceDatesBaseInfo(string lastServiceDatePropertyName, string nextServiceDatePropertyName)
        {
            LastServiceDatePropertyName = lastServiceDatePropertyName;
            NextServiceDatePropertyName = nextServiceDatePropertyName;

            // And let someone else set the defaults
        }

        /// <summary>
        /// Creates an instance of <see cref="ServiceDatesBaseInfo"/>.
        /// </summary>
        public ServiceDatesBaseInfo(ServiceDatesBaseInfo serviceDatesBaseInfo) : this(serviceDatesBaseInfo.LastServiceDatePropertyName, serviceDatesBaseInfo.NextServiceDatePropertyName)
        {
        }

        /// <summary>
        /// Resets values to default.
        /// </summary>
        public void Reset()
        {
            // Writes the fields directly, so no validator runs and no property change is raised;
            // bound views will not refresh from this call alone.
            _lastServiceDate = LastServiceDateDefaultValue;
            _nextServiceDate = NextServiceDateDefaultValue;
        }

        /// <summary>
        /// Sets the init and default value and resets the value. Can be used in during activity initialization if all properties are known. The validators are not called but shall be checked before setting the values.
        /// </summary>
        protected void SetDefaultValues(DateTime? lastServiceDateDefaultValue, DateTime? nextServiceDateDefaultValue)
        {
            // Defaults are set before Reset so that Reset copies the new values rather than the
            // previous ones.
            LastServiceDateDefaultValue = lastServiceDateDefaultValue;
            NextServiceDateDefaultValue = nextServiceDateDefaultValue;
            Reset();
        }

        #region abstractMethods
        /// <summary>
        /// Implementations signal an invalid date by throwing; the setter then leaves the stored
        /// value untouched.
        /// </summary>
        protected abstract void ValidateLastServiceDate(DateTime? value);
        protected abstract void ValidateNextServiceDate(DateTime? value);
        #endregion

    }
}
