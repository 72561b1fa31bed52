using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    /// <summary>
    /// Represents burette data containing burette certificate and reference burette data
    /// </summary>
    public class BuretteData : ObservableObject
    {
        private ReferenceBuretteData _referenceBuretteData = new ReferenceBuretteData();
        private BuretteCertificateDataList _buretteCertificateDataList = new BuretteCertificateDataList();

        /// <summary>
        /// Initializes <see cref="BuretteData"/>
        /// </summary>
        public BuretteData()
        {
            // Both children are created with the field initialisers, so subscribing here covers
            // every change for the lifetime of this object.
            _referenceBuretteData.PropertyChanged += Data_PropertyChanged;
            _buretteCertificateDataList.PropertyChanged += Data_PropertyChanged;
        }

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Data_PropertyChanged));
        }

        #region Properties
        /// <summary>
        /// Gets <see cref="ReferenceBuretteData"/>
        /// </summary>
        public ReferenceBuretteData ReferenceBuretteData => _referenceBuretteData;

        /// <summary>
        /// Gets <see cref="BuretteCertificateDataList"/>
        /// </summary>
        public BuretteCertificateDataList BuretteCertificateDataList => _buretteCertificateDataList;

        /// <summary>
        /// Gets a value indicating if this object has an error
        /// </summary>
        public bool HasError
        {
            get
            {
                return ReferenceBuretteData.HasError || BuretteCertificateDataList.HasError;
            }
        }

        /// <summary>
        /// Gets tool type
        /// </summary>
        public CalibrationToolType ToolType { get; private set; }

        #endregion

        #region IsSelected
        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                }
            }
        }
        #endregion
        /// <summary>
        /// Initializes burette data with <see cref="BuretteDataRecord"/>
        /// </summary>
        /// <param name="buretteDataRecord"></param>
        public void InitializeData(BuretteDataRecord buretteDataRecord)
        {
            // The stored volume text must be exactly "10", "5" or "2". Any other value leaves
            // ToolType at the enum default.
            switch (buretteDataRecord.ReferenceBuretteRecord.Volume)
            {
                case "10":
                    this.ToolType = CalibrationToolType.ReferenceBurette10ML;
                    break;
                case "5":
                    this.ToolType = CalibrationToolType.ReferenceBurette5ML;
                    break;
                case "2":
                    this.ToolType = CalibrationToolType.ReferenceBurette2ML;
                    break;
            }
            _referenceBuretteData.InitializeData(buretteDataRecord.ReferenceBuretteRecord);
            _buretteCertificateDataList.InitializeData(buretteDataRecord.BuretteCertificateRecord);
        }

        /// <summary>
        /// Initializes burette data 
        /// </summary>
        public void InitializeData()
        {
            _referenceBuretteData.InitializeData();
            _buretteCertificateDataList.InitializeData();
        }

        /// <summary>
        /// Updates burette data based on tool type
        /// </summary>
        /// <param name="toolType"></param>
        public void UpdateData(CalibrationToolType toolType)
        {
            _referenceBuretteData.UpdateData(toolType);
            _buretteCertificateDataList.UpdateData(toolType);
        }

        /// <summary>
        /// Updates burette data with <see cref="BuretteData"/> object
        /// </summary>
        /// <param name="buretteData"></param>
        public void UpdateData(BuretteData buretteData)
        {
            _referenceBuretteData.UpdateData(buretteData.ReferenceBuretteData);
            _buretteCertificateDataList.UpdateData(buretteData.BuretteCertificateDataList);
        }

        /// <summary>
        /// Gets <see cref="BuretteDataRecord"/>
        /// </summary>
        /// <returns></returns>
        public BuretteDataRecord GetBuretteDataRecord()
        {
            return new BuretteDataRecord()
            {
                ReferenceBuretteRecord = _referenceBuretteData.GetReferenceBuretteRecord(),
                BuretteCertificateRecord = _buretteCertificateDataList.GetBuretteCertificateRecords()
            };
        }
    }
}
