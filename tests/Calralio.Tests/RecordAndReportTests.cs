/*
 * Tests three separate areas. FormattedResult is checked for how it rebuilds record items from
 * stored XML and which keys it translates. CustomerReport is written by XmlGenerator and
 * SmartCheckXmlGenerator, and each temp file is loaded back with XElement to check structure,
 * escaping and hidden areas. FirmwareArchive is checked for unpacking downloaded zips into a
 * device-specific folder. The report tests share Report(), which puts one item in each of the
 * metadata, main content and last-page areas. The firmware test runs in the per-run AppData folder
 * from TestEnvironment.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Xml.Linq;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.CustomerReportGenerators;
using PRIRONOR.Calralio.CustomerReportGenerators.SmartCheckXMLGenerator;
using PRIRONOR.Calralio.DeviceInfo;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;
using Xunit;
using ReportText = PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems.Text;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.Tests
{
    public class FormattedResultTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the Base resources are registered before
        /// every test in this class.
        /// </summary>
        public FormattedResultTests()
        {
            LocalizationManager.RegisterResourceManager(Properties.Text.ResourceManager, "Base");
        }

        [Fact]
        public void StoredRecordIsReadBackWithItsKeysTranslated()
        {
            // Records are stored indented, one element a line, as the record processor writes them.
            var result = FormattedResult.Deserialize(XElement.Parse(@"<FormattedResult>
  <Title><Key>Base:Results</Key></Title>
  <TranslatableParameter><Key>Base:Model</Key><Value>Base:Passed</Value></TranslatableParameter>
  <Parameter><Key>Balance:Capacity</Key><Value>Base:Failed</Value></Parameter>
  <ChecklistParameter><Key>Base:Details</Key><Value>Base:NoSuchText</Value></ChecklistParameter>
  <MultipleValuesParameter><Key>Base:Date</Key><Values><String>1.0</String><String>2.0</String></Values></MultipleValuesParameter>
  <TableHeader><Keys><String>Base:Name</String><String>Base:Results</String></Keys></TableHeader>
  <TableRow><Values><String>Seal</String><String>ok</String></Values></TableRow>
</FormattedResult>").ToString());

            // One item is expected per known element, in document order, each of the matching
            // type.
            var items = result.Items.ToArray();
            Assert.Equal(new[] { typeof(Title), typeof(TranslatableParameter), typeof(Parameter), typeof(ChecklistParameter), typeof(MultipleValuesParameter), typeof(TableHeader), typeof(TableRow) },
                items.Select(i => i.GetType()));
            Assert.Equal(Properties.Text.Results, ((Title)items[0]).Key);
            // Translatable parameters translate their value too; plain ones keep it as stored, and keys of
            // resources nobody registered stay as they are.
            Assert.Equal(new[] { Properties.Text.Model, Properties.Text.Passed }, new[] { ((Parameter)items[1]).Key, ((Parameter)items[1]).Value });
            // "Balance:" has no registered resources, so the key stays as written; a plain
            // Parameter value is not translated even though it looks like a "Base:" key.
            Assert.Equal(new[] { "Balance:Capacity", "Base:Failed" }, new[] { ((Parameter)items[2]).Key, ((Parameter)items[2]).Value });
            // A value naming a text that does not exist is kept unchanged rather than rejected.
            Assert.Equal("Base:NoSuchText", ((ChecklistParameter)items[3]).Value);
            Assert.Equal(new[] { "1.0", "2.0" }, ((MultipleValuesParameter)items[4]).Values);
            Assert.Equal(new[] { Properties.Text.Name, Properties.Text.Results }, ((TableHeader)items[5]).Keys);
            Assert.Equal(new[] { "Seal", "ok" }, ((TableRow)items[6]).Values);
        }

        [Fact]
        public void UnknownKeyInATitleOrHeaderFailsTheRecord()
        {
            // An unknown key is expected to throw only in a Title or TableHeader, while an element
            // of unknown name is skipped, leaving Items empty.
            Assert.Throws<ArgumentException>(() => FormattedResult.Deserialize("<R><Title><Key>Base:NoSuchText</Key></Title></R>"));
            Assert.Throws<ArgumentException>(() => FormattedResult.Deserialize("<R><TableHeader><Keys><String>Base:NoSuchText</String></Keys></TableHeader></R>"));
            Assert.Empty(FormattedResult.Deserialize("<R><Unknown><Key>x</Key></Unknown></R>").Items);
        }
    }

    public class CustomerReportTests
    {
        /// <summary>
        /// Table rows take an id, a row title, then one cell per column label: "R1", "Series 1",
        /// "100 g", "0.02 mg".
        /// </summary>
        private static CustomerReport Report()
        {
            var report = new CustomerReport();
            report.addItemToMetaData(new ReportText("Customer", "Customer", "ACME"));
            // createTable is cast to Table because addDataRowToTable is called on the table
            // itself.
            var table = (Table)TableBuilder.createTable("T1", "Repeatability", "Load", "Deviation");
            TableBuilder.addDataRowToTable(table, "R1", "Series 1", "100 g", "0.02 mg");
            TableBuilder.addDataRowToTable(table, "R2", "Series 2", "200 g", "0.03 mg");
            report.addItemToMainContent(table);
            report.addItemToLastPage(new ReportText("Signature", "Signed", "J. Doe"));
            return report;
        }

        [Fact]
        public void ReportIsWrittenAsXmlAndAsSmartCheckXml()
        {
            string file = Path.GetTempFileName();
            try
            {
                new XmlGenerator(file, Report()).generateReport();
                XElement xml = XElement.Load(file);
                Assert.Equal("Report", xml.Name.LocalName);
                Assert.Equal("ACME", xml.Element("CustomerReportMetaData").Element("Text").Element("Value").Value);
                XElement table = xml.Element("MainContent").Element("Table");
                // Column labels are expected as Title children of ColumnLabelRow cells, and row
                // titles as a Title child of each Row.
                Assert.Equal(new[] { "Load", "Deviation" }, table.Element("ColumnLabelRow").Elements("Cell").Select(c => c.Element("Title").Value));
                Assert.Equal(new[] { "Series 1", "Series 2" }, table.Elements("Row").Select(r => r.Element("Title").Value));
                // A row's Cell elements hold only the data values; its title "Series 1" is not
                // among them.
                Assert.Equal(new[] { "100 g", "0.02 mg" }, table.Elements("Row").First().Elements("Cell").Select(c => c.Value));
                Assert.Equal("J. Doe", xml.Element("LastPage").Element("Text").Element("Value").Value);

                // SmartCheck keeps the main content only; the first cell of a row is its label.
                new SmartCheckXmlGenerator(file, Report()).generateReport();
                // Both generators write to the same temp file, so this load sees only the
                // SmartCheck output.
                XElement smartCheck = XElement.Load(file);
                Assert.Equal("SmartCheck", smartCheck.Name.LocalName);
                XElement section = smartCheck.Elements("Section").Single();
                Assert.Equal("Repeatability", section.Attribute("Label").Value);
                XElement twoColumns = section.Element("TwoColumnTable");
                Assert.Equal(new[] { "Load", "Deviation" }, new[] { twoColumns.Attribute("Column1Label").Value, twoColumns.Attribute("Column2Label").Value });
                // Row titles do not appear: "100 g" is expected as Label and "0.02 mg" as Column2
                // for the first row.
                Assert.Equal(new[] { "100 g|0.02 mg", "200 g|0.03 mg" }, twoColumns.Elements("TwoColumnRow").Select(r => r.Attribute("Label").Value + "|" + r.Attribute("Column2").Value));
            }
            finally
            {
                // Deleting in finally removes the temp file even when an assertion fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void SmartCheckXmlKeepsAmpersandsQuotesAndAngleBracketsOfItsTexts()
        {
            var report = new CustomerReport();
            // XElement.Load rejects a raw & or <, so a successful load followed by an exact match
            // shows these characters were escaped and restored.
            var table = (Table)TableBuilder.createTable("T1", "Seal & door", "Load", "Deviation <= 0.1 mg");
            TableBuilder.addDataRowToTable(table, "R1", "Series 1", "100 \"g\"", "< 0.02 mg");
            report.addItemToMainContent(table);
            string file = Path.GetTempFileName();
            try
            {
                new SmartCheckXmlGenerator(file, report).generateReport();
                XElement section = XElement.Load(file).Elements("Section").Single();
                Assert.Equal("Seal & door", section.Attribute("Label").Value);
                XElement twoColumns = section.Element("TwoColumnTable");
                Assert.Equal("Deviation <= 0.1 mg", twoColumns.Attribute("Column2Label").Value);
                XElement row = twoColumns.Element("TwoColumnRow");
                Assert.Equal("100 \"g\"|< 0.02 mg", row.Attribute("Label").Value + "|" + row.Attribute("Column2").Value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void XmlKeepsAmpersandsAndAngleBracketsOfTitlesAndValues()
        {
            var report = new CustomerReport();
            report.addItemToMetaData(new ReportText("Customer", "Customer <name>", "Smith & Sons"));
            // With an empty title, the Text element's Value (all its text joined) must equal the
            // value alone.
            report.addItemToLastPage(new ReportText("Remark", "", "Load < 5 g"));
            string file = Path.GetTempFileName();
            try
            {
                new XmlGenerator(file, report).generateReport();
                XElement xml = XElement.Load(file);
                // Text children are expected as title then value: "Customer <name>", then "Smith &
                // Sons".
                Assert.Equal(new[] { "Customer <name>", "Smith & Sons" }, xml.Element("CustomerReportMetaData").Element("Text").Elements().Select(e => e.Value));
                Assert.Equal("Load < 5 g", xml.Element("LastPage").Element("Text").Value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void XmlKeepsAngleBracketsOfMetadataAttributes()
        {
            var report = new CustomerReport();
            // The third string is expected as the Section's Label attribute; its angle brackets
            // must survive as attribute text.
            report.addItemToMainContent(new Section("", "", "Measured conc <10e6 cells/mL>", "Conc", null));
            string file = Path.GetTempFileName();
            try
            {
                new XmlGenerator(file, report).generateReport();
                Assert.Equal("Measured conc <10e6 cells/mL>", XElement.Load(file).Element("MainContent").Element("Section").Attribute("Label").Value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReportAreasAreFixedAndHiddenAreasAreNotWritten()
        {
            var report = Report();
            // Assert.Throws matches the exact type, so index 4 must raise a plain Exception, not a
            // subtype.
            Assert.Throws<Exception>(() => report.getAreaItemByIndex(4));

            string file = Path.GetTempFileName();
            try
            {
                var generator = new XmlGenerator(file, report);
                // With metadata and the last page switched off, only MainContent is expected in
                // the output.
                generator.configureMetaData(false);
                generator.configureLastPage(false, false, false);
                generator.generateReport();
                XElement xml = XElement.Load(file);
                Assert.Null(xml.Element("CustomerReportMetaData"));
                Assert.Null(xml.Element("LastPage"));
                Assert.NotNull(xml.Element("MainContent").Element("Table"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }

    public class FirmwareArchiveTests
    {
        /// <summary>
        /// A minimal archive that exposes the protected ArchiveDirectory as Archive for the
        /// assertion.
        /// </summary>
        private class BalanceFirmwareArchive : FirmwareArchive
        {
            public BalanceFirmwareArchive(ICore core) : base(core)
            {
            }

            public override IEnumerable<IFirmware> Firmwares { get; protected set; }

            public string Archive => ArchiveDirectory;
        }

        [Fact]
        public async Task DownloadedFirmwareZipsAreUnpackedIntoTheDeviceArchive()
        {
            // Downloads are looked for under the DSM folder, while the unpacked archive is
            // expected in a folder without DSM in its path.
            string download = Path.Combine(TestEnvironment.AppData, @"Synerex Alnolor\DSM\Lars III\Data\Instrument SW", "XS");
            Directory.CreateDirectory(download);
            string source = Path.Combine(TestEnvironment.AppData, "fw");
            Directory.CreateDirectory(Path.Combine(source, "Fw1"));
            File.WriteAllText(Path.Combine(source, "Fw1", "release.txt"), "1.2.3");
            // Zipping the source folder stores the entry as Fw1/release.txt, so unpacking should
            // recreate Fw1 with that file.
            ZipFile.CreateFromDirectory(source, Path.Combine(download, "Fw1.zip"));
            // A file that is not a zip sits beside the archive; no folder is expected for it.
            File.WriteAllText(Path.Combine(download, "notes.txt"), "not a zip");
            // ReadParameter answers "XS" only for "FirmwareArchive", which names the per-device
            // folder.
            var deviceInfo = Fake<IDeviceInfo>.Create(new Dictionary<string, Func<object[], object>> { ["ReadParameter"] = a => (string)a[0] == "FirmwareArchive" ? "XS" : null });
            var context = Fake<IContext>.Create(new Dictionary<string, Func<object[], object>> { ["get_DeviceInfo"] = a => deviceInfo });
            var archive = new BalanceFirmwareArchive(Fake<ICore>.Create(new Dictionary<string, Func<object[], object>> { ["get_Context"] = a => context }));
            string archiveFolder = Path.Combine(TestEnvironment.AppData, @"Synerex Alnolor\Lars III\Data\Instrument SW", "XS");
            // A stale folder already in the archive is expected to be gone after initialising, so
            // Fw1 is the only directory left.
            Directory.CreateDirectory(Path.Combine(archiveFolder, "Stale"));

            await archive.InitializeAsync("XS205", CancellationToken.None);

            Assert.Equal(archiveFolder, archive.Archive);
            Assert.Equal("1.2.3", File.ReadAllText(Path.Combine(archiveFolder, "Fw1", "release.txt")));
            Assert.Equal(new[] { "Fw1" }, Directory.GetDirectories(archiveFolder).Select(Path.GetFileName));
        }
    }
}
