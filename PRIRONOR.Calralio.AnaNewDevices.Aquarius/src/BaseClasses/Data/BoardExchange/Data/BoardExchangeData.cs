/*
 * Wraps the four device properties of one quantity, taken from its properties object at
 * construction, into the list used for reading, editing, resetting and the aggregate flags. The
 * board counts as exchanged when the factory value differs from the DSM value. In that case it
 * builds an extra preselected write that stores the entered new value at the factory address.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class BoardExchangeData : ObservableObject, IBoardExchangeData
    {
        private readonly IBoardExchangeBaseProperties _boardExchangeProperties;

        private SingleStringBaseDeviceProperty _dsmValue;
        private SingleStringBaseDeviceProperty _actualValue;
        private SingleStringBaseDeviceProperty _factoryValue;
        private SingleStringBaseDeviceProperty _newValue;

        /// <summary>
        /// Order is DSM, actual, factory, new; they are the same instances the properties object
        /// created, so edits are shared.
        /// </summary>
        private readonly List<SingleStringBaseDeviceProperty> _properties;

        public SingleStringBaseDeviceProperty DsmValue
        {
            get { return _dsmValue; }
        }

        public SingleStringBaseDeviceProperty ActualValue
        {
            get { return _actualValue; }
        }

        public SingleStringBaseDeviceProperty FactoryValue
        {
            get { return _factoryValue; }
        }

        public bool HasErrors
        {
            get { return Properties.Any(property => property.HasErrors); }
        }

        public bool HasUnsavedData
        {
            get { return Properties.Any(property => property.HasUnsavedData); }
        }

        public IReadOnlyList<SingleStringBaseDeviceProperty> Properties
        {
            get { return _properties; }
        }

        public string PropertyName { get; }

        /// <summary>
        /// Example: DSM "1001" and factory value read back as "2002" give true; both "1001" give
        /// false. The comparison is an ordinal string comparison, so null and "" count as
        /// different.
        /// </summary>
        private bool _isExchanged
        {
            get
            {
                return _factoryValue.NewValue != _dsmValue.NewValue;
            }
        }

        public bool IsInitialDataValid
        {
            get { return _boardExchangeProperties.IsInitialDataValid; }
        }

        public BoardExchangeData(IBoardExchangeBaseProperties boardExchangeProperties)
        {
            PropertyName = boardExchangeProperties.PropertyName;

            _boardExchangeProperties = boardExchangeProperties;

            _dsmValue = boardExchangeProperties.DsmValue;
            _actualValue = boardExchangeProperties.ActualValue;
            _factoryValue = boardExchangeProperties.FactoryValue;
            _newValue = boardExchangeProperties.NewValue;

            _properties = new List<SingleStringBaseDeviceProperty>
            {
                _dsmValue,
                _actualValue,
                _factoryValue,
                _newValue
            };
        }

        /// <summary>
        /// Resets all four properties, including the read-only ones.
        /// </summary>
        public virtual void Reset()
        {
            foreach (var property in Properties)
            {
                property.Reset();
            }
        }

        public SingleStringBaseDeviceProperty GetNewFactoryDevicePropertyIfExchanged()
        {
            if (_isExchanged)
            {
                // The new property takes the factory value's name key and the entered new value,
                // and writes to the factory address. It is preselected so GetPropertiesToModify
                // includes it.
                return new SingleStringDeviceProperty(
                    new BoardExchangeReadonlyStringProperty(_factoryValue.PropertyNameKey, _newValue.NewValue),
                    _factoryValue.PropertyAddress)
                {
                    Selected = true
                };
            }

            return null;
        }
    }
}
