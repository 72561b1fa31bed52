/*
 * Represents one multimeter entry made of two parts: DigitalMultiMeterData and
 * DCVoltageAccuracyData. Every initialize, update and record call forwards to both parts, digital
 * part first, and HasError is true if either part has an error. Change events from both parts are
 * re-raised under one name, and IsSelected is a separate flag held only here.
 * GetMultiMeterDataRecord combines the two part records into one MultiMeterDataRecord, the same
 * shape that InitializeData(MultiMeterDataRecord) splits apart.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    public class MultiMeterData : ObservableObject
    {
        #region [ Private Members ]
        /// <summary>
        /// Created once with the object and never replaced, so the subscriptions made in the
        /// constructor stay valid across every InitializeData and UpdateData call.
        /// </summary>
        private DigitalMultiMeterData _digitalMultiMeterData = new DigitalMultiMeterData();
        private DCVoltageAccuracyData _dCVoltageAccuracyData = new DCVoltageAccuracyData();
        private bool _isSelected;
        #endregion

        #region [ Public Properties ]
        public DigitalMultiMeterData DigitalMultiMeterData
        {
            get { return _digitalMultiMeterData; }
        }

        public DCVoltageAccuracyData DCVoltageAccuracyData
        {
            get { return _dCVoltageAccuracyData; }
        }

        public bool HasError
        {
            get
            {
                return this.DigitalMultiMeterData.HasError || this.DCVoltageAccuracyData.HasError;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Raises a notification only on a real change. Setting the same value again is
                // silent.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    this.RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }

        #endregion

        #region [ Constructor ]
        /// <summary>
        /// Subscribes to both parts once. Their later changes reach listeners as the single
        /// "Data_PropertyChanged" notification.
        /// </summary>
        public MultiMeterData()
        {
            _digitalMultiMeterData.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);
            _dCVoltageAccuracyData.PropertyChanged += new PropertyChangedEventHandler(Data_PropertyChanged);
        }

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged("Data_PropertyChanged");
        }

        /// <summary>
        /// The record must carry both sub-records, because each part is initialized from its own
        /// one.
        /// </summary>
        public void InitializeData(MultiMeterDataRecord multiMeterDataRecord)
        {
            _digitalMultiMeterData.InitializeData(multiMeterDataRecord.MultiMeterRecord);
            _dCVoltageAccuracyData.InitializeData(multiMeterDataRecord.DcVoltageAccuracyRecord);
        }

        public void InitializeData()
        {
            _digitalMultiMeterData.InitializeData();
            _dCVoltageAccuracyData.InitializeData();
        }
        #endregion

        #region [ Methods ]
        public void UpdateData()
        {
            _digitalMultiMeterData.UpdateData();
            _dCVoltageAccuracyData.UpdateData();
        }

        /// <summary>
        /// Copies part by part from another instance. The IsSelected flag is not copied.
        /// </summary>
        public void UpdateData(MultiMeterData multiMeterData)
        {
            _digitalMultiMeterData.UpdateData(multiMeterData.DigitalMultiMeterData);
            _dCVoltageAccuracyData.UpdateData(multiMeterData.DCVoltageAccuracyData);
        }

        public MultiMeterDataRecord GetMultiMeterDataRecord()
        {
            return new MultiMeterDataRecord()
            {
                MultiMeterRecord = _digitalMultiMeterData.GetMultiMeterRecord(),
                DcVoltageAccuracyRecord = _dCVoltageAccuracyData.GetDcVoltageAccuracyRecord(),
            };
        } 
        #endregion
    }
}
