/*
 * Builds the list of firmware packages by scanning each subdirectory of the archive directory,
 * taking its one .mot file and reading metadata from the version.xml beside it. A package is kept
 * when its HwId element equals the given identification, or in every case when the identification
 * is null or empty. XML errors are rethrown as a new XmlException naming the file and the failing
 * line and position. Firmwares is replaced only after every directory has been read.
 */
namespace PRIRONOR.Calralio.Balance.OemBalances.FirmwareUpdate
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml;

    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.FirmwareUpdate;

    public abstract class MotorolaSBaseFirmwareArchive : FirmwareArchive
    {
        public MotorolaSBaseFirmwareArchive(ICore core)
            : base(core)
        {
        }

        public override IEnumerable<IFirmware> Firmwares { get; protected set; }

        public override async Task InitializeAsync(string identification, CancellationToken cancellationToken)
        {
            await base.InitializeAsync(identification, cancellationToken);
            var firmwares = new List<IFirmware>();
            foreach (var dir in Directory.EnumerateDirectories(this.ArchiveDirectory))
            {
                // Single throws unless the directory holds exactly one file ending in ".mot", so a
                // directory with none or with several stops the whole scan.
                var firmware = new Firmware
                                   {
                                       File = Directory.EnumerateFiles(dir)
                                           .Single(file => file.EndsWith(".mot"))
                                   };

                var xmlFile = "version.xml";
                using (var stringReader = new StringReader(File.ReadAllText(Path.Combine(dir, xmlFile))))
                {
                    using (var xmlReader = XmlReader.Create(stringReader))
                    {
                        try
                        {
                            // ReadToFollowing only moves forward, so the elements are expected in
                            // the order Name, Version, ReleaseDate, Remarks, HwId.
                            xmlReader.MoveToContent();
                            xmlReader.ReadToFollowing("Name");
                            firmware.Name = xmlReader.ReadElementContentAsString();
                            xmlReader.ReadToFollowing("Version");
                            firmware.Version = xmlReader.ReadElementContentAsString();
                            xmlReader.ReadToFollowing("ReleaseDate");
                            firmware.ReleaseDate = xmlReader.ReadElementContentAsDateTime();
                            xmlReader.ReadToFollowing("Remarks");
                            firmware.Remarks = xmlReader.ReadElementContentAsString();
                            xmlReader.ReadToFollowing("HwId");
                            // With identification "A1", a package whose HwId reads "A1" is added
                            // and one reading "B2" is skipped; the comparison is exact and
                            // case-sensitive.
                            if (string.IsNullOrEmpty(identification) || identification == xmlReader.ReadElementContentAsString())
                            {
                                firmwares.Add(firmware);
                            }
                        }
                        catch (XmlException e)
                        {
                            var details = string.Concat(Text.SoftwarePackageCouldNotConvert, " ", Text.Line, " ", e.LineNumber, "  ", Text.Position, " ", e.LinePosition);
                            throw new XmlException(xmlFile + "\r\n" + details);
                        }
                    }
                }
            }

            this.Firmwares = firmwares;
        }
    }
}
