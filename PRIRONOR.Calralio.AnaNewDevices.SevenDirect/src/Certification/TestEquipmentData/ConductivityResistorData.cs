/*
 * Holds the six conductivity calibration resistors, from 10 Ω to 1 MΩ, as a table of editable
 * entries. InitializeData builds a fixed array of defaults and a separate list of entries made
 * from copies of them, so edits to the entries never touch the defaults.
 * InitializeWithDefaultValues later writes those defaults back into the entries by index.
 * InitializeWithNewValues fills the entries from records, matching each record by its designation.
 * Both rely on the two arrays keeping the same order and length.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
    public class ConductivityResistorData : TestEquipmentBaseData
    {
        #region Fields

        /// <summary>
        /// Reference values kept apart from the displayed entries; index i here belongs to index i
        /// of _testEquipmentInfo.
        /// </summary>
        private ConductivityResistorInfo[] _testEquipmentInfoDefaultValues;

        /// <summary>
        /// Entries exposed through TestEquipmentInfo; null until InitializeData has run.
        /// </summary>
        private IReadOnlyList<SingleTestEquipmentStringProperty> _testEquipmentInfo;

        #endregion

        #region Properties

        public override string TableTitle => AnaSevenText.ConductivityCalibrationKit;

        public override IEnumerable<SingleTestEquipmentStringProperty> TestEquipmentInfo => _testEquipmentInfo;

        #endregion

        #region Method Implementations

        protected override void InitializeData()
        {
            // Each entry gives a name, nominal and certified value strings, a unit, the allowed
            // deviation from nominal and the maximum decimals. For example, the 1.5 kΩ entry has a
            // deviation of 0.1 in kΩ, so ConductivityResistorInfo accepts values from 1.4 to 1.6.
            _testEquipmentInfoDefaultValues = new ConductivityResistorInfo[]
            {
                    new ConductivityResistorInfo(
                        "Conductivity 10 Ω",
                        "10.0000",
                        "10.00000",
                        EServiceResistorUnit.eServiceResistorUnit_Ohm,
                        1,
                        5),
                    new ConductivityResistorInfo(
                        "Conductivity 150 Ω",
                        "150.000",
                        "150.0000",
                        EServiceResistorUnit.eServiceResistorUnit_Ohm,
                        1,
                        4),
                    new ConductivityResistorInfo(
                        "Conductivity 1.5 kΩ",
                        "1.50000",
                        "1.500000",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        0.1m,
                        6),
                    new ConductivityResistorInfo(
                        "Conductivity 15 kΩ",
                        "15.0000",
                        "15.00000",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        1,
                        5),
                    new ConductivityResistorInfo(
                        "Conductivity 150 kΩ",
                        "150.000",
                        "150.0000",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        1,
                        4),
                    new ConductivityResistorInfo(
                        "Conductivity 1 MΩ",
                        "1.00000",
                        "1.000000",
                        EServiceResistorUnit.eServiceResistorUnit_MOhm,
                        0.1m,
                        6),
            };

            // Each entry wraps a new copy made by the copy constructor, so the defaults above stay
            // fixed while the copies are edited.
            _testEquipmentInfo = new SingleTestEquipmentStringProperty[]
            {
                    new SingleTestEquipmentStringProperty(new ConductivityResistorInfo(_testEquipmentInfoDefaultValues[0])),
                    new SingleTestEquipmentStringProperty(new ConductivityResistorInfo(_testEquipmentInfoDefaultValues[1])),
                    new SingleTestEquipmentStringProperty(new ConductivityResistorInfo(_testEquipmentInfoDefaultValues[2])),
                    new SingleTestEquipmentStringProperty(new ConductivityResistorInfo(_testEquipmentInfoDefaultValues[3])),
                    new SingleTestEquipmentStringProperty(new ConductivityResistorInfo(_testEquipmentInfoDefaultValues[4])),
                    new SingleTestEquipmentStringProperty(new ConductivityResistorInfo(_testEquipmentInfoDefaultValues[5])),
            };
        }

        public void InitializeWithDefaultValues()
        {
            // Requires InitializeData to have run, since _testEquipmentInfo is read here without a
            // null check. The default strings are parsed back to decimals and written into the
            // entry at the same index.
            for (int i = 0; i < _testEquipmentInfo.Count; i++)
            {
                ((TestEquipmentStringInfo)_testEquipmentInfo[i].Property).UpdateValues(
                    decimal.Parse(_testEquipmentInfoDefaultValues[i].NominalValue),
                    decimal.Parse(_testEquipmentInfoDefaultValues[i].CertifiedValue),
                    _testEquipmentInfoDefaultValues[i].Unit);

                _testEquipmentInfo[i].Reset();
            }
        }

        public override void InitializeWithNewValues(ServiceValuesRecord[] serviceValuesRecord)
        {
            // Builds the table on first use so records can be applied even if InitializeData has
            // not run yet.
            if (_testEquipmentInfo == null)
            {
                InitializeData();
            }

            // Records apply only when their count equals the table size. With six entries, an
            // array of five or seven records changes nothing, and a null array is ignored.
            if (serviceValuesRecord != null && _testEquipmentInfo != null && serviceValuesRecord.Length == _testEquipmentInfo.Count())
            {
                foreach (var info in _testEquipmentInfo)
                {
                    try
                    {
                        // Takes the first record whose designation equals the entry name. If none
                        // matches, First throws, the catch skips the entry, and the entry keeps
                        // its current values without Reset being called.
                        var record = serviceValuesRecord.First(x => x.resistor_designation == info.PropertyName);

                        ((ConductivityResistorInfo)info.Property).UpdateValues(record);

                        info.Reset();
                    }
                    catch
                    {
                        // intentionally left blank
                    }
                }
            }
        }

        #endregion
    }
}
