/*
 * Builds the firmware list from an archive directory, where each subdirectory holds one .mot image
 * and a version.xml. The Name, Version, ReleaseDate, Remarks and HwId elements are read in that
 * order. InitializeAsync runs the base initialization and then scans the subdirectories. It keeps
 * a package only when no identification is given or the package's HwId equals that identification.
 * The collected list is published through Firmwares once the scan ends.
 */
using PRIRONOR.Calralio.FirmwareUpdate;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.IO;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex
{
    public class EasyScanSFirmwareArchive : FirmwareArchive, ISharedExtension 
    {
        public override IEnumerable<IFirmware> Firmwares { get; protected set; }
        public EasyScanSFirmwareArchive(ICore core) : base(core)
        {
        }

        public override async Task InitializeAsync(string identification, CancellationToken cancellationToken)
        {
            await base.InitializeAsync(identification, cancellationToken);

            var collectedFirmwares = new List<IFirmware>();

            foreach (var subDirectory in Directory.EnumerateDirectories(ArchiveDirectory))
            {
                // Single throws when a subdirectory has no .mot file or more than one, and that
                // aborts the whole scan.
                var firmware = new Firmware
                {
                    File = Directory.EnumerateFiles(subDirectory).Single(file => file.EndsWith(".mot"))
                };
                using (var stringReader = new StringReader(System.IO.File.ReadAllText(Path.Combine(subDirectory, "version.xml"))))
                using (var xmlReader = XmlReader.Create(stringReader))
                {
                    xmlReader.MoveToContent();
                    xmlReader.ReadToFollowing("Name");
                    firmware.Name = xmlReader.ReadElementContentAsString();
                    // ReadElementContentAsString leaves the reader after the end tag, which may
                    // already be the next start element. Checking IsStartElement first keeps
                    // ReadToFollowing from skipping ahead to a later Version element.
                    if (!xmlReader.IsStartElement("Version")) xmlReader.ReadToFollowing("Version");
                    firmware.Version = xmlReader.ReadElementContentAsString();
                    if (!xmlReader.IsStartElement("ReleaseDate")) xmlReader.ReadToFollowing("ReleaseDate");
                    firmware.ReleaseDate = xmlReader.ReadElementContentAsDateTime();
                    if (!xmlReader.IsStartElement("Remarks")) xmlReader.ReadToFollowing("Remarks");
                    firmware.Remarks = xmlReader.ReadElementContentAsString();
                    if (!xmlReader.IsStartElement("HwId")) xmlReader.ReadToFollowing("HwId");

                    // When no identification is given, the condition short-circuits, HwId is never
                    // read and every package is kept. Otherwise, for example, identification "X"
                    // keeps only packages whose HwId text is exactly "X".
                    if (string.IsNullOrEmpty(identification) || identification == xmlReader.ReadElementContentAsString())
                        collectedFirmwares.Add(firmware);
                }
            }

            // Firmwares is assigned only after every subdirectory has been read, so an exception
            // part way through leaves it unchanged.
            Firmwares = collectedFirmwares;
        }
   }
}
