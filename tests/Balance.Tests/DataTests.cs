/*
 * Unit tests for balance data handling: the file download activity, run against Fake ARM and
 * balance objects; the settings report's as-left marking; and the parsing of typed weights. The
 * download tests build the activity through CreateDownload and call ActivateAsync before
 * DownloadAsync. The weight tests pin the culture first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.FileDownload;
using PRIRONOR.Calralio.Balance.Report.SettingsReport;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.DSM.Arm.V1;
using Xunit;

namespace PRIRONOR.Calralio.Balance.Tests
{
    /// <summary>
    /// File download from the service portal, the settings report and weight input of the forms.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// The ARM fake appends the second argument of each DownloadSpecificFileAsync call, the
        /// requested path, to paths, and answers fileExists. The balance fake reports cell id C77
        /// and serial B123.
        /// </summary>
        private static FileDownloadActivity CreateDownload(bool fileExists, List<string> paths)
        {
            var arm = Fake<IArmService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["DownloadSpecificFileAsync"] = a => { paths.Add((string)a[1]); return Task.FromResult(fileExists); },
            });
            var balance = Fake<IBalance>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetCellIdAsync"] = a => Task.FromResult("C77"),
                ["GetSerialNumberAsync"] = a => Task.FromResult("B123"),
            });
            return new FileDownloadActivity(balance, new FileDownloader(arm), new FileTypes());
        }

        [Fact]
        public async Task CellDataFileIsDownloadedUnderTheBalancesCellId()
        {
            var paths = new List<string>();
            var download = CreateDownload(true, paths);
            await download.ActivateAsync();

            await download.DownloadAsync();

            Assert.Equal(FileDownloadState.DownloadCompleted, download.State);
            // Exactly one download is requested, and its path is named after the cell id (C77),
            // not the serial number (B123).
            Assert.Equal(new[] { System.IO.Path.Combine("Data", "CellDataFile", "C77.xml") }, paths);
        }

        [Fact]
        public async Task MissingFileOnThePortalFailsTheDownload()
        {
            var download = CreateDownload(false, new List<string>());
            await download.ActivateAsync();

            await download.DownloadAsync();

            Assert.Equal(FileDownloadState.NoFileFound, download.State);
            // A file missing on the portal sets the NoFileFound state and also makes the
            // activity's result Failed.
            Assert.Equal(ExecutorResult.Failed, download.Result);
        }

        [Fact]
        public void AsLeftSettingDifferentFromTheAsFoundOneIsMarked()
        {
            var changed = new SettingsItem { Key = "Unit", ValueAsFound = "g", Value = "mg" };
            var kept = new SettingsItem { Key = "Readability", ValueAsFound = "0.1 mg", Value = "0.1 mg" };
            var report = new SettingsReport
            {
                Groups = new List<SettingsGroup> { new SettingsGroup { Key = SettingsReport.KEY_InstrumentSettings, Items = new System.Collections.ObjectModel.ObservableCollection<SettingsItem> { changed, kept } } },
            };

            // In AsLeft mode, an item whose Value differs from ValueAsFound ("g" becomes "mg") is
            // flagged, and its value moves to ValueAsLeft. An unchanged item is not flagged, and
            // its Value is cleared.
            report.FixValuesForMode(ReportMode.AsLeft);

            Assert.True(changed.AsLeftValueHasError);
            Assert.Equal("mg", changed.ValueAsLeft);
            Assert.False(kept.AsLeftValueHasError);
            Assert.Null(kept.Value);
        }

        [Fact]
        public void WeightTypedInMilligramsIsKeptInGrams()
        {
            // With the invariant culture, "." is the decimal separator, so "12.5" parses.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            // The typed value is taken in the given unit and converted: 12.5 mg is 0.0125 g.
            Assert.Equal(0.0125m, WeightInputValidation.FromString("12.5", Unit.Milligram).Gram);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("1,5")]
        public void MissingOrMalformedWeightIsRefused(string input)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            // Null and "1,5" both throw ArgumentException; under the invariant culture the comma
            // is not accepted as a decimal point.
            Assert.Throws<ArgumentException>(() => WeightInputValidation.FromString(input, Unit.Gram));
        }
    }
}
