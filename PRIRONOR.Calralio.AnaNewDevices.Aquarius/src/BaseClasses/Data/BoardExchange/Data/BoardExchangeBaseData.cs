/*
 * Holds two exchange lists, serial number first and model type second, each wrapping a
 * BoardExchangeData built from the properties passed in. Unsaved-data, error and validity flags
 * are aggregated over both lists. Their change events are forwarded as one notification, and their
 * values are written to the record.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public abstract class BoardExchangeBaseData : ObservableObject, IBoardExchangeBaseData
    {
        private List<IBoardExchangeDevicePropertyList> _propertiesList;

        public bool HasUnsavedData
        {
            // True if either list has an unsaved property.
            get { return PropertiesList.Any(property => property.HasUnsavedData); }
        }

        public bool HasErrors
        {
            get { return PropertiesList.Any(property => property.HasErrors); }
        }

        public IReadOnlyList<IDevicePropertiesBaseList> PropertiesList
        {
            get { return _propertiesList; }
        }

        public bool IsInitialDataValid
        {
            // Valid only if both lists report valid initial data.
            get { return _propertiesList.All(property => property.IsInitialDataValid); }
        }

        public BoardExchangeBaseData(IBoardExchangeSerialNumberBaseProperties boardExchangeSerialNumberProperties,
            IBoardExchangeTypeBaseProperties boardExchangeTypeProperties)
        {
            var serialNumberData = new BoardExchangeData(boardExchangeSerialNumberProperties);
            var typeData = new BoardExchangeData(boardExchangeTypeProperties);

            // This order decides the order of rows and of record parameters within each value
            // kind.
            _propertiesList = new List<IBoardExchangeDevicePropertyList>
            {
                new BoardExchangeDevicePropertyList(serialNumberData),
                new BoardExchangeDevicePropertyList(typeData)
            };

            foreach (var item in _propertiesList)
            {
                item.PropertyChanged += Data_PropertyChanged;
            }
        }

        private void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Data_PropertyChanged");
        }

        public void AddResultsToRecord(FormattedResult formattedResult)
        {
            // Parameters are grouped by kind, with serial number before type in each group: DSM
            // serial, DSM type, actual serial, actual type, factory serial, factory type.
            string[] propertyNames = { "DsmValue", "ActualValue", "FactoryValue" };

            foreach (var name in propertyNames)
            {
                foreach (var item in _propertiesList)
                {
                    var data = item.BoardExchangeData;

                    // The property is looked up by name on the runtime type, so a data type
                    // without such a property yields null through ?. and is skipped. The value
                    // written is each property's NewValue, meaning its current value.
                    var singleDeviceProperty = data
                        .GetType()
                        .GetProperty(name)?
                        .GetValue(data) as SingleStringBaseDeviceProperty;

                    if (singleDeviceProperty != null)
                    {
                        formattedResult.AppendParameter(new TranslatableParameter
                        {
                            Key = singleDeviceProperty.PropertyNameKey,
                            Value = singleDeviceProperty.NewValue
                        });
                    }
                }
            }
        }
    }
}
