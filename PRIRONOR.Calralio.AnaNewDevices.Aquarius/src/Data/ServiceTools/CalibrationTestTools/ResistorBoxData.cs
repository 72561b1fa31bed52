/*
 * Pairs a `ResistorBoxMainData` with a selection flag used in lists, and forwards initialization,
 * updates, record export and error state to it. The constructor subscribes to the inner data, so
 * its changes are re-raised from creation onward.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public class ResistorBoxData : ObservableObject
    {
        private bool _isSelected;

        private ResistorBoxMainData _resistorBoxMainData = new ResistorBoxMainData();

        public ResistorBoxMainData ResistorBoxMainData
        {
            get { return _resistorBoxMainData; }
        }

        public bool HasError
        {
            get { return ResistorBoxMainData.HasError; }
        }

        /// <summary>
        /// Raises a change only when the value actually differs.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        public ResistorBoxData()
        {
            _resistorBoxMainData.PropertyChanged += Data_PropertyChanged;
        }

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Data_PropertyChanged");
        }

        public void InitializeData(ResistorBoxDataRecord resistorBoxDataRecord)
        {
            _resistorBoxMainData.InitializeData(resistorBoxDataRecord.ResistorBoxRecord);
        }

        public void InitializeData()
        {
            _resistorBoxMainData.InitializeData();
        }

        public void UpdateData()
        {
            _resistorBoxMainData.UpdateData();
        }

        /// <summary>
        /// Copies only the other box's main data; this object's selection flag is left as it is.
        /// </summary>
        public void UpdateData(ResistorBoxData resistorBoxData)
        {
            _resistorBoxMainData.UpdateData(resistorBoxData.ResistorBoxMainData);
        }

        /// <summary>
        /// The exported record holds only the main data; the selection flag is not saved.
        /// </summary>
        public ResistorBoxDataRecord GetResistorBoxDataRecord()
        {
            ResistorBoxDataRecord resistorBoxDataRecord = new ResistorBoxDataRecord()
            {
                ResistorBoxRecord = _resistorBoxMainData.GetResistorBoxRecord()
            };

            return resistorBoxDataRecord;
        }
    }
}
