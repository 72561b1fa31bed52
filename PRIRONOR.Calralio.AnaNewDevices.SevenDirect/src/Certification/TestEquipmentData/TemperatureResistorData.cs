/*
 * Holds ten temperature calibration resistors, five NTC 30 kΩ points and five Pt1000 points from 0
 * °C to 100 °C, as a table of editable entries. InitializeData builds a fixed array of defaults
 * and a list of entries made from copies of them, so edits never alter the defaults.
 * InitializeWithDefaultValues writes the defaults back into the entries by index.
 * InitializeWithNewValues fills the entries from records matched by designation. Both need the two
 * arrays to stay in the same order and length.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData
{
    public class TemperatureResistorData : TestEquipmentBaseData
    {
        #region Fields

        /// <summary>
        /// Entries exposed through TestEquipmentInfo; null until InitializeData has run.
        /// InitializeWithNewValues checks for null here, but InitializeWithDefaultValues does not.
        /// </summary>
        private IReadOnlyList<SingleTestEquipmentStringProperty> _testEquipmentInfo;

        /// <summary>
        /// Reference values; entry i of this array feeds entry i of _testEquipmentInfo.
        /// </summary>
        private TemperatureResistorInfo[] _testEquipmentInfoDefaultValues;

        #endregion

        #region Properties

        public override string TableTitle => AnaSevenText.MeterCalibrationKit;

        public override IEnumerable<SingleTestEquipmentStringProperty> TestEquipmentInfo => _testEquipmentInfo;

        #endregion

        #region Method Implementations

        protected override void InitializeData()
        {
            // In every default the nominal and certified strings are equal, and all values are in
            // kΩ. NTC points allow a deviation of 1 kΩ, so the 25 °C point at 30.0000 accepts 29
            // to 31. Pt1000 points allow 0.01 kΩ, so the 0 °C point at 1.000000 accepts 0.99 to
            // 1.01.
            _testEquipmentInfoDefaultValues = new TemperatureResistorInfo[]
            {
                    new TemperatureResistorInfo(
                        "NTC 30 kΩ, 0 °C",
                        "94.9800",
                        "94.9800",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        1,
                        4),
                    new TemperatureResistorInfo(
                        "NTC 30 kΩ, 25 °C",
                        "30.0000",
                        "30.0000",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        1,
                        4),
                    new TemperatureResistorInfo(
                        "NTC 30 kΩ, 50 °C",
                        "10.96900",
                        "10.96900",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        1,
                        5),
                    new TemperatureResistorInfo(
                        "NTC 30 kΩ, 75 °C",
                        "4.52800",
                        "4.52800",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        1,
                        5),
                    new TemperatureResistorInfo(
                        "NTC 30 kΩ, 100 °C",
                        "2.07000",
                        "2.07000",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        1,
                        5),
                    new TemperatureResistorInfo(
                        "Pt1000, 0 °C",
                        "1.000000",
                        "1.000000",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        0.01m,
                        6),
                    new TemperatureResistorInfo(
                        "Pt1000, 25 °C",
                        "1.097350",
                        "1.097350",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        0.01m,
                        6),
                    new TemperatureResistorInfo(
                        "Pt1000, 50 °C",
                        "1.193970",
                        "1.193970",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        0.01m,
                        6),
                    new TemperatureResistorInfo(
                        "Pt1000, 75 °C",
                        "1.289870",
                        "1.289870",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        0.01m,
                        6),
                    new TemperatureResistorInfo(
                        "Pt1000, 100 °C",
                        "1.385060",
                        "1.385060",
                        EServiceResistorUnit.eServiceResistorUnit_kOhm,
                        0.01m,
                        6),
            };

            // Ten wrappers over fresh copies, one per default. Adding a default means adding a
            // line here too, or the index loop in InitializeWithDefaultValues would skip it.
            _testEquipmentInfo = new SingleTestEquipmentStringProperty[]
            {
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[0])),
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[1])),
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[2])),
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[3])),
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[4])),
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[5])),
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[6])),
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[7])),
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[8])),
                    new SingleTestEquipmentStringProperty(new TemperatureResistorInfo(_testEquipmentInfoDefaultValues[9])),
            };
        }

        public void InitializeWithDefaultValues()
        {
            // Parses the default strings back to decimals, writes the nominal value, certified
            // value and unit into the entry at the same index, then resets that entry.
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
            // Builds the table on first use so a record array can be applied before InitializeData
            // has run elsewhere.
            if (_testEquipmentInfo == null)
            {
                InitializeData();
            }

            // Records are used only when there is exactly one per entry. For this table, an array
            // of nine or eleven records changes nothing, and neither does null.
            if (serviceValuesRecord != null && _testEquipmentInfo != null && serviceValuesRecord.Length == _testEquipmentInfo.Count())
            {
                foreach (var info in _testEquipmentInfo)
                {
                    try
                    {
                        // Matches resistor_designation against the entry name and takes the first
                        // hit if names repeat. When none matches, First throws, the empty catch
                        // skips this entry, and the entry keeps its earlier values without being
                        // reset.
                        var record = serviceValuesRecord.First(x => x.resistor_designation == info.PropertyName);

                        ((TemperatureResistorInfo)info.Property).UpdateValues(record);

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
