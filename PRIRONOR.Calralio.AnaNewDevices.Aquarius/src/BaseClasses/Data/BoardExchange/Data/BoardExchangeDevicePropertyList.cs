/*
 * Adapts a BoardExchangeData to the list type the modify-multiple-data activity iterates. List is
 * the data's four properties, Name is its display name, and validity is delegated to the data.
 * Change events from each property are re-raised so the owning BoardExchangeBaseData hears them.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class BoardExchangeDevicePropertyList : DevicePropertiesBaseList, IBoardExchangeDevicePropertyList
    {
        private readonly IReadOnlyList<SingleStringBaseDeviceProperty> _propertiesList;

        private readonly IBoardExchangeData _boardExchangeData;

        public override IReadOnlyList<SingleStringBaseDeviceProperty> List
        {
            get { return _propertiesList; }
        }

        public IBoardExchangeData BoardExchangeData
        {
            get { return _boardExchangeData; }
        }

        public bool IsInitialDataValid
        {
            get { return BoardExchangeData.IsInitialDataValid; }
        }

        public BoardExchangeDevicePropertyList(BoardExchangeData boardExchangeData)
        {
            _propertiesList = boardExchangeData.Properties;
            _boardExchangeData = boardExchangeData;

            Name = boardExchangeData.PropertyName;

            foreach (var item in _propertiesList)
            {
                // One subscription per property; any edit of the four values produces a list-level
                // notification.
                item.PropertyChanged += Data_PropertyChanged;
            }
        }

        private void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Data_PropertyChanged");
        }
    }
}
