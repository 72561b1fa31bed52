/*
 * Lists the DFU firmware packages found in the archive after the base initialisation. Each
 * subdirectory of ArchiveDirectory is one package: its version.xml supplies name, version, release
 * date, remarks and hardware id, and its DFUUTIL.ini path becomes the firmware file. A package is
 * kept when no identification is given or the identification equals its HwId. Read and parse
 * failures are logged and skip only that package, and Firmwares is replaced as a whole at the end.
 */
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class DfuFirmwareArchive : FirmwareArchive, ISharedExtension
    {
        public DfuFirmwareArchive(ICore core) : base(core)
        {
        }

        public override IEnumerable<IFirmware> Firmwares { get; protected set; }

        public override async Task InitializeAsync(string identification, CancellationToken cancellationToken)
        {
            // Runs before the directory scan, which reads ArchiveDirectory.
            await base.InitializeAsync(identification, cancellationToken);

            // Collected locally and assigned only at the end, so an exception from the enumeration
            // leaves the previous Firmwares in place.
            List<IFirmware> tmpFirmwares = new List<IFirmware>();
            foreach (var path in Directory.EnumerateDirectories(ArchiveDirectory))
            {
                // The ini path is set without checking that the file exists.
                var firmware = new Firmware
                {
                    File = Path.Combine(path, "DFUUTIL.ini")
                };
                // A missing or unreadable version.xml, like a parse error, is logged and only
                // skips the package.
                try
                {
                using (StringReader stringReader = new StringReader(File.ReadAllText(Path.Combine(path, "version.xml"))))
                {
                    using (XmlReader xmlReader = XmlReader.Create(stringReader))
                    {
                        try
                        {
                            // ReadToFollowing only moves forward, so the elements must appear in
                            // this order. A missing or out-of-order element leaves the reader on
                            // the wrong node, the next read throws and the package is skipped.
                            xmlReader.MoveToContent();
                            xmlReader.ReadToFollowing("Name");
                            firmware.Name = xmlReader.ReadElementContentAsString();
                            xmlReader.ReadToFollowing("Version");
                            firmware.Version = xmlReader.ReadElementContentAsString();
                            xmlReader.ReadToFollowing("ReleaseDate");
                            // ReadElementContentAsDateTime requires an XML dateTime text, or it
                            // throws.
                            firmware.ReleaseDate = xmlReader.ReadElementContentAsDateTime();
                            xmlReader.ReadToFollowing("Remarks");
                            firmware.Remarks = xmlReader.ReadElementContentAsString();
                            xmlReader.ReadToFollowing("HwId");
                            // A null or empty identification accepts every package; otherwise the
                            // match is an exact, case-sensitive string comparison.
                            if (string.IsNullOrEmpty(identification) || identification == xmlReader.ReadElementContentAsString())
                            {
                                tmpFirmwares.Add(firmware);
                            }
                        }
                        catch (Exception ex)
                        {
                            new Logger().Error(path + "\\version.xml " + ex.Message);
                        }
                    }
                }
                }
                catch (Exception ex)
                {
                    new Logger().Error(path + "\\version.xml " + ex.Message);
                }
            }
            Firmwares = tmpFirmwares;
        }
    }
}
