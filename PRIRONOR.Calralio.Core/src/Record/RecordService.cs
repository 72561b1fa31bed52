/*
 * Collects nested records and hands each finished one to the registered processors. StartRecord
 * pushes a record together with a fresh conversion layer, and AppendPart queues objects on the
 * innermost open record. FinishRecord pops that record and stamps it with session, device and
 * version data. It then builds a header plus one subtree per queued part through the shared
 * RecordBuilder, pops the layer and starts each processor without awaiting it. Calls must nest:
 * each StartRecord is paired with one FinishRecord, innermost first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Core.Record
{
  public class RecordService : IRecordService
  {
    private readonly ICore _core;
    /// <summary>
    /// Set when a processor is started and cleared by its continuation; Shutdown polls it.
    /// </summary>
    private volatile bool _isProcessing;

    private readonly ILogger _logger = new Logger();

    private readonly RecordBuilder _builder = new RecordBuilder();

    private readonly List<IRecordProcessor> _processors = new List<IRecordProcessor>();

    /// <summary>
    /// Open records, innermost on top, each with the parts appended to it that have not yet been
    /// converted.
    /// </summary>
    private readonly Stack<Tuple<Calralio.Record.Record, List<object>>> _openRecords = new Stack<Tuple<Calralio.Record.Record, List<object>>>();

    public RecordService(ICore core)
    {
      _core = core;
    }

    /// <summary>
    /// Polls every 10 ms while records stay open or processing is flagged; retries runs from 100
    /// down to -1, so the loop gives up after at most 101 waits, about a second, without throwing.
    /// </summary>
    internal async Task Shutdown()
    {
      const int maxRetries = 100;

      int retries = maxRetries;

      while ((_openRecords.Any() || _isProcessing) && retries >= 0)
      {
        await Task.Delay(10);
        retries--;
      }
    }

    public void AddProcessor(IRecordProcessor recordProcessor)
    {
      if (recordProcessor == null)
      {
        throw new ArgumentNullException(nameof(recordProcessor));
      }

      _processors.Add(recordProcessor);
    }

    public void StartRecord(string type)
    {
      if (string.IsNullOrEmpty(type))
      {
        throw new ArgumentNullException(nameof(type));
      }

      _builder.PushNewConversionDictionary();
      // The record element is named "Record", and its Type carries the caller's type.
      var record = new Calralio.Record.Record("Record");
      record.Type = type;
      record.StartTime = DateTime.Now;

      // A record started inside another one is listed in the enclosing record's SubRecords.
      if (_openRecords.Any())
      {
        _openRecords.Peek().Item1.SubRecords.Add(record);
      }

      _openRecords.Push(new Tuple<Calralio.Record.Record, List<object>>(record, new List<object>()));
    }

    public void FinishRecord(string taskName)
    {
      FinishRecord(null, taskName);
    }

    /// <summary>
    /// Must be called once per StartRecord, and throws InvalidOperationException when no record is
    /// open.
    /// </summary>
    public void FinishRecord(Device device, string taskName)
    {
      if (!_openRecords.Any())
      {
        throw new InvalidOperationException();
      }

      Tuple<Calralio.Record.Record, List<object>> tupleRecord = _openRecords.Pop();
      Calralio.Record.Record record = tupleRecord.Item1;
      record.EndTime = DateTime.Now;
      record.RecordVersion = "1";
      // The entry assembly can be null, which leaves the version null.
      record.Lars3Version = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString();
      record.ActivityName = Localization.LocalizationManager.Translate(taskName);
      if (_core.Session != null)
      {
        record.DsmVersion = _core.Session.DsmVersion;
        record.TechnicianId = _core.Session.User.TechnicianId;
      }
      // An explicit device takes precedence over the current context's device for model and serial
      // data.
      if (device != null)
      {
        record.ModelType = device.ModelType;
        record.Model = device.ModelName;
        record.SerialNumber = device.SerialNumber;
      }
      else
      {
        if (_core.Context != null)
        {
          record.ModelType = _core.Context.DsmDevice?.ModelType;
          record.Model = _core.Context.DsmDevice?.ModelName;
          record.SerialNumber = _core.Context.DsmDevice?.SerialNumber;
        }
      }

      // After the pop, the top of the stack is the enclosing record, whose type and id become this
      // record's context.
      if (_openRecords.Any())
      {
        Calralio.Record.Record referenceRecord = _openRecords.Peek().Item1;
        record.ContextType = referenceRecord.Type;
        record.ContextId = referenceRecord.Id;
      }

      var header = new RecordNode("Header");
      record.AddChild(header);

      header.AddChild(new RecordLeaf("Type", record.Type));
      if(!string.IsNullOrEmpty(taskName))
      {
        header.AddChild(new RecordLeaf("Task", taskName));
      }
      header.AddChild(new RecordLeaf("Id",
          record.Id));
      // The times go through the builder, so a DateTime conversion registered for this record
      // applies; otherwise the XML round-trip format is used.
      header.AddChild(_builder.Process(new NamedRecordPart("StartTime",
          record.StartTime)));
      header.AddChild(_builder.Process(new NamedRecordPart("EndTime",
          record.EndTime)));
      header.AddChild(new RecordLeaf("RecordVersion",
          record.RecordVersion));
      header.AddChild(new RecordLeaf("LarsVersion",
          record.Lars3Version));
      header.AddChild(new RecordLeaf("DsmVersion",
          record.DsmVersion));
      header.AddChild(new RecordLeaf("TechnicianId",
          record.TechnicianId));
      header.AddChild(new RecordLeaf("ModelType",
          record.ModelType));
      header.AddChild(new RecordLeaf("Model",
          record.Model));
      header.AddChild(new RecordLeaf("SerialNumber",
          record.SerialNumber));

      if (record.ContextType != null)
      {
        header.AddChild(new RecordLeaf("ContextType",
          record.ContextType));
        header.AddChild(new RecordLeaf("ContextId",
          record.ContextId));
      }

      // Sub-records were finished before this one, so only their ids are listed here.
      if (record.SubRecords.Any())
      {
        var subRecords = new RecordNode("SubRecords");
        header.AddChild(subRecords);

        foreach (Calralio.Record.Record subRecord in record.SubRecords)
        {
          subRecords.AddChild(new RecordLeaf("SubRecordId",
              subRecord.Id));
        }
      }

      foreach (object part in tupleRecord.Item2)
      {
        // Parts are converted only now, using the conversions registered while this record was
        // open and before its layer is popped.
        record.AddChild(_builder.Process(part));
      }
      _builder.PopConversionDictionary();

      foreach (IRecordProcessor processor in _processors)
      {
        try
        {
          // The processor receives an empty serial number when no device was passed, even if the
          // header took one from the context.
          string serialNumber = device == null
            ? string.Empty
            : device.SerialNumber;

          _isProcessing = true;
          // Not awaited: faults are logged from the continuation, which also clears the flag, and
          // the catch below only sees exceptions thrown synchronously by the call.
          processor.ProcessAsync(record, serialNumber)
          .ContinueWith(task =>
          {
            if (task.IsFaulted)
            {
              _logger.Error(task.Exception);
            }
            _isProcessing = false;
          });
        }
        catch (Exception e)
        {
          _logger.Error(e);
        }
      }
    }

    public void AppendPart(object part)
    {
      if (!_openRecords.Any())
      {
        throw new InvalidOperationException();
      }

      if (part == null)
      {
        throw new ArgumentNullException(nameof(part));
      }

      _openRecords.Peek().Item2.Add(part);
    }

    /// <summary>
    /// Conversions need an open record because they go into that record's builder layer.
    /// </summary>
    public void AddConversion<T>(ConversionDelegate<T> conversion)
    {
      if (!_openRecords.Any())
      {
        throw new InvalidOperationException();
      }

      _builder.AddConversion(conversion);
    }

    /// <summary>
    /// No open-record check here; the builder throws InvalidOperationException when no layer
    /// exists.
    /// </summary>
    public void AddConversionDictionary(IDictionary<Type, Delegate> dictionary)
    {
      _builder.AddConversionDictionary(dictionary);
    }
  }
}
