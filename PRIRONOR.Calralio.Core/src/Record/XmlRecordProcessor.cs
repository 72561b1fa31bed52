/*
 * Writes a finished record to the records folder under roaming application data as indented XML
 * that is encrypted and then base64-encoded. It then queues the file for upload and reports a
 * service event through IArmService. The record tree is written recursively, with nodes as
 * elements that hold children and leaves as elements that hold text. The customer, serial and
 * technician data for the event come from the core's current context and session.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Encryption;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Core.Record
{
  public class XmlRecordProcessor : IRecordProcessor
  {
    private readonly ICore _core;
    private readonly IArmService _armService;


    public XmlRecordProcessor(ICore core, IArmService armService)
    {
      _core = core;
      _armService = armService;
    }

    public async Task ProcessAsync(PRIRONOR.Calralio.Record.Record record, string deviceSerialNumber)
    {
      if (record == null)
      {
        throw new ArgumentNullException(nameof(record));
      }

      // This is the same folder that DsmFileStore reads records from.
      string folderPath =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
          @"Synerex Alnolor\DSM\LARS III\Records");

      if (!Directory.Exists(folderPath))
      {
        Directory.CreateDirectory(folderPath);
      }

      // The start time is written as day, month and year digits, an underscore, then hours and
      // minutes in 24-hour form.
      string readableDateTime = record.StartTime.ToString("ddMMyyyy") + "_" +
                                record.StartTime.ToString("HHmm");
      // Slashes in the model become dashes so the name stays a single path segment;
      // FileMode.Create below overwrites an existing file of the same name.
      string fileName = record.SerialNumber + "_" + record.Model.Replace("/",
          "-").Trim() + "_" + readableDateTime + "_" + record.Id +
                        ".xml";

      var writerSettings = new XmlWriterSettings
      {
        Indent = true
      };

      // The XmlWriter writes into the encryptor, whose output is base64-encoded into the file; the
      // inner usings are disposed first, which flushes the final cipher block and the base64
      // padding before the file closes.
      using (
        var fileStream = new FileStream(Path.Combine(folderPath,
            fileName),
          FileMode.Create))
      using (var base64Writer = new CryptoStream(fileStream,
          new ToBase64Transform(),
          CryptoStreamMode.Write))
      using (var cryptoWriter = new CryptoStream(base64Writer,
          Cryptor.CreateEncryptor(),
          CryptoStreamMode.Write))
      using (XmlWriter xmlWriter = XmlWriter.Create(cryptoWriter,
          writerSettings))
      {
        xmlWriter.WriteStartDocument();
        ReportElement(xmlWriter,
            record);
      }

      // The export runs only after the file is fully written and closed.
      await
        ExportToDsm(folderPath,
          fileName,
          deviceSerialNumber);
    }

    private void ReportElement(XmlWriter writer, RecordElement element)
    {
      // Null elements, which the builder produces for omitted values, are skipped.
      if (element == null)
      {
        return;
      }

      var recordNode = element as RecordNode;
      if (recordNode != null)
      {
        writer.WriteStartElement(recordNode.Identifier);

        foreach (RecordElement childElement in recordNode.Children)
        {
          ReportElement(writer,
            childElement);
        }

        writer.WriteEndElement();
      }
      else
      {
        // Leaves are written with an empty prefix and namespace, and any element that is not a
        // RecordNode is cast to RecordLeaf.
        writer.WriteStartElement("",
          element.Identifier,
          "");
        writer.WriteString(
          ((RecordLeaf)element).Value);
        writer.WriteEndElement();
      }
    }
    
    private async Task ExportToDsm(string path, string fileName, string deviceSerialNumber)
    {
      string dsmPath = @"Records\" + fileName;

      var serviceEvent = new ServiceEvent
      {
        CustomerId = _core.Context.DsmDevice.DsmCustomer.Id,
        DocumentLocation = "",
        EventName = "LARS",
        File = @"Calralio\" + dsmPath,
        Result = true,
        SerialNumber = _core.Context.DsmDevice.SerialNumber,
        TechnicianId = _core.Session.User.TechnicianId,
        TimeStamp = DateTime.Now
      };

      // A serial number passed by the caller replaces the context device's serial.
      if (!string.IsNullOrEmpty(deviceSerialNumber))
      {
        serviceEvent.SerialNumber = deviceSerialNumber;
      }

      // The full local path is queued for upload before the service event is added.
      await
      _armService.AddFileToUploadQueueAsync(ServiceTools.Calralio,
        Path.Combine(path, fileName),
        "Records");

      await _armService.AddServiceEventAsync(serviceEvent.CustomerId, serviceEvent.SerialNumber, serviceEvent, true);
    }
  }
}
