/*
 * Builds the report tables for device certificates from stored test results. Each builder loads a
 * PdkDb file and takes its first resource. It turns each record into a row of value-and-unit cells
 * with a pass or fail text, and folds the rows into an ExecutorResult returned through an out
 * parameter. GetMeasurementResultsTables picks the builder by test type. The record-based builder
 * also copies raw record fields into a second table under InputsTestForExportKey, and
 * GetTestMeasurementResultsTable rebuilds that kind of table from XML attributes. Lookup tables
 * are properties that build a new collection on every read, so callers share no state through
 * them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Style.Converter;
using PRIRONOR.Calralio.WorkflowBase.CustomerReportXmlGenerators.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators
{
    /// <summary>
    /// The class has only static members and keeps no state between calls. Row matching across its
    /// methods depends on strings being equal character for character, so a change to a prefix, a
    /// resource text or a unit display name can silently stop rows from being exported.
    /// </summary>
    public static class SevenDirectTableHelper
    {
        #region Private members

        /// <summary>
        /// These titles must equal GetRowTitle output. For example, prefix "NTC 30 kΩ, " plus "25
        /// °C" must give Title_NTC_30_kO_25_C.
        /// </summary>
        private const string Title_0_0_mV = "0.0 mV";
        /// <summary>
        /// For PhMvInput the prefix is empty, so a row title is just the theory value text, one
        /// space, and the unit display name. This constant matches only when those pieces together
        /// give exactly this string.
        /// </summary>
        private const string Title_500_0_mV = "500.0 mV";
        /// <summary>
        /// This title is compared with the high-signal label, which is AnaSevenText.HighImpedance,
        /// a space and the merged theory value. It is not compared with a GetRowTitle result, so it
        /// depends on the resource text as well as the value formatting.
        /// </summary>
        private const string Title_High_impedance_500_0_mV = "High impedance 500.0 mV";
        /// <summary>
        /// PhTempNtc30kOhm and ConductivityTempNtc30kOhm share this title. Temperature rows take
        /// their value from FixedTemperatureDecFloat by position, and 25 sits at position 1, so
        /// only the second record of those tests can match. That holds only if the centigrade
        /// display name prints as shown here.
        /// </summary>
        private const string Title_NTC_30_kO_25_C = "NTC 30 kΩ, 25 °C";
        /// <summary>
        /// This title works like the NTC one, but with the "Pt 1000, " prefix from
        /// TableRowTitlePrefixes for TemperaturePt1000. Again only the record at position 1, which
        /// gets the fixed 25, can produce it.
        /// </summary>
        private const string Title_Pt_1000_25_C = "Pt 1000, 25 °C";
        /// <summary>
        /// ConductivityResistanceInput uses an empty prefix and the recorded theory value. Any
        /// record whose value and unit print as this text is exported, not just one at a fixed
        /// position.
        /// </summary>
        private const string Title_10_O = "10 Ω";

        /// <summary>
        /// This is the item id of the export table built in GetMeasurementResultsTablesForTests.
        /// IsTablePartOfInputsTest recognizes such tables by this text at the start of their id.
        /// </summary>
        public const string InputsTestForExportKey = "InputsTestForExport";
        /// <summary>
        /// This is the item id given to the combined table built from rows collected elsewhere. It
        /// does not start with InputsTestForExportKey, so that table is not taken for an export
        /// table.
        /// </summary>
        public const string DoNotIncludeKey = "DoNotInclude";

        public const string CertificateReportWithInputsTestFilename = "pHLabCalCertWithInputsTest.xml";
        public const string InputsTestFilenameSuffix = "WithInputsTest";

        /// <summary>
        /// These are the row titles that are copied into the inputs export table. They must match
        /// the text GetRowTitle produces, character for character.
        /// </summary>
        private static List<string> GetInputsTestRowTitle(SevenDirectTest testType)
        {
            // Each call builds a new list. For a test with no case here, such as Usp645,
            // ExecutorTest or the Inputs tests, the list is empty, so none of its rows ever reach
            // the export table.
            switch (testType)
            {
                case SevenDirectTest.PhMvInput:
                    return new List<string>(){
                        Title_0_0_mV,
                        Title_500_0_mV,
                        Title_High_impedance_500_0_mV,
                    };
                case SevenDirectTest.PhTempNtc30kOhm:
                    return new List<string>()
                    {
                        Title_NTC_30_kO_25_C,
                    };
                case SevenDirectTest.TemperaturePt1000:
                    return new List<string>()
                    {
                        Title_Pt_1000_25_C,
                    };
                case SevenDirectTest.ConductivityResistanceInput:
                    return new List<string>()
                    {
                        Title_10_O,
                    };
                case SevenDirectTest.ConductivityTempNtc30kOhm:
                    return new List<string>()
                    {
                        Title_NTC_30_kO_25_C,
                    };
                default:
                    return new List<string>();
            }
        }

        /// <summary>
        /// The returned index keys a row in the exported inputs table, with values 0 to 6 across
        /// all tests. An unknown title under PhMvInput, or any other test, gives an empty string.
        /// </summary>
        private static string GetInputsTestRowIndex(SevenDirectTest testType, string rowTitle)
        {
            // The numbers follow the same order as SensorInputTestRowTitles: 0 to 2 are the pH mV
            // points, 3 is pH NTC, 4 is Pt1000, 5 is the conductivity input and 6 is conductivity
            // NTC.
            string rowIndex = string.Empty;
            switch (testType)
            {
                case SevenDirectTest.PhMvInput:
                    // The comparison is an exact ordinal string match. A title such as "250.0 mV"
                    // matches none of the three and leaves the index empty.
                    if (rowTitle == Title_0_0_mV) rowIndex = "0";
                    else if (rowTitle == Title_500_0_mV) rowIndex = "1";
                    else if (rowTitle == Title_High_impedance_500_0_mV) rowIndex = "2";
                    break;
                // The tests from here on ignore the title and return a fixed index. Two
                // ConductivityResistanceInput records that both print as "10 Ω" would therefore
                // both get "5".
                case SevenDirectTest.PhTempNtc30kOhm:
                    rowIndex = "3";
                    break;
                case SevenDirectTest.TemperaturePt1000:
                    rowIndex = "4";
                    break;
                case SevenDirectTest.ConductivityResistanceInput:
                    rowIndex = "5";
                    break;
                case SevenDirectTest.ConductivityTempNtc30kOhm:
                    rowIndex = "6";
                    break;
            }
            return rowIndex;
        }

        /// <summary>
        /// The check is case-sensitive and exact, against the titles for this test only. The same
        /// text can count for one test and not for another.
        /// </summary>
        private static bool IsRowPartOfInputsTest(string rowTitle, SevenDirectTest testType)
        {
            // GetInputsTestRowTitle builds a new list on each call, once per table row. An empty
            // list makes the loop skip straight to false.
            foreach (string t in GetInputsTestRowTitle(testType))
            {
                if (t == rowTitle) return true;
            }
            return false;
        }

        /// <summary>
        /// There are entries only for AsFound and AsLeft. Any other section throws on lookup.
        /// </summary>
        private static Dictionary<CertificateWorkflowSection, string> SuffixForTableTitle =>
            new Dictionary<CertificateWorkflowSection, string>
            {
                {CertificateWorkflowSection.AsFound, AnaSevenText.AsFoundTableTitleSuffix},
                {CertificateWorkflowSection.AsLeft, AnaSevenText.AsLeftTableTitleSuffix}
            };
        
        /// <summary>
        /// There are nine raw columns, in record field order. Readers of this table, such as
        /// GetTestMeasurementResultsTable, rely on that order.
        /// </summary>
        private static List<string> TableColumnsForInputsTestImported => new List<string>
        {
            "theory_value",
            "theory_unit",
            "applied_value",
            "applied_unit",
            "measured_value",
            "measured_unit",
            "tolerance",
            "tolerance_unit",
            "result"
        };
        
        /// <summary>
        /// The array is parallel to SensorInputTestRowTitles and indexed by the same row position.
        /// Entries at positions 0 to 2 only hold places so that the later indexes line up.
        /// </summary>
        public static EServiceSensorTestType[] SensorInputTestTestTypes => new[]
        {
            EServiceSensorTestType.eServiceTestType_PH,       // Not used, just filler 
            EServiceSensorTestType.eServiceTestType_PH,       // Not used, just filler 
            EServiceSensorTestType.eServiceTestType_PH, // Not used, just filler
            EServiceSensorTestType.eServiceTestType_PH,
            EServiceSensorTestType.eServiceTestType_PH,
            EServiceSensorTestType.eServiceTestType_Conductivity,
            EServiceSensorTestType.eServiceTestType_Conductivity
        };

        /// <summary>
        /// This array is also parallel to SensorInputTestRowTitles, with the same placeholder rule
        /// for positions that have no temperature sensor.
        /// </summary>
        public static EServiceTemperatureType[] SensorInputTestTemperatureTypes => new[]
        {
            EServiceTemperatureType.eServiceTemperatureType_PT1000, // Not used, not for ph_mV, just filler
            EServiceTemperatureType.eServiceTemperatureType_PT1000, // Not used, not for ph_mV, just filler
            EServiceTemperatureType.eServiceTemperatureType_PT1000, // Not used, not for ph_RTC, just filler
            EServiceTemperatureType.eServiceTemperatureType_NTC30KOM,
            EServiceTemperatureType.eServiceTemperatureType_NTC30KOM,
            EServiceTemperatureType.eServiceTemperatureType_PT1000, // Not used, not for conductivity, just filler
            EServiceTemperatureType.eServiceTemperatureType_NTC30KOM
        };
        
        /// <summary>
        /// Each lookup throws KeyNotFoundException for a test with no entry here.
        /// </summary>
        private static Dictionary<SevenDirectTest, List<string>> TableColumns => new Dictionary<SevenDirectTest, List<string>>
        {
            {
                //Title = PhMv
                SevenDirectTest.PhMvInput, new List<string>
                {
                    AnaSevenText.CertifiedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            },
            {
                //Title = Ph Temp PtC30
                SevenDirectTest.PhTempNtc30kOhm, new List<string>
                {
                    AnaSevenText.ExpectedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            },
            {
                //Title = TemperaturePt1000
                SevenDirectTest.TemperaturePt1000, new List<string>
                {
                    AnaSevenText.ExpectedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            },
            {
                //Title = CondInput
                SevenDirectTest.ConductivityResistanceInput, new List<string>
                {
                    AnaSevenText.CertifiedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            },
            {
                //Title = CondPointCheck
                SevenDirectTest.ConductivityTempNtc30kOhm, new List<string>
                {
                    AnaSevenText.ExpectedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            },
            {
                //Title = Usp645
                SevenDirectTest.Usp645, new List<string>
                {
                    AnaSevenText.ExpectedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            },
            {
                //Title = Inputs
                SevenDirectTest.Inputs, new List<string>
                {
                    AnaSevenText.ExpectedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            },
            {
                //Title = InputsConductivity
                SevenDirectTest.InputsConductivity, new List<string>
                {
                    AnaSevenText.ExpectedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            },
            {
                //Title = InputsResistivity
                SevenDirectTest.InputsResistivity, new List<string>
                {
                    AnaSevenText.ExpectedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            },
            {
                //Title = FunctionalTest
                SevenDirectTest.Interface, new List<string>
                {
                    AnaSevenText.Interfaces,
                    AnaSevenText.Requirement,
                    AnaSevenText.Result
                }
            },
            {
                //Title = EmaTest
                SevenDirectTest.ExecutorTest, new List<string>
                {
                    AnaSevenText.CertifiedValue,
                    AnaSevenText.MeasuredValue,
                    AnaSevenText.MaxTolerance,
                    AnaSevenText.PassedOrFailed
                }
            }
        };

        /// <summary>
        /// Interface, Inputs, InputsConductivity and InputsResistivity have no entry here. Calling
        /// GetRowTitle with those tests throws.
        /// </summary>
        private static Dictionary<SevenDirectTest, string> TableRowTitlePrefixes => new Dictionary<SevenDirectTest, string>
        {
            {SevenDirectTest.PhMvInput, ""},
            {SevenDirectTest.PhTempNtc30kOhm, "NTC 30 kΩ, "},
            {SevenDirectTest.TemperaturePt1000, "Pt 1000, "},
            {SevenDirectTest.ConductivityResistanceInput, ""},
            {SevenDirectTest.ConductivityTempNtc30kOhm, "NTC 30 kΩ, "},
            {SevenDirectTest.Usp645, ""},
            {SevenDirectTest.ExecutorTest, ""}
        };
        
        /// <summary>
        /// GetConfigFileDataTable uses this title both as the item id and as the title of both
        /// tables it builds. A tool type with no entry here throws KeyNotFoundException before any
        /// row is written.
        /// </summary>
        public static Dictionary<EServiceTool, string> ServiceToolTableTitle => new Dictionary<EServiceTool, string>
        {
            {EServiceTool.eServiceTool_Voltmeter, AnaSevenText.CertifiedDigitalVoltmeter},
            {EServiceTool.eServiceTool_Temperature, AnaSevenText.CertifiedTemperatureResistor},
            {EServiceTool.eServiceTool_Resistance, AnaSevenText.CertifiedConductivityResistor}
        };

        /// <summary>
        /// The voltmeter entry is an empty string. The values table for a voltmeter therefore gets
        /// no title, and it is only built when the record carries table values.
        /// </summary>
        public static Dictionary<EServiceTool, string> ServiceToolAdditionalTableTitle => new Dictionary<EServiceTool, string>
        {
            {EServiceTool.eServiceTool_Voltmeter, ""},
            {EServiceTool.eServiceTool_Temperature, AnaSevenText.MeterCalibrationKit},
            {EServiceTool.eServiceTool_Resistance, AnaSevenText.ConductivityCalibrationKit}
        };
        
        /// <summary>
        /// Record i of a sensor input test gets title i from this array. There are seven positions,
        /// in the same order as indexes 0 to 6 of GetInputsTestRowIndex and as the parallel type
        /// arrays above.
        /// </summary>
        public static string[] SensorInputTestRowTitles => new[] {
            AnaSevenText.PhMvTableTitle,
            AnaSevenText.PhMvInput500mv,
            AnaSevenText.PhMvInputHighImpedance,
            AnaSevenText.PhMvTempNtc30,
            AnaSevenText.PhMvTempPt1000,
            AnaSevenText.ConductivityInputTitle,
            AnaSevenText.ConductivityTempNtc30kOhmTableTitle
        };

        /// <summary>
        /// These two titles are used only for InputsConductivity and only when exactly two records
        /// come back. Record 0 gets the input title and record 1 the NTC title.
        /// </summary>
        public static string[] SensorInputConductivityTestRowTitles => new[] {
            AnaSevenText.ConductivityInputTitle,
            AnaSevenText.ConductivityTempNtc30kOhmTableTitle
        };

        /// <summary>
        /// The interface test looks up either NotTested or the stored record result. A stored
        /// result outside these three keys throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<ETestResult, string> ChecklistResultString => new Dictionary<ETestResult, string>
        {
            {ETestResult.eTestResult_Pass, AnaSevenText.Ok},
            {ETestResult.eTestResult_Failed, AnaSevenText.NotOk},
            {ETestResult.eTestResult_NotTested, AnaSevenText.NA}
        };

        /// <summary>
        /// The interface test loops over every EInterfaceItem value and indexes this dictionary
        /// directly. Any enum member added without an entry here makes table building throw.
        /// </summary>
        public static Dictionary<EInterfaceItem, string> InterfaceTestInterfacesColumnTexts =>
            new Dictionary<EInterfaceItem, string>
            {
                {EInterfaceItem.eInterfaceItem_Display, AnaSevenText.DisplayColor},
                {EInterfaceItem.eInterfaceItem_Touch_Panel, AnaSevenText.Touchscreen},
                {EInterfaceItem.eInterfaceItem_USB, AnaSevenText.UsbPortTest},
                {EInterfaceItem.eInterfaceItem_uMix, AnaSevenText.EasyMixTest},
                {EInterfaceItem.eInterfaceItem_Beep, AnaSevenText.BeepTest},
                {EInterfaceItem.eInterfaceItem_OnOff, AnaSevenText.OnOffKey}
            };

        /// <summary>
        /// Beep and OnOff share the same requirement text. Keys must cover the same enum members as
        /// InterfaceTestInterfacesColumnTexts.
        /// </summary>
        public static Dictionary<EInterfaceItem, string> InterfaceTestRequirementColumnTexts =>
            new Dictionary<EInterfaceItem, string>
            {
                {EInterfaceItem.eInterfaceItem_Display, AnaSevenText.CorrectColorIsDisplayed},
                {EInterfaceItem.eInterfaceItem_Touch_Panel, AnaSevenText.TouchscreenTestIsSuccessful},
                {EInterfaceItem.eInterfaceItem_USB, AnaSevenText.UsbConnectionRecognized},
                {EInterfaceItem.eInterfaceItem_uMix, AnaSevenText.StirrerTestIsSuccessful},
                {EInterfaceItem.eInterfaceItem_Beep, AnaSevenText.TestIsSuccessful},
                {EInterfaceItem.eInterfaceItem_OnOff, AnaSevenText.TestIsSuccessful}
            };

        /// <summary>
        /// There is one fixed temperature per temperature-test row, in the order the rows are
        /// written.
        /// </summary>
        private static decfloat[] FixedTemperatureDecFloat =>
            new []{new decfloat(0), new decfloat(25), new decfloat(50), new decfloat(75), new decfloat(100), };

        #endregion

        #region Public methods

        /// <summary>
        /// Every branch sets the out result before returning. Callers can always read it, even when
        /// the list is empty.
        /// </summary>
        public static List<ICustomerReportItem> GetMeasurementResultsTables(SevenDirectTest testType, string resultFullPath, CertificateWorkflowSection workflowSection, out ExecutorResult result)
        {
            // Unlisted tests, ExecutorTest among them, return no tables and an Undefined result.
            switch (testType)
            {
                // These six tests come from calibration output records. Of them, only the first
                // five have inputs-test titles, so Usp645 never adds rows to the export table.
                case SevenDirectTest.PhMvInput:
                case SevenDirectTest.PhTempNtc30kOhm:
                case SevenDirectTest.TemperaturePt1000:
                case SevenDirectTest.ConductivityResistanceInput:
                case SevenDirectTest.ConductivityTempNtc30kOhm:
                case SevenDirectTest.Usp645:
                    return GetMeasurementResultsTablesForTests(testType, resultFullPath, workflowSection, out result);
                // The three Inputs variants read sensor test output records and build a single
                // table titled by position.
                case SevenDirectTest.Inputs:
                case SevenDirectTest.InputsConductivity:
                case SevenDirectTest.InputsResistivity:
                    return GetMeasurementResultsTablesForSensorInputTest(testType, resultFullPath, workflowSection, out result);
                // The interface test builds its rows from the list of interface items, not from
                // the records in the file.
                case SevenDirectTest.Interface:
                    return GetMeasurementResultsTablesForInterfaceTest(testType, resultFullPath, workflowSection, out result);
                default:
                    result = ExecutorResult.Undefined;
                    return new List<ICustomerReportItem>();
            }
        }


        /// <summary>
        /// Builds the main results table and the export table, plus a high-impedance table for pH
        /// mV only. The result is Passed only if every row, the high-impedance one included,
        /// passed. The list holds the main table, then the high table if present, then the export
        /// table if it got rows.
        /// </summary>
        public static List<ICustomerReportItem> GetMeasurementResultsTablesForTests(SevenDirectTest testType,
            string resultFullPath, CertificateWorkflowSection workflowSection, out ExecutorResult result)
        {
            // The converter reads the display name of an enum value, asked for with the parameter
            // "Name". The same call pattern gives every table title and unit name in this class.
            EnumToDisplayAttributeConverter converter = new EnumToDisplayAttributeConverter();
            
            List<ICustomerReportItem> reportItemList = new List<ICustomerReportItem>();
            
            // The display name goes through ConvertToSafeHtmlString before it is used as a title,
            // since the report output is markup.
            string tableTitle = CertificateTableHelper.ConvertToSafeHtmlString((string)converter.Convert(testType, testType.GetType(), "Name", CultureInfo.InvariantCulture));

            // The id comes from GetTableKeyString, for example "Table AsFound PhMvInput". A
            // section other than AsFound or AsLeft, or a test with no TableColumns entry, throws
            // here before anything is loaded.
            ICustomerReportItem table = TableBuilder.createTable(GetTableKeyString(ReportItemId.Table, workflowSection, testType, ""), tableTitle + " " + SuffixForTableTitle[workflowSection], TableColumns[testType]);

            // The export table always takes the display name of SevenDirectTest.Inputs, whatever
            // testType is. Export tables from different tests therefore share one title and differ
            // only in their rows.
            string tableTitleForInputsTest = CertificateTableHelper.ConvertToSafeHtmlString((string)converter.Convert(SevenDirectTest.Inputs, typeof(SevenDirectTest), "Name", CultureInfo.InvariantCulture));
            // The nine raw columns given here define the order that valuesOfInputsTest must follow
            // below.
            ICustomerReportItem tableForInputsTest = TableBuilder.createTable(InputsTestForExportKey, tableTitleForInputsTest + " " + SuffixForTableTitle[workflowSection], TableColumnsForInputsTestImported);
            
            // A first resource of any other type throws InvalidCastException. ToList makes a
            // separate list, so removing the last pH record below does not change the loaded data.
            List<CalibTestOutputRecord> resultList = ((MFCalibTestOutputRecord)PdkDbUtility.LoadPdkDb(resultFullPath).resources[0]).output_list.ToList();
            
            // Starts true so that the AND below can only clear it. An empty record list on a
            // non-pH test gives Passed with a table of header only.
            bool testPassed = true;

            // The value stays null for every test except PhMvInput. That null check later decides
            // whether the high-impedance table exists.
            CalibTestOutputRecord specialValueRecord = null;

            if (testType == SevenDirectTest.PhMvInput)
            {
                // For the pH mV test the last stored record always holds the high-impedance point.
                // It is taken out before sorting so that it does not mix into the ascending list
                // of normal points, and it is written to a separate table further down. This needs
                // at least one record; an empty list throws here.
                specialValueRecord = resultList[resultList.Count - 1];
                resultList.RemoveAt(resultList.Count - 1);
                // The remaining points are sorted by their theoretical value, so the row order
                // does not depend on the order in the stored file.
                resultList = resultList.OrderBy(x => x.theory_value.DecimalValue).ToList();
            }

            // The loop index also drives GetRowTitle. For temperature tests, record 0 is titled at
            // 0 °C, record 1 at 25, and so on in file order.
            for (int i = 0; i < resultList.Count; i++)
            {
                decfloat valueToCheck;
                ECommonUnit unitToCheck;

                // Temperature tests show the theoretical, or expected, value. The other tests show
                // the value that was actually applied.
                if (testType == SevenDirectTest.PhTempNtc30kOhm
                    || testType == SevenDirectTest.TemperaturePt1000
                    || testType == SevenDirectTest.ConductivityTempNtc30kOhm)
                {
                    valueToCheck = resultList[i].theory_value;
                    unitToCheck = resultList[i].theory_unit;
                }
                else
                {
                    valueToCheck = resultList[i].applied_value;
                    unitToCheck = resultList[i].applied_unit;
                }

                // The title always comes from the theory value, even when the value cell shows the
                // applied value. For PhMvInput a row can therefore be titled with one number and
                // show another in its first cell.
                string rowTitle = GetRowTitle(testType, resultList[i].theory_value, resultList[i].theory_unit, i);

                // The id is empty and the four cells follow the TableColumns order for the test:
                // expected or certified value, measured value, tolerance, then the Passed or
                // Failed text.
                TableBuilder.addDataRowToTable(
                    (Table) table, 
                    "", 
                    rowTitle, 
                    GetMergedValueAndUnitString(valueToCheck, unitToCheck),
                    GetMergedValueAndUnitString(resultList[i].measured_value, resultList[i].measured_unit),
                    GetMergedValueAndUnitString(resultList[i].tolerance, resultList[i].tolerance_unit),
                    resultList[i].result ? AnaSevenText.Passed : AnaSevenText.Failed);

                // Only rows whose title is in the inputs-test list for this test are copied raw
                // into the export table.
                if (IsRowPartOfInputsTest(rowTitle, testType))
                {
                    // The values go in the same order as TableColumnsForInputsTestImported. The
                    // result cell is the bool's own text, True or False, which is the exact text
                    // GetTestMeasurementResultsTable later looks for.
                    List<string> valuesOfInputsTest = new List<string>()
                    {
                        resultList[i].theory_value.ToString(), resultList[i].theory_unit.ToString(),
                        resultList[i].applied_value.ToString(), resultList[i].applied_unit.ToString(),
                        resultList[i].measured_value.ToString(), resultList[i].measured_unit.ToString(),
                        resultList[i].tolerance.ToString(), resultList[i].tolerance_unit.ToString(),
                        resultList[i].result.ToString(),
                    };
                    // The row key is the index from GetInputsTestRowIndex and the label is empty.
                    // For example, a PhTempNtc30kOhm row titled "NTC 30 kΩ, 25 °C" gets key "3".
                    TableBuilder.addDataRowToTable(
                        (Table) tableForInputsTest, 
                        GetInputsTestRowIndex(testType, rowTitle),
                        "",
                        valuesOfInputsTest);
                }

                // A single failed row fails the whole test.
                testPassed &= resultList[i].result;
            }

            // The main table is added even when it has no rows, so every call returns at least one
            // item.
            reportItemList.Add(table);

            /* High impedance value, only for pH: additional table with the last record */
            if (specialValueRecord != null)
            {
                // The misc text "High" gives ids such as "Table AsLeft PhMvInputHigh", which keeps
                // them apart from the main table. The empty title makes the table read as a
                // continuation of the one above.
                ICustomerReportItem highSignalTable = TableBuilder.createTable(GetTableKeyString(ReportItemId.Table, workflowSection, testType, "High"), "", TableColumns[testType]);
                // The label uses the theory value, while the first data cell holds the applied
                // value.
                string strTextHighSignal = AnaSevenText.HighImpedance + " " +
                                            GetMergedValueAndUnitString(specialValueRecord.theory_value, specialValueRecord.theory_unit);

                // Here the result cell holds the bool's own text, True or False, not the
                // AnaSevenText pass or fail words used in the main table.
                TableBuilder.addDataRowToTable(
                    (Table) highSignalTable,
                    "",
                    strTextHighSignal,
                    GetMergedValueAndUnitString(specialValueRecord.applied_value, specialValueRecord.applied_unit),
                    GetMergedValueAndUnitString(specialValueRecord.measured_value, specialValueRecord.measured_unit),
                    GetMergedValueAndUnitString(specialValueRecord.tolerance, specialValueRecord.tolerance_unit),
                    specialValueRecord.result.ToString());
                // A failed high-impedance point fails the whole pH mV test, the same as any normal
                // row.
                testPassed &= specialValueRecord.result;

                // The high table goes after the main table, so the report shows it directly below.
                reportItemList.Add(highSignalTable);

                // The title here is built from the merged value and unit text. It matches the
                // inputs-test title "High impedance 500.0 mV" only when that text comes out
                // exactly the same, so whether this row is exported depends on how the value is
                // formatted.
                if (IsRowPartOfInputsTest(strTextHighSignal, testType))
                {
                    // Same field order as in the main loop, so readers of the export table see the
                    // same nine columns.
                    List<string> valuesOfInputsTest = new List<string>()
                    {
                        specialValueRecord.theory_value.ToString(), specialValueRecord.theory_unit.ToString(),
                        specialValueRecord.applied_value.ToString(), specialValueRecord.applied_unit.ToString(),
                        specialValueRecord.measured_value.ToString(), specialValueRecord.measured_unit.ToString(),
                        specialValueRecord.tolerance.ToString(), specialValueRecord.tolerance_unit.ToString(),
                        specialValueRecord.result.ToString(),
                    };
                    // Unlike rows from the main loop, this export row carries the high-signal text
                    // as its label. When it matches, its key is "2".
                    TableBuilder.addDataRowToTable(
                        (Table) tableForInputsTest, 
                        GetInputsTestRowIndex(testType, strTextHighSignal),
                        strTextHighSignal, 
                        valuesOfInputsTest);
                }
            }

            // The inputs test table counts as having rows only when it holds more than one child.
            // The header presumably makes up the first child, so a table with just a header is
            // left out of the report.
            if (tableForInputsTest.getNoOfChildren() > 1)
            {
                // The export table is added last, after the main table and any high-impedance
                // table.
                reportItemList.Add(tableForInputsTest);
            }

            // The out value is only ever Passed or Failed here; this method never returns
            // Undefined.
            result = testPassed ? ExecutorResult.Passed : ExecutorResult.Failed;
            return reportItemList;
        }

        /// <summary>
        /// Builds one table with id "SensorInputTest". Its title carries no section suffix, unlike
        /// the other measurement tables. Every record adds a row, and any failed record fails the
        /// whole result.
        /// </summary>
        public static List<ICustomerReportItem> GetMeasurementResultsTablesForSensorInputTest(SevenDirectTest testType,
            string resultFullPath, CertificateWorkflowSection workflowSection, out ExecutorResult result)
        {
            EnumToDisplayAttributeConverter converter = new EnumToDisplayAttributeConverter();
            
            List<ICustomerReportItem> reportItemList = new List<ICustomerReportItem>();
            
            string tableTitle = CertificateTableHelper.ConvertToSafeHtmlString((string)converter.Convert(testType, testType.GetType(), "Name", CultureInfo.InvariantCulture));

            // A testType with no TableColumns entry throws KeyNotFoundException here.
            var table = TableBuilder.createTable("SensorInputTest", tableTitle, TableColumns[testType]);

            // A first resource that is not MFSensorTestOutputRecord throws InvalidCastException.
            List<SensorTestOutputRecord> resultList = ((MFSensorTestOutputRecord) PdkDbUtility.LoadPdkDb(resultFullPath).resources[0]).output_list.ToList();

            bool testPassed = true;

            for (int i = 0; i < resultList.Count; i++)
            {
                // Titles are taken by position. More than seven records runs past
                // SensorInputTestRowTitles and throws.
                string valName = SensorInputTestRowTitles[i];
                // A conductivity-only device yields exactly two records, and those use the two
                // conductivity titles. With any other count the full seven-title list is used,
                // even for InputsConductivity.
                if (testType == SevenDirectTest.InputsConductivity && resultList.Count == 2)
                {
                    // For a two-record conductivity device, for example, record 0 gets
                    // ConductivityInputTitle and record 1 gets
                    // ConductivityTempNtc30kOhmTableTitle, instead of the first two pH titles.
                    valName = SensorInputConductivityTestRowTitles[i];
                }
                // The first cell here is the theory value, not the applied one, and rows have an
                // empty id.
                TableBuilder.addDataRowToTable(
                    (Table) table, 
                    "", 
                    valName, 
                    GetMergedValueAndUnitString(resultList[i].theory_value, resultList[i].theory_unit),
                    GetMergedValueAndUnitString(resultList[i].measured_value, resultList[i].measured_unit),
                    GetMergedValueAndUnitString(resultList[i].tolerance, resultList[i].tolerance_unit),
                    resultList[i].result ? AnaSevenText.Passed : AnaSevenText.Failed);
                testPassed &= resultList[i].result;
            }

            reportItemList.Add(table);

            result = testPassed ? ExecutorResult.Passed : ExecutorResult.Failed;
            return reportItemList;
        }

        /// <summary>
        /// Gathers rows built elsewhere into one table with the nine raw columns. They keep the
        /// order of the input list. Only AsFound and AsLeft are accepted, since the title suffix
        /// lookup throws for any other section.
        /// </summary>
        public static ICustomerReportItem GetMeasurementResultsTablesForSensorInputTest(List<ICustomerReportItem> inputsTestRowItems, CertificateWorkflowSection workflowSection)
        {
            string tableTitleForInputsTest = CertificateTableHelper.ConvertToSafeHtmlString((string)new EnumToDisplayAttributeConverter().Convert(SevenDirectTest.Inputs, typeof(SevenDirectTest), "Name", CultureInfo.InvariantCulture));
            // The result goes under DoNotIncludeKey rather than the export key, so
            // IsTablePartOfInputsTest does not treat it as an export table.
            ICustomerReportItem tableForInputsTest = TableBuilder.createTable(DoNotIncludeKey, tableTitleForInputsTest+ " " + SuffixForTableTitle[workflowSection], TableColumnsForInputsTestImported);

            foreach (ICustomerReportItem inputsTestReportItem in inputsTestRowItems)
            {
                ICustomerReportItem childItem = inputsTestReportItem;
                // addChild takes its argument by ref, and a foreach iteration variable is
                // read-only in C#, so each item is first copied into a local.
                tableForInputsTest.addChild(ref childItem);
            }

            return tableForInputsTest;
        }

        /// <summary>
        /// Writes one row per EInterfaceItem, in enum order, whether or not a record exists. A
        /// missing or NotTested item shows NA and does not affect the result; only a stored failure
        /// fails the test.
        /// </summary>
        public static List<ICustomerReportItem> GetMeasurementResultsTablesForInterfaceTest(SevenDirectTest testType, string resultFullPath, CertificateWorkflowSection workflowSection, out ExecutorResult result)
        {
            EnumToDisplayAttributeConverter converter = new EnumToDisplayAttributeConverter();

            List<ICustomerReportItem> reportItemList = new List<ICustomerReportItem>();

            string tableTitle = CertificateTableHelper.ConvertToSafeHtmlString((string)converter.Convert(testType, testType.GetType(), "Name", CultureInfo.InvariantCulture));
            // The table id is the fixed text "InterfaceTest". The workflow section plays no part
            // in it or in the title.
            var table = TableBuilder.createTable("InterfaceTest", tableTitle, TableColumns[testType]);
            
            // This method reads result_list rather than output_list, and a first resource that is
            // not MFInterfaceTestRecord throws InvalidCastException.
            List<InterfaceTestRecord> resultList = ((MFInterfaceTestRecord) PdkDbUtility.LoadPdkDb(resultFullPath).resources[0]).result_list.ToList();
            bool testPassed = true;

            // It's important that the rows always are in the same order. Therefore we are looping over all interface test items, rather than the records in the testrecord
            foreach (EInterfaceItem interfaceItem in Enum.GetValues(typeof(EInterfaceItem)))
            {
                // The default stays NotTested unless a record with a real result is found, so the
                // row then shows AnaSevenText.NA.
                ETestResult checklistResult = ETestResult.eTestResult_NotTested;
                try
                {
                    // First throws when there is no record for this item. The empty catch then
                    // keeps the row as NA.
                    InterfaceTestRecord testRecord = resultList.First(x => x.test_item == interfaceItem);
                    if (testRecord.test_result != ETestResult.eTestResult_NotTested)
                    {
                        // For example, a record holding eTestResult_Failed makes this false, and
                        // the overall result becomes Failed even if every other item passed.
                        testPassed &= testRecord.test_result == ETestResult.eTestResult_Pass ||
                                      testRecord.test_result == ETestResult.eTestResult_NotTested;
                        checklistResult = testRecord.test_result;    
                    }
                }
                catch
                { }
                
                
                // Rows have an empty id and label. The three cells are the interface name, the
                // requirement text and the result text, all looked up by key.
                TableBuilder.addDataRowToTable(
                    (Table) table, 
                    "", 
                    "", 
                    InterfaceTestInterfacesColumnTexts[interfaceItem],
                    InterfaceTestRequirementColumnTexts[interfaceItem],
                    ChecklistResultString[checklistResult]);
            }

            // With no records at all, every row shows NA and the result is Passed.
            result = testPassed ? ExecutorResult.Passed : ExecutorResult.Failed;
            reportItemList.Add(table);

            return reportItemList;
        }

        /// <summary>
        /// Turns finished report items back into test results. A Section value of "Passed" or
        /// "Failed" maps to the matching result and any other value maps to Undefined. Items of any
        /// other type are left out of the output rather than mapped to Undefined.
        /// </summary>
        public static IReadOnlyDictionary<SevenDirectTest, ExecutorResult> GetExecutorResultsFromFinishedReportData(IReadOnlyDictionary<SevenDirectTest, ICustomerReportItem> finishedResults)
        {
            Dictionary<SevenDirectTest, ExecutorResult> executorResults = new Dictionary<SevenDirectTest, ExecutorResult>();

            foreach (SevenDirectTest key in finishedResults.Keys)
            {
                // The check is on the exact runtime type, so a class derived from Section is
                // skipped as well.
                if (finishedResults[key].GetType() == typeof(Section))
                {
                    string statusString = finishedResults[key].getValue();
                    // Only the exact strings "Passed" and "Failed" are recognized; anything else
                    // becomes Undefined. Items that are not of type Section are skipped.
                    EStatus status = statusString == "Passed" ? EStatus.eStatus_Passed : statusString == "Failed" ? EStatus.eStatus_Failed : EStatus.eStatus_None;

                    // Keys come from a dictionary, so they are unique and Add cannot hit a
                    // duplicate.
                    executorResults.Add(key, GetExecutorResultFromEStatus(status));
                }
            }

            return executorResults;
        }

        /// <summary>
        /// Only Passed and Failed have cases; eStatus_None and any other status fall through to
        /// Undefined.
        /// </summary>
        private static ExecutorResult GetExecutorResultFromEStatus(EStatus status)
        {
            ExecutorResult result = ExecutorResult.Undefined;
            switch (status)
            {
                case EStatus.eStatus_Passed:
                    result = ExecutorResult.Passed;
                    break;
                case EStatus.eStatus_Failed:
                    result = ExecutorResult.Failed;
                    break;
            }

            return result;
        }

        private static string GetMergedValueAndUnitString(decfloat value, ECommonUnit unit)
        {
            // The result is the value text, one space, and the unit's display name. A value of 25
            // in centigrade becomes "25" followed by a space and the centigrade name.
            return value + " " + GetEnumStringName(unit);
        }

        public static string GetEnumStringName(Enum enumValue)
        {
            // A value whose display name is missing yields whatever the converter returns, cast to
            // string.
            return (string) new EnumToDisplayAttributeConverter().Convert(enumValue, enumValue.GetType(), "Name", CultureInfo.InvariantCulture);
        }
        
        // Temperature rows use fixed temperature values instead of the recorded ones
        private static string GetRowTitle(SevenDirectTest testType, decfloat value, ECommonUnit unit, int rowIndex)
        {
            // The temperature cases ignore the value and unit passed in.
            switch (testType)
            {
                case SevenDirectTest.PhTempNtc30kOhm:
                case SevenDirectTest.TemperaturePt1000:
                case SevenDirectTest.ConductivityTempNtc30kOhm:
                    // For temperature tests the row title uses the fixed temperature at the row's
                    // position, not the recorded value. Row 0 gives "0 °C" plus the prefix, row 1
                    // "25 °C", and so on up to row 4 at "100 °C". More than five records throws
                    // IndexOutOfRange.
                    return TableRowTitlePrefixes[testType] + GetMergedValueAndUnitString(FixedTemperatureDecFloat[rowIndex], ECommonUnit.eCommonUnit_Centigrade);
                // These and all other tests use the recorded value. A test with no entry in
                // TableRowTitlePrefixes, such as Interface or one of the Inputs tests, throws
                // KeyNotFoundException here.
                case SevenDirectTest.ConductivityResistanceInput:
                case SevenDirectTest.PhMvInput:
                default:
                    return TableRowTitlePrefixes[testType] + GetMergedValueAndUnitString(value, unit);
            }
        }

        /// <summary>
        /// Builds an info table of label and value pairs for a calibration tool. A second table of
        /// designation, nominal and certified values follows when the record carries table values.
        /// One or two items come back.
        /// </summary>
        public static List<ICustomerReportItem> GetConfigFileDataTable(string fullPath)
        {
            List<ICustomerReportItem> childrenList = new List<ICustomerReportItem>();
            // The first resource must be a ServiceToolRecord, or the cast throws
            // InvalidCastException.
            ServiceToolRecord serviceToolRecord = ((ServiceToolRecord) PdkDbUtility.LoadPdkDb(fullPath).resources[0]);

            // Four empty strings stand where other calls pass column headings, matching the four
            // cells per row below.
            ICustomerReportItem infoTable = TableBuilder.createTable(
                ServiceToolTableTitle[serviceToolRecord.tool_type],ServiceToolTableTitle[serviceToolRecord.tool_type],
                "", "", "", "");
            
            //Row 1
            TableBuilder.addDataRowToTable((Table) infoTable, 
                "","", 
                AnaSevenText.Manufacturer + ":",
                CertificateTableHelper.ConvertToSafeHtmlString(serviceToolRecord.manufacturer),
                AnaSevenText.SerialNumber + ":",
                serviceToolRecord.serial_id);
            
            //Row 2
            TableBuilder.addDataRowToTable((Table) infoTable, 
                "", "", 
                AnaSevenText.Type + ":",
                CertificateTableHelper.ConvertToSafeHtmlString(serviceToolRecord.article_id), 
                AnaSevenText.CertificateNumber + ":",
                serviceToolRecord.certificate_id);
            
            //Row 3
            TableBuilder.addDataRowToTable((Table) infoTable, 
                "", "", "",
                AnaSevenText.NA, 
                AnaSevenText.CertificationDate + ":",
                serviceToolRecord.certificate_date.ToString("d MMM" + (serviceToolRecord.certificate_date.Month != 5 ? "." : "") + " yyyy", CultureInfo.InvariantCulture));
            
            // The info table always comes first, even when no values table follows.
            childrenList.Add(infoTable);
            
            // A null or empty values array leaves only the info table.
            if (serviceToolRecord.table_values != null && serviceToolRecord.table_values.Length > 0)
            {
                // Both tables share the same item id, because the tool title is reused as the id
                // here.
                var rows = TableBuilder.createTable(
                    ServiceToolTableTitle[serviceToolRecord.tool_type],
                    ServiceToolAdditionalTableTitle[serviceToolRecord.tool_type],
                    AnaSevenText.Designation, AnaSevenText.NominalValue, AnaSevenText.CertifiedValue);

                IEnumerable<SingleTestEquipmentStringProperty> propertyValues;
                // Every tool type other than TemperatureResistor is read as conductivity resistor
                // data, and that includes DigitalVoltmeter.
                if (serviceToolRecord.tool_type == EServiceTool.eServiceTool_Temperature)
                {
                    // The raw table values are turned into named properties, each with a nominal
                    // and a certified value and a unit.
                    TemperatureResistorData t = new TemperatureResistorData();
                    t.InitializeWithNewValues(serviceToolRecord.table_values);
                    propertyValues = t.TestEquipmentInfo;
                }
                else
                {
                    ConductivityResistorData t = new ConductivityResistorData();
                    t.InitializeWithNewValues(serviceToolRecord.table_values);
                    propertyValues = t.TestEquipmentInfo;
                }

                var converter = new EnumToDisplayAttributeConverter();
                
                foreach (SingleTestEquipmentStringProperty singlePropertyValue in propertyValues)
                {
                    // The unit's display name goes after both the nominal and the certified value.
                    var resourceUnit = converter.Convert(singlePropertyValue.Unit, singlePropertyValue.Unit.GetType(), "Name", CultureInfo.InvariantCulture);
                
                    TableBuilder.addDataRowToTable((Table) rows, 
                        "","", 
                        singlePropertyValue.PropertyName, 
                        $"{singlePropertyValue.NominalValue} {resourceUnit}", 
                        $"{singlePropertyValue.CertifiedValue} {resourceUnit}");
                }
                
                
                childrenList.Add(rows);
            }

            return childrenList;
        }

        /// <summary>
        /// Resistivity gets the pH/mV and conductivity tables, Conductivity gets the conductivity
        /// and temperature tables, and Dual gets all three in that order.
        /// </summary>
        public static List<ICustomerReportItem> GetTechnicalSpecificationsTables(SevenDirectDeviceType deviceType)
        {
            var returnValue = new List<ICustomerReportItem>();
            switch (deviceType)
            {
                // Any other device type gets an empty list of specification tables.
                case SevenDirectDeviceType.Resistivity:
                    returnValue.Add(GetPhMvTechnicalSpecificationsTable());
                    returnValue.Add(GetConductivityTechnicalSpecificationsTable());
                    break;
                case SevenDirectDeviceType.Conductivity:
                    returnValue.Add(GetConductivityTechnicalSpecificationsTable());
                    returnValue.Add(GetTemperatureTechnicalSpecificationsTable());
                    break;
                case SevenDirectDeviceType.Dual:
                    returnValue.Add(GetPhMvTechnicalSpecificationsTable());
                    returnValue.Add(GetConductivityTechnicalSpecificationsTable());
                    returnValue.Add(GetTemperatureTechnicalSpecificationsTable());
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// The ranges are fixed literal texts; only the headings and labels come from AnaSevenText.
        /// The id is empty, as for all three specification tables.
        /// </summary>
        private static ICustomerReportItem GetPhMvTechnicalSpecificationsTable()
        {
            ICustomerReportItem phTable = TableBuilder.createTable("", 
                AnaSevenText.PhMvTableTitle, 
                AnaSevenText.Designation, 
                AnaSevenText.PhColumnTitle, 
                AnaSevenText.MvColumnTitle);
            TableBuilder.addDataRowToTable((Table) phTable, "", "", 
                AnaSevenText.MeasuringRange, 
                "-2.000…20.000 pH", 
                "-2000.0…2000.0 mV");
            TableBuilder.addDataRowToTable((Table) phTable, "", "", 
                AnaSevenText.Resolution, 
                "0.1 / 0.01 / 0.001 pH", 
                "1 / 0.1 mV");
            TableBuilder.addDataRowToTable((Table) phTable, "", "", 
                AnaSevenText.LimitOfError, 
                "± 0.002 pH", 
                "± 0.1 mV / 0.2 mV");
            return phTable;
        }
        
        /// <summary>
        /// The table has two columns: designation and one specification text.
        /// </summary>
        private static ICustomerReportItem GetConductivityTechnicalSpecificationsTable()
        {
            ICustomerReportItem conTable = TableBuilder.createTable("", 
                AnaSevenText.ConductivityTableTitle, 
                AnaSevenText.Designation, 
                AnaSevenText.Specification);
            TableBuilder.addDataRowToTable((Table)conTable, "", "", 
                AnaSevenText.MeasuringRange, 
                "0.000 μS/cm … 1000 mS/cm");
            TableBuilder.addDataRowToTable((Table) conTable, "", "", 
                AnaSevenText.Resolution, 
                AnaSevenText.AutoRange);
            TableBuilder.addDataRowToTable((Table)conTable, "", "", 
                AnaSevenText.LimitOfError, 
                "±0.5% of measured value");
            return conTable;
        }
        
        /// <summary>
        /// The table has four rows: NTC range, ATC range, resolution and limit of error.
        /// </summary>
        private static ICustomerReportItem GetTemperatureTechnicalSpecificationsTable()
        {
            ICustomerReportItem tempTable = TableBuilder.createTable("", 
                AnaSevenText.TemperatureTableTitle, 
                AnaSevenText.Designation, 
                AnaSevenText.Specification);
            TableBuilder.addDataRowToTable((Table) tempTable, "", "", 
                AnaSevenText.TemperatureRangeNtc, 
                "-30.0 … 130.0 °C");
            TableBuilder.addDataRowToTable((Table) tempTable, "", "", 
                AnaSevenText.TemperatureRangeAtc, 
                "-5.0 … 130 °C");
            TableBuilder.addDataRowToTable((Table) tempTable, "", "", 
                AnaSevenText.Resolution, 
                "0.1 °C");
            TableBuilder.addDataRowToTable((Table) tempTable, "", "", 
                AnaSevenText.LimitOfError, 
                "± 0.1 °C");
            return tempTable;
        }

        /// <summary>
        /// The table has no id, title or heading text, and one row holding the escaped USP text.
        /// </summary>
        public static ICustomerReportItem GetUspVerificationTableConstantTable()
        {
            ICustomerReportItem uspTable = TableBuilder.createTable("", "", "");
            TableBuilder.addDataRowToTable((Table) uspTable, 
                "", "", 
                CertificateTableHelper.ConvertToSafeHtmlString(AnaSevenText.VerificationAccordingToUsp));

            return uspTable;
        }
        
        public static ECommonUnit GetCommonUnitFromString(String paramUnit)
        {
            // This starting value is also the result when no display name matches.
            ECommonUnit commonUnit = ECommonUnit.eCommonUnit_None;
            EnumToDisplayAttributeConverter converter = new EnumToDisplayAttributeConverter();
            // Values come in ascending order of their underlying numbers. If two units share a
            // display name, the first one wins.
            foreach (var value in Enum.GetValues(typeof(ECommonUnit)))
            {
                try
                {
                    // The unit is found by comparing its display name exactly. A failing
                    // conversion is skipped, and when nothing matches the result is Undefined.
                    if (converter.Convert(value, typeof(ECommonUnit), "Name", CultureInfo.InvariantCulture)?.ToString() == paramUnit)
                    {
                        commonUnit = (ECommonUnit) value;
                        break;
                    }
                }
                catch (Exception) { }
            }

            return commonUnit;
        }

        /// <summary>
        /// Rebuilds an export-style table from XML. Each child node with attributes becomes a row
        /// with the nine Column attributes as cells. passFail is passed by ref and only ever
        /// cleared, so the caller must start it at true, and one false stays false across calls.
        /// </summary>
        public static ICustomerReportItem GetTestMeasurementResultsTable(SevenDirectTest testType, CertificateWorkflowSection workflowSection, XmlNode node, ref bool passFail)
        {
            EnumToDisplayAttributeConverter converter = new EnumToDisplayAttributeConverter();
            
            string tableTitle = CertificateTableHelper.ConvertToSafeHtmlString((string)converter.Convert(testType, testType.GetType(), "Name", CultureInfo.InvariantCulture));

            // The id is the enum member name, for example "PhMvInput". A section other than
            // AsFound or AsLeft throws.
            var table = TableBuilder.createTable(testType.ToString(), tableTitle + " " + SuffixForTableTitle[workflowSection], TableColumnsForInputsTestImported);

            // A null node gives a table with only its header.
            if (node == null) return table;
            // XmlNode.Attributes is null for non-element nodes such as text or comment nodes, so
            // those are skipped and add no row.
            foreach (XmlNode xmlnode in node.ChildNodes)
            {
                if (xmlnode.Attributes != null)
                {
                    // A missing Label or Key gives an empty string instead of failing.
                    var rowLabel = xmlnode.Attributes["Label"] != null ? xmlnode.Attributes["Label"].Value : "";
                    var uniqueId = xmlnode.Attributes["Key"] != null ? xmlnode.Attributes["Key"].Value : "";

                    // Column1 to Column9 line up with the nine raw columns in their order, so
                    // Column9 is the result. A missing attribute leaves its cell empty.
                    var col1 = xmlnode.Attributes["Column1"] != null ? xmlnode.Attributes["Column1"].Value : "";
                    var col2 = xmlnode.Attributes["Column2"] != null ? xmlnode.Attributes["Column2"].Value : "";
                    var col3 = xmlnode.Attributes["Column3"] != null ? xmlnode.Attributes["Column3"].Value : "";
                    var col4 = xmlnode.Attributes["Column4"] != null ? xmlnode.Attributes["Column4"].Value : "";
                    var col5 = xmlnode.Attributes["Column5"] != null ? xmlnode.Attributes["Column5"].Value : "";
                    var col6 = xmlnode.Attributes["Column6"] != null ? xmlnode.Attributes["Column6"].Value : "";
                    var col7 = xmlnode.Attributes["Column7"] != null ? xmlnode.Attributes["Column7"].Value : "";
                    var col8 = xmlnode.Attributes["Column8"] != null ? xmlnode.Attributes["Column8"].Value : "";
                    var col9 = xmlnode.Attributes["Column9"] != null ? xmlnode.Attributes["Column9"].Value : "";
                    
                    List<string> columnList = new List<string>() {col1, col2, col3, col4, col5, col6, col7, col8, col9};

                    // The Key attribute becomes the row id and Label becomes the row label. A
                    // result written by bool ToString as "True" passes, while "true" or an empty
                    // cell fails.
                    TableBuilder.addDataRowToTable((Table)table, uniqueId, rowLabel, columnList);
                    // A row counts as passed only when the result column, the ninth column col9,
                    // holds exactly "True".
                    passFail = passFail && col9 == "True";
                }   
            }

            return table;
        }

        /// <summary>
        /// A null misc throws on Length, so callers pass an empty string when they have nothing to
        /// add.
        /// </summary>
        public static string GetTableKeyString(ReportItemId reportItemId, CertificateWorkflowSection section, SevenDirectTest sevenDirectTest, string misc)
        {
            // The misc text is added with no space before it. For example, "Table AsFound
            // PhMvInput" plus "High" gives "Table AsFound PhMvInputHigh".
            return $"{reportItemId} {section} {sevenDirectTest}" + (misc.Length > 0 ? $"{misc}" : "");
        }

        /// <summary>
        /// StartsWith with a plain string argument compares using the current culture. A null item
        /// id throws.
        /// </summary>
        public static bool IsTablePartOfInputsTest(ICustomerReportItem table)
        {
            // The match is by prefix, so any item id that begins with InputsTestForExportKey
            // counts as part of the inputs test.
            return table.getItemId().StartsWith(InputsTestForExportKey);
        }

        #endregion
    }
}
