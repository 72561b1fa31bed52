/*
 * Writes the diagnosis parameters to a record file holding two reference entries, EUV first and
 * EVIS second. GenerateXml reads any existing file to keep the entry that is not being edited,
 * then builds a fresh record with defaults. It fills a new entry from the entered values by
 * reflection through UpdateRecord, places that entry in the slot matching the model compatibility,
 * and saves the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.Diagnosis.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Diagnosis
{
    public class DiagnosisDataXmlGenerator
    {
        public void GenerateXml(IDiagnosisData data, string filename, string outputPath)
        {
            var fullFileName = Path.Combine(outputPath, filename);

            ReferenceDiagnosisRecord leftDiagnosisValues = null, rightDiagnosisValues = null;

            // The old file is read only to carry over the untouched slot. A file with one entry
            // supplies only the first slot, and a missing file leaves both slots null.
            if (File.Exists(fullFileName))
            {
                var diagDb = (ServiceTool_DiagnosisRecord)PdkDbUtility.LoadPdkDb(fullFileName).resources[0];

                if (diagDb.reference_values.Length >= 1)
                {
                    leftDiagnosisValues = diagDb.reference_values[0];
                }

                if (diagDb.reference_values.Length >= 2)
                {
                    rightDiagnosisValues = diagDb.reference_values[1];
                }
            }

            var pdkdb = new pdkdb();

            var diagDbNewFile = new ServiceTool_DiagnosisRecord();
            // Both defaults have type none and the 0 filter position and gain; a slot with nothing
            // to carry over is written with these values.
            var oldReferenceDiagnosisValues = new List<ReferenceDiagnosisRecord>
            {
                new ReferenceDiagnosisRecord
                {
                    model_compatibility = EModelCompatibility.EUV,
                    diagType = EDiagType.eDiagType_None,
                    diagFilterPos = EDiagFilterPos.eDiagFilterPos_0,
                    diagGainDetect = EDiagGainDetect.eDiagGainDetect_0
                },
                new ReferenceDiagnosisRecord
                {
                    model_compatibility = EModelCompatibility.EVIS,
                    diagType = EDiagType.eDiagType_None,
                    diagFilterPos = EDiagFilterPos.eDiagFilterPos_0,
                    diagGainDetect = EDiagGainDetect.eDiagGainDetect_0
                }
            };
            diagDbNewFile.reference_values = oldReferenceDiagnosisValues.ToArray();

            var genericRecords = new List<IGenericRecord> { diagDbNewFile };
            pdkdb.resources = genericRecords.ToArray();

            var newReferenceDiagValues = new ReferenceDiagnosisRecord();
            // Each key that names a property of ReferenceDiagnosisRecord sets that property; other
            // keys are ignored.
            foreach (KeyValuePair<string, object>valuePair in data.Values.XmlValues)
            {
                UpdateRecord(valuePair, newReferenceDiagValues);
            }

            // EUV replaces slot 0 and copies the old slot 1, while EVIS copies the old slot 0 and
            // replaces slot 1. For example, editing EVIS over a file with both entries keeps the
            // old EUV entry first. Any other compatibility writes both defaults.
            switch (data.Values.ModelCompatibility)
            {
                case EModelCompatibility.EUV:
                    diagDbNewFile.reference_values[0] = newReferenceDiagValues;
                    if (rightDiagnosisValues != null)
                    {
                        diagDbNewFile.reference_values[1] = new ReferenceDiagnosisRecord(rightDiagnosisValues);
                    }
                    break;
                case EModelCompatibility.EVIS:
                    if (leftDiagnosisValues != null)
                    {
                        diagDbNewFile.reference_values[0] = new ReferenceDiagnosisRecord(leftDiagnosisValues);
                    }

                    diagDbNewFile.reference_values[1] = newReferenceDiagValues;
                    break;
            }

            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);
            }

            PdkDbUtility.SavePdkDb(pdkdb, fullFileName);
        }

        /// <summary>
        /// Sets the property named by the key. A value that parses as a decimal in the current
        /// culture, or any non-empty value for a property that currently holds a decfloat, is
        /// stored as decfloat; "1.5" becomes decfloat 1.5. Other values are stored as given.
        /// Exceptions from the cast or SetValue are swallowed, so the property is left unchanged.
        /// </summary>
        private void UpdateRecord(KeyValuePair<string, object> pair, object record)
        {
            Type t = record.GetType();

            // check if given object has property for key
            if (t.GetProperties().Any(x => x.Name == pair.Key))
            {
                decimal test;
                bool parseSuccessful = decimal.TryParse(pair.Value as string, out test);
                try
                {
                    decfloat decFloatValue = new decfloat(test);
                    if (t.GetProperty(pair.Key)?.GetValue(record)?.GetType() == typeof(decfloat))
                    {
                        if ((string) pair.Value != string.Empty)
                        {
                            parseSuccessful = true;
                        }
                    }

                    t.GetProperty(pair.Key)?.SetValue(record, parseSuccessful ? decFloatValue : pair.Value);
                }
                catch
                {
                    
                }
                
            }
        }
    }

}
