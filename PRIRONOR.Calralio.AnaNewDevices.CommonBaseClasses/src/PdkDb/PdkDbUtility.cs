using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb
{
    /// <summary>
    /// Reads and writes pdkdb files: the root "pdkdb" (attribute appversion) holds "resources", one
    /// element per record, named after the record's class and written by GenericRecord. A written
    /// file carries a checksum attribute on its root: the SHA-256 (hex) of the root's content, so a
    /// result file that was cut short or changed after it was written is recognised before its
    /// values are used.
    /// </summary>
    public static class PdkDbUtility
    {
        public static pdkdb LoadPdkDb(string fileName)
        {
            var recordTypes = GetRecordTypes();
            var database = new pdkdb();
            var resources = new List<object>();
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
            // Read from a stream: a path given as text would be taken for a URI, which breaks paths that hold
            // backslashes on other systems than Windows.
            using (var stream = File.OpenRead(fileName))
            using (var reader = XmlReader.Create(stream, settings))
            {
                reader.MoveToContent();
                database.appversion = reader.GetAttribute(nameof(pdkdb.appversion));
                bool isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement("pdkdb");
                if (!isEmpty && reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == nameof(pdkdb.resources))
                {
                    bool noResources = reader.IsEmptyElement;
                    reader.ReadStartElement();
                    while (!noResources && reader.MoveToContent() == XmlNodeType.Element)
                    {
                        Type type;
                        if (!recordTypes.TryGetValue(reader.LocalName, out type))
                        {
                            throw new XmlException("Unknown record " + reader.LocalName + " in " + fileName);
                        }

                        var record = (GenericRecord)Activator.CreateInstance(type);
                        record.ReadXml(reader);
                        resources.Add(record);
                    }
                }
            }

            database.resources = resources.ToArray();
            return database;
        }

        public static void SavePdkDb(pdkdb database, string fileName)
        {
            CreateDocument(database).Save(fileName);
        }

        /// <summary>
        /// Writes the file laid out as the settings say; the checksum does not depend on the layout.
        /// </summary>
        public static void SavePdkDb(pdkdb database, string fileName, XmlWriterSettings settings)
        {
            using (var writer = XmlWriter.Create(fileName, settings))
            {
                CreateDocument(database).WriteTo(writer);
            }
        }

        private static XmlDocument CreateDocument(pdkdb database)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            using (var writer = document.CreateNavigator().AppendChild())
            {
                writer.WriteStartElement("pdkdb");
                if (database.appversion != null)
                {
                    writer.WriteAttributeString(nameof(pdkdb.appversion), database.appversion);
                }

                writer.WriteStartElement(nameof(pdkdb.resources));
                foreach (GenericRecord record in database.resources ?? new object[0])
                {
                    writer.WriteStartElement(record.GetType().Name);
                    record.WriteXml(writer);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            XmlChecksum.SetupCheckSum(document);
            return document;
        }

        /// <summary>
        /// False when the file is missing, is no XML, has no checksum or a checksum that does not
        /// match its content.
        /// </summary>
        public static bool IsChecksumValid(string fileName)
        {
            try
            {
                var document = new XmlDocument { XmlResolver = null };
                using (var stream = File.OpenRead(fileName))
                {
                    document.Load(stream);
                }

                var checksum = document.DocumentElement.GetAttribute(XmlChecksum.ChecksumAttribute);
                return checksum.Length > 0 && string.Equals(checksum, XmlChecksum.ComputeChecksum(document), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// True when every named file in the folder has a valid checksum; an empty name (a test or
        /// tool slot without a file, which the callers skip) names no file.
        /// </summary>
        public static bool AreCheckSumsValid(IEnumerable<string> fileNames, string path)
        {
            return fileNames.All(fileName => fileName == string.Empty || IsChecksumValid(Path.Combine(path, fileName)));
        }

        /// <summary>
        /// The record classes of the loaded assemblies by class name.
        /// </summary>
        private static Dictionary<string, Type> GetRecordTypes()
        {
            var types = new Dictionary<string, Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(assembly => !assembly.IsDynamic))
            {
                Type[] assemblyTypes;
                try
                {
                    assemblyTypes = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    assemblyTypes = e.Types.Where(type => type != null).ToArray();
                }

                foreach (var type in assemblyTypes.Where(type => type.IsPublic && !type.IsAbstract && IsRecord(type)))
                {
                    types[type.Name] = type;
                }
            }

            return types;
        }

        /// <summary>
        /// A class that cannot be loaded here (a view whose framework is missing) is no record.
        /// </summary>
        private static bool IsRecord(Type type)
        {
            try
            {
                return typeof(GenericRecord).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }
    }
}
