/*
 * Builds the list of firmware packages available for a device from an archive whose subdirectories
 * each hold one package. After the base initialization, it reads each package's metadata from its
 * version.xml. A package is kept only if no identification was requested or its HwId matches the
 * requested one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.FirmwareUpdate;
using PRIRONOR.Calralio.Logging;

namespace PRIRONOR.Calralio.Balance.MarcoPolo
{
    public class MotorolaSFirmwareArchive : FirmwareArchive, ISharedExtension
    {
        public MotorolaSFirmwareArchive(ICore core)
            : base(core)
        {
        }

        public override IEnumerable<IFirmware> Firmwares { get; protected set; }

        /// <summary>
        /// Each archive subdirectory must hold exactly one file ending in ".mot" (case-sensitive
        /// match; Single throws otherwise) and a version.xml. An error in one subdirectory is
        /// logged and skips only that package; Firmwares is only replaced at the end.
        /// </summary>
        public override async Task InitializeAsync(string identification, CancellationToken cancellationToken)
        {
            await base.InitializeAsync(identification, cancellationToken);

            var firmwares = new List<IFirmware>();

            foreach (var directory in Directory.EnumerateDirectories(ArchiveDirectory))
            {
                try
                {
                var firmware = new Firmware
                {
                    File = Directory.EnumerateFiles(directory).Single(file => file.EndsWith(".mot"))
                };

                // ReadToFollowing only moves forward, so version.xml must list Name, Version,
                // ReleaseDate, Remarks and HwId in that order. A missing or out-of-order element
                // makes the following content read throw, which skips the package.
                using (var stringReader = new StringReader(File.ReadAllText(Path.Combine(directory, "version.xml"))))
                using (var reader = XmlReader.Create(stringReader))
                {
                    reader.MoveToContent();
                    reader.ReadToFollowing("Name");
                    firmware.Name = reader.ReadElementContentAsString();
                    reader.ReadToFollowing("Version");
                    firmware.Version = reader.ReadElementContentAsString();
                    reader.ReadToFollowing("ReleaseDate");
                    // The text must parse as an XML date-time, otherwise the package is skipped.
                    firmware.ReleaseDate = reader.ReadElementContentAsDateTime();
                    reader.ReadToFollowing("Remarks");
                    firmware.Remarks = reader.ReadElementContentAsString();
                    reader.ReadToFollowing("HwId");

                    // Short-circuiting means HwId is only read when an identification was given.
                    // The match is exact and case-sensitive.
                    if (string.IsNullOrEmpty(identification) || identification == reader.ReadElementContentAsString())
                    {
                        firmwares.Add(firmware);
                    }
                }
                }
                catch (Exception e)
                {
                    // Only the directory path and the exception message are logged.
                    new Logger().Error($"{directory} {e.Message}");
                }
            }

            // Assigned once at the end. If enumerating the archive directory itself throws, this
            // line is never reached and the previous Firmwares value remains.
            Firmwares = firmwares;
        }
    }
}
