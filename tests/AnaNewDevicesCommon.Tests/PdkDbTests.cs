/*
 * Exercises PdkDbUtility's round trip and its checksum checks against files in a temporary folder
 * that each test instance creates and Dispose deletes. The first test saves a pdkdb holding one
 * ServiceToolRecord with two value rows, loads it back and compares the version, the key, the
 * certificate date and both value rows. The second test saves one file and writes an edited copy
 * of it beside the original. It then checks which files pass the checksum test, including a name
 * that was never written.
 */
using System;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.SevenDirect;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Tests
{
    public class PdkDbTests : IDisposable
    {
        /// <summary>
        /// Created when the instance is constructed. xUnit builds a new instance for each test, so
        /// each test gets its own folder, and the random name keeps parallel runs apart.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            // The recursive delete removes every file the test saved, so nothing is left in the
            // temp path.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ServiceToolWithItsValuesIsSavedAndLoadedBack()
        {
            // The second row leaves its values unset, so the load has to bring back an empty value
            // rather than a zero; the assertion on table_values[1] checks this.
            var tool = new ServiceToolRecord
            {
                pk = "Servicetool_calibration_kit",
                certificate_date = new DateTime(2020, 2, 20),
                table_values = new[]
                {
                    new ServiceValuesRecord { resistor_designation = "NTC 30 kOhm, 0°C", nominal_value = (decfloat)94.980m, certified_value = (decfloat)94.9840m },
                    new ServiceValuesRecord { resistor_designation = "Pt1000, 25°C" }
                }
            };
            var file = Path.Combine(_folder, "tools.xml");

            PdkDbUtility.SavePdkDb(new pdkdb { appversion = "1.0", resources = new object[] { tool } }, file);
            var loaded = PdkDbUtility.LoadPdkDb(file);

            Assert.Equal("1.0", loaded.appversion);
            var back = (ServiceToolRecord)loaded.resources.Single();
            Assert.Equal((tool.pk, tool.certificate_date), (back.pk, back.certificate_date));
            // The value is compared as text, so the round trip must keep the trailing zero:
            // "94.9840" with four decimals, not "94.984".
            Assert.Equal("94.9840", back.table_values[0].certified_value.ToString());
            // An unset value must come back with a null DecimalValue, not zero.
            Assert.Null(back.table_values[1].nominal_value.DecimalValue);
        }

        [Fact]
        public void FileChangedAfterSavingOrMissingFailsTheChecksum()
        {
            var good = Path.Combine(_folder, "good.xml");
            var changed = Path.Combine(_folder, "changed.xml");
            PdkDbUtility.SavePdkDb(new pdkdb { resources = new object[] { new ServiceToolRecord { pk = "voltmeter" } } }, good);
            // The copy differs from the saved file only in the tool name, so its content no longer
            // agrees with what the save produced.
            File.WriteAllText(changed, File.ReadAllText(good).Replace("voltmeter", "ohmmeter"));

            // The file names are resolved against the folder passed as the second argument.
            Assert.True(PdkDbUtility.AreCheckSumsValid(new[] { "good.xml" }, _folder));
            Assert.False(PdkDbUtility.IsChecksumValid(changed));
            // One missing file makes the whole set invalid, even though good.xml passes on its
            // own.
            Assert.False(PdkDbUtility.AreCheckSumsValid(new[] { "good.xml", "missing.xml" }, _folder));
        }
    }
}
