/*
 * Converts an arbitrary object graph into a tree of record nodes and leaves by reflection.
 * Conversions registered per runtime type turn values into leaf text. These conversions live in a
 * stack of dictionaries, so each open record gets its own set, which the caller pushes and pops;
 * only the top dictionary is consulted. A dictionary must be pushed before conversions are added
 * or anything is processed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.Core.Record
{
  internal class RecordBuilder
  {
    /// <summary>
    /// Each layer maps an exact runtime type to a delegate that takes one value and returns an
    /// object whose ToString becomes the leaf text.
    /// </summary>
    private readonly Stack<IDictionary<Type, Delegate>> _conversionsStack = new Stack<IDictionary<Type, Delegate>>();

    public void PushNewConversionDictionary()
    {
      _conversionsStack.Push(new Dictionary<Type, Delegate>());
    }

    public void PopConversionDictionary()
    {
      if (!_conversionsStack.Any())
      {
        throw new InvalidOperationException();
      }

      _conversionsStack.Pop();
    }

    public void AddConversion<T>(ConversionDelegate<T> conversion)
    {
      if (!_conversionsStack.Any())
      {
        throw new InvalidOperationException();
      }

      // Dictionary.Add throws ArgumentException if the same type is registered twice in the top
      // layer.
      _conversionsStack.Peek().Add(typeof(T), conversion);
    }

    public void AddConversionDictionary(IDictionary<Type, Delegate> dictionary)
    {
      // Peek throws InvalidOperationException when no layer has been pushed, and a key already
      // present throws ArgumentException.
      foreach (KeyValuePair<Type, Delegate> kvp in dictionary)
      {
        _conversionsStack.Peek().Add(kvp.Key, kvp.Value);
      }
    }

    public RecordElement Process(object record)
    {
      if (!_conversionsStack.Any())
      {
        throw new InvalidOperationException();
      }

      if (record == null)
      {
        throw new ArgumentNullException(nameof(record));
      }

      // The root has no parent, so it is returned unattached, named after its runtime type unless
      // it is wrapped in NamedRecordPart.
      return ProcessElement(null,
          record);
    }

    private RecordElement ProcessElement(RecordNode parentNode, object obj, string contextualName = null)
    {
      if (obj == null)
      {
        return null;
      }

      // A property passes its own name; collection items and roots fall back to the runtime type
      // name.
      string name = contextualName ?? obj.GetType().Name;
      // NamedRecordPart supplies both the name and the value, and a null wrapped value drops the
      // element.
      var namedValue = obj as NamedRecordPart;
      if (namedValue != null)
      {
        name = namedValue.Name;
        obj = namedValue.Part;
        if (obj == null)
        {
          return null;
        }
      }

      RecordElement nodeRecord;

      // Matches only the exact runtime type, not base types or interfaces; a registered conversion
      // takes precedence over every built-in rule below.
      KeyValuePair<Type, Delegate> kvp = _conversionsStack.Peek().FirstOrDefault(c => c.Key == obj.GetType());
      if (kvp.Value != null)
      {
        object stringValue = kvp.Value.DynamicInvoke(obj);
        // A conversion that returns null omits the element entirely.
        if (stringValue == null)
        {
          return null;
        }

        nodeRecord = new RecordLeaf(name,
            stringValue.ToString());
        parentNode?.AddChild(nodeRecord);
        return nodeRecord;
      }

      var collection = obj as ICollection;
      if (collection != null)
      {
        // Array type names are pluralised: an unnamed string[] has the name "String[]" and becomes
        // "Strings", and its items are then each named "String".
        if (name.EndsWith("[]"))
        {
          name = name.Replace("[]", "s");
        }

        nodeRecord = new RecordNode(name);
        parentNode?.AddChild(nodeRecord);

        foreach (object item in collection)
        {
          // Null items return null and are not added.
          ProcessElement((RecordNode)nodeRecord, item);
        }
      }
      else if (obj is DateTime)
      {
        // DateTime uses the XML round-trip format, so its Kind is preserved.
        nodeRecord = new RecordLeaf(name,
            XmlConvert.ToString((DateTime)obj, XmlDateTimeSerializationMode.RoundtripKind));
        parentNode?.AddChild(nodeRecord);
      }
      else if (obj.GetType().IsValueType || obj is string || obj is decimal)
      {
        // Other value types and strings use plain ToString.
        nodeRecord = new RecordLeaf(name,
            obj.ToString());
        parentNode?.AddChild(nodeRecord);
      }
      else
      {
        nodeRecord = new RecordNode(name);
        parentNode?.AddChild(nodeRecord);

        // GetProperties without flags returns public instance and static properties; static ones
        // and indexers are filtered out below, and sorting by name gives a stable child order.
        PropertyInfo[] properties = obj.GetType().GetProperties();
        foreach (PropertyInfo info in properties.OrderBy(p => p.Name))
        {
          // GetGetMethod(false) returns only a public getter, so properties without one are
          // skipped.
          MethodInfo propertyGetter = info.GetGetMethod(false);
          if (propertyGetter != null && !propertyGetter.IsStatic && info.GetIndexParameters().Length == 0)
          {
            ProcessElement((RecordNode)nodeRecord,
                info.GetValue(obj),
                info.Name);
          }
        }
      }

      return nodeRecord;
    }
  }
}
