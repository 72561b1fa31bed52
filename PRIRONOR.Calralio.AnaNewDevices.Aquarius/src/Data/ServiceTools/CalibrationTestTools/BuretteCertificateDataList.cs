/*
 * Keeps an ordered list of BuretteCertificateData rows and forwards each operation to them:
 * building rows from records or from three blank records, filling defaults for a tool type,
 * copying from another list row by row, and exporting the rows back to records. A change in any
 * row is raised again as this list's PropertyChanged, and HasError is true when any row reports an
 * error.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Aquarius;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.CalibrationTestTools
{
    /// <summary>
    /// Represents <see cref="BuretteCertificateData"/>list
    /// </summary>
    public class BuretteCertificateDataList : ObservableObject
    {
        /// <summary>
        /// Row order matters: UpdateData(CalibrationToolType) treats rows 0, 1 and 2 as the 10, 50
        /// and 100 percent partial volumes, and GetBuretteCertificateRecords exports in this order.
        /// </summary>
        private readonly List<BuretteCertificateData> _buretteCertificateDataList = new List<BuretteCertificateData>();
        #region Properties

        /// <summary>
        /// Gets list of <see cref="BuretteCertificateData"/> 
        /// </summary>
        public List<BuretteCertificateData> List => _buretteCertificateDataList;

        /// <summary>
        /// Gets a value indicating whether data has error
        /// </summary>
        public bool HasError
        {
            get => _buretteCertificateDataList.Any(x => x.HasError);
        }
        #endregion

        #region methods
        /// <summary>
        /// Initializes data of <see cref="BuretteCertificateDataList"/> with <see cref="BuretteCertificateRecord"/> array
        /// </summary>
        /// <param name="buretteDataRecord"></param>
        public void InitializeData(BuretteCertificateRecord[] buretteDataRecord)
        {
            // Rows are appended to whatever the list already holds; each row is initialized before
            // it is subscribed and added.
            foreach (var buretteCertificateRecord in buretteDataRecord)
            {
                var data = new BuretteCertificateData();
                data.InitializeData(buretteCertificateRecord);
                data.PropertyChanged += BuretteCertificateData_PropertyChanged;
                _buretteCertificateDataList.Add(data);
            }
        }

        private void BuretteCertificateData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards under the handler's own name, so listeners above this list only see that
            // some row changed.
            RaisePropertyChanged(nameof(BuretteCertificateData_PropertyChanged));
        }

        /// <summary>
        /// Initializes data of <see cref="BuretteCertificateDataList"/>
        /// </summary>
        public void InitializeData()
        {
            // Three blank rows, matching the three partial volumes that
            // UpdateData(CalibrationToolType) fills by index.
            var buretteCertificateRecords = new BuretteCertificateRecord[]
            {
                new BuretteCertificateRecord()
                {
                    PartialVolume = string.Empty,
                    NominalValue = string.Empty,
                    MeasuredValue = string.Empty,
                    Uncertainty = string.Empty,
                },
                new BuretteCertificateRecord()
                {
                    PartialVolume = string.Empty,
                    NominalValue = string.Empty,
                    MeasuredValue = string.Empty,
                    Uncertainty = string.Empty,
                },
                new BuretteCertificateRecord()
                {
                    PartialVolume = string.Empty,
                    NominalValue = string.Empty,
                    MeasuredValue = string.Empty,
                    Uncertainty = string.Empty,
                },
            };

            InitializeData(buretteCertificateRecords);
        }

        /// <summary>
        /// Updates data in <see cref="BuretteCertificateDataList"/> based on tool type
        /// </summary>
        /// <param name="toolType"></param>
        public void UpdateData(CalibrationToolType toolType)
        {
            // Only a list of exactly three rows gets defaults; any other count leaves every row
            // unchanged. Example: ReferenceBurette10ML gives nominal values 1.0, 5.0 and 10 for
            // rows 0, 1 and 2.
            if (_buretteCertificateDataList.Count == 3)
            {
                _buretteCertificateDataList[0].UpdateData(toolType,
                    Data.ServiceTools.CalibrationTestTools.PartialVolume.TenPercent);
                _buretteCertificateDataList[1].UpdateData(toolType,
                    Data.ServiceTools.CalibrationTestTools.PartialVolume.FiftyPercent);
                _buretteCertificateDataList[2].UpdateData(toolType,
                    Data.ServiceTools.CalibrationTestTools.PartialVolume.OneHundredPrecent);
            }
        }

        /// <summary>
        /// Updates data in <see cref="BuretteCertificateDataList"/>
        /// </summary>
        /// <param name="buretteCertificateDataList"></param>
        public void UpdateData(BuretteCertificateDataList buretteCertificateDataList)
        {
            // Copies only when both lists have the same number of rows, pairing them by index;
            // otherwise nothing changes.
            if (_buretteCertificateDataList.Count == buretteCertificateDataList.List.Count)
            {
                for (var i = 0; i < _buretteCertificateDataList.Count; i++)
                {
                    _buretteCertificateDataList[i].UpdateData(buretteCertificateDataList.List[i]);
                }
            }
        }

        /// <summary>
        /// Gets <see cref="BuretteCertificateRecord"/> from <see cref="BuretteCertificateData"/> elements
        /// </summary>
        /// <returns></returns>
        public BuretteCertificateRecord[] GetBuretteCertificateRecords()
        {
            // One record per row, in list order; each row has already turned its decimal
            // separators into '.'.
            var records = new List<BuretteCertificateRecord>();
            foreach (var buretteCertificateData in this.List)
            {
                records.Add(buretteCertificateData.GetBuretteCertificateRecord());
            }
            return records.ToArray();
        }
        #endregion
    }
}
