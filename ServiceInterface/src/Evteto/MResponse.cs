/*
 * Encodes, decodes, copies and compares a protobuf response message that carries an int32 Id plus
 * at most one sub-message, held in a single oneof slot. Every typed payload property reads and
 * writes the same payload_ object, and payloadCase_ records which kind it holds, so setting one
 * payload drops any other. Output goes from WriteTo to InternalWriteTo, with CalculateSize
 * counting the same bytes; input goes from Parser or MergeFrom(CodedInputStream) to
 * InternalMergeFrom, which switches on each raw tag. Clone, MergeFrom(MResponse), Equals and
 * GetHashCode all branch on the active case, and fields the parser cannot match are kept in
 * _unknownFields and written back out.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using system = global::System;
namespace Evteto {

  /// <summary>
  ///Response message.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public sealed partial class MResponse : pb::IMessage<MResponse>, pb::IBufferMessage {
    /// <summary>
    /// Holds fields read from input whose tags match no case in InternalMergeFrom; it stays null
    /// until such a field arrives. It is written after all known fields, counted by CalculateSize,
    /// cloned by the copy constructor, merged by MergeFrom and compared in Equals, so unrecognized
    /// data survives a read-then-write round trip.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// One shared parser for the type. Its factory lambda builds a new empty MResponse for each
    /// parse, so two parsed messages never share a payload or an unknown-field set through the
    /// parser.
    /// </summary>
    private static readonly pb::MessageParser<MResponse> _parser = new pb::MessageParser<MResponse>(() => new MResponse());

    /// <summary>
    /// Entry point for turning bytes into a new MResponse; the instance the parser creates is
    /// filled by InternalMergeFrom below.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<MResponse> Parser { get { return _parser; } }

    /// <summary>
    /// Reflection metadata for this message, picked by position from the message types of
    /// Lars3MessageReflection.Descriptor. Index 60 must match this message's place in that
    /// descriptor; otherwise reflection-based code, such as the JSON formatting used by ToString,
    /// would describe a different message.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Evteto.Lars3MessageReflection.Descriptor.MessageTypes[60]; }
    }

    /// <summary>
    /// Explicit IMessage member that forwards to the static Descriptor, so code holding only an
    /// IMessage reference gets the same metadata as code that names MResponse.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Builds an empty message: Id 0, payload case None and no unknown fields. The parser and the
    /// copy constructor both start from this state.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MResponse() {
    }

    /// <summary>
    /// Copies Id by value, then copies only the active payload by calling Clone on it and assigning
    /// the clone through the matching setter, which also sets payloadCase_. When other's case is
    /// None, no switch label matches and the copy keeps an empty payload. Either way the copy gets
    /// its own sub-message instance rather than sharing other's.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MResponse(MResponse other) : this() {
      id_ = other.id_;
      // Only one label can match, because other stores a single payload; the property read on each
      // label is the active one and so is not null.
      switch (other.PayloadCase) {
        case PayloadOneofCase.Opensessionresponse:
          Opensessionresponse = other.Opensessionresponse.Clone();
          break;
        case PayloadOneofCase.Closesessionresponse:
          Closesessionresponse = other.Closesessionresponse.Clone();
          break;
        case PayloadOneofCase.Executemethodresponse:
          Executemethodresponse = other.Executemethodresponse.Clone();
          break;
        case PayloadOneofCase.Getmethodstateresponse:
          Getmethodstateresponse = other.Getmethodstateresponse.Clone();
          break;
        case PayloadOneofCase.Getmethodprogressresponse:
          Getmethodprogressresponse = other.Getmethodprogressresponse.Clone();
          break;
        case PayloadOneofCase.Getmethodresultsresponse:
          Getmethodresultsresponse = other.Getmethodresultsresponse.Clone();
          break;
        case PayloadOneofCase.Cleanupmethodresponse:
          Cleanupmethodresponse = other.Cleanupmethodresponse.Clone();
          break;
        case PayloadOneofCase.Getinstrumentinforesponse:
          Getinstrumentinforesponse = other.Getinstrumentinforesponse.Clone();
          break;
        case PayloadOneofCase.Getqueuedmethodsresponse:
          Getqueuedmethodsresponse = other.Getqueuedmethodsresponse.Clone();
          break;
        case PayloadOneofCase.Openfileresponse:
          Openfileresponse = other.Openfileresponse.Clone();
          break;
        case PayloadOneofCase.Writefileresponse:
          Writefileresponse = other.Writefileresponse.Clone();
          break;
        case PayloadOneofCase.Readfileresponse:
          Readfileresponse = other.Readfileresponse.Clone();
          break;
        case PayloadOneofCase.Closefileresponse:
          Closefileresponse = other.Closefileresponse.Clone();
          break;
        case PayloadOneofCase.Wrongtestresponse:
          Wrongtestresponse = other.Wrongtestresponse.Clone();
          break;
        case PayloadOneofCase.Enterserviceresponse:
          Enterserviceresponse = other.Enterserviceresponse.Clone();
          break;
        case PayloadOneofCase.Leaveserviceresponse:
          Leaveserviceresponse = other.Leaveserviceresponse.Clone();
          break;
        case PayloadOneofCase.Getservicestateresponse:
          Getservicestateresponse = other.Getservicestateresponse.Clone();
          break;
        case PayloadOneofCase.Cancelmethodresponse:
          Cancelmethodresponse = other.Cancelmethodresponse.Clone();
          break;
        case PayloadOneofCase.Setpropertyresponse:
          Setpropertyresponse = other.Setpropertyresponse.Clone();
          break;
        case PayloadOneofCase.Getpropertyresponse:
          Getpropertyresponse = other.Getpropertyresponse.Clone();
          break;
        case PayloadOneofCase.Getlistofpropertiesrespose:
          Getlistofpropertiesrespose = other.Getlistofpropertiesrespose.Clone();
          break;
        case PayloadOneofCase.Pingresponse:
          Pingresponse = other.Pingresponse.Clone();
          break;
        case PayloadOneofCase.Getlistoffilesresponse:
          Getlistoffilesresponse = other.Getlistoffilesresponse.Clone();
          break;
        case PayloadOneofCase.Deletefileresponse:
          Deletefileresponse = other.Deletefileresponse.Clone();
          break;
        case PayloadOneofCase.Getmethoderrorresponse:
          Getmethoderrorresponse = other.Getmethoderrorresponse.Clone();
          break;
        case PayloadOneofCase.Backupresponse:
          Backupresponse = other.Backupresponse.Clone();
          break;
        case PayloadOneofCase.Restoreresponse:
          Restoreresponse = other.Restoreresponse.Clone();
          break;
        case PayloadOneofCase.Startsoftwareupdateresponse:
          Startsoftwareupdateresponse = other.Startsoftwareupdateresponse.Clone();
          break;
      }

      // Unknown fields are copied as well, so serializing the copy writes the same unrecognized
      // fields that other would.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns a new instance by way of the copy constructor. The top-level object and the payload
    /// reference it holds both differ from this message's.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MResponse Clone() {
      return new MResponse(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Backing store for Id. Zero is the proto3 default: InternalWriteTo and CalculateSize skip it,
    /// so a zero Id never reaches the wire and reads back as 0 in either case.
    /// </summary>
    private int id_;
    /// <summary>
    /// A plain int32 with no validation, so any value, negatives included, is accepted. On the wire
    /// it is field 1 with tag byte 8, that is (1 &lt;&lt; 3) | 0 for the varint wire type.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int Id {
      get { return id_; }
      set {
        id_ = value;
      }
    }

    /// <summary>Field number for the "opensessionresponse" field.</summary>
    public const int OpensessionresponseFieldNumber = 2;
    /// <summary>
    /// Oneof member for field 2. The getter returns the payload only while payloadCase_ names this
    /// case and returns null otherwise, so reading an inactive case never hits the cast. The setter
    /// stores the value and marks this case active. Assigning null clears whatever payload was
    /// held, of any case, and resets the case to None. Its tag is 18 = (2 &lt;&lt; 3) | 2, the
    /// length-delimited wire type.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MOpenSessionResponse Opensessionresponse {
      get { return payloadCase_ == PayloadOneofCase.Opensessionresponse ? (global::Evteto.MOpenSessionResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Opensessionresponse;
      }
    }

    /// <summary>Field number for the "closesessionresponse" field.</summary>
    public const int ClosesessionresponseFieldNumber = 3;
    /// <summary>
    /// Field 3, tag 26. Assigning it replaces any other active payload. For example, an
    /// Opensessionresponse held before is dropped, and its getter then yields null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MCloseSessionResponse Closesessionresponse {
      get { return payloadCase_ == PayloadOneofCase.Closesessionresponse ? (global::Evteto.MCloseSessionResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Closesessionresponse;
      }
    }

    /// <summary>Field number for the "executemethodresponse" field.</summary>
    public const int ExecutemethodresponseFieldNumber = 4;
    /// <summary>
    /// Field 4, tag 34 = (4 &lt;&lt; 3) | 2. Its getter is non-null only while PayloadCase equals
    /// Executemethodresponse.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MExecuteMethodResponse Executemethodresponse {
      get { return payloadCase_ == PayloadOneofCase.Executemethodresponse ? (global::Evteto.MExecuteMethodResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Executemethodresponse;
      }
    }

    /// <summary>Field number for the "getmethodstateresponse" field.</summary>
    public const int GetmethodstateresponseFieldNumber = 5;
    /// <summary>
    /// Field 5, tag 42. The cast in the getter relies on payloadCase_ and payload_ having been set
    /// together by this setter.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetMethodStateResponse Getmethodstateresponse {
      get { return payloadCase_ == PayloadOneofCase.Getmethodstateresponse ? (global::Evteto.MGetMethodStateResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getmethodstateresponse;
      }
    }

    /// <summary>Field number for the "getmethodprogressresponse" field.</summary>
    public const int GetmethodprogressresponseFieldNumber = 6;
    /// <summary>
    /// Field 6, tag 50 = (6 &lt;&lt; 3) | 2. It shares payload_ with all other cases, so holding a
    /// progress payload and a state payload at once is impossible.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetMethodProgressResponse Getmethodprogressresponse {
      get { return payloadCase_ == PayloadOneofCase.Getmethodprogressresponse ? (global::Evteto.MGetMethodProgressResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getmethodprogressresponse;
      }
    }

    /// <summary>Field number for the "getmethodresultsresponse" field.</summary>
    public const int GetmethodresultsresponseFieldNumber = 7;
    /// <summary>
    /// Field 7, tag 58. Setting this case with a non-null value makes PayloadCase report
    /// Getmethodresultsresponse, whose enum value is also 7.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetMethodResultsResponse Getmethodresultsresponse {
      get { return payloadCase_ == PayloadOneofCase.Getmethodresultsresponse ? (global::Evteto.MGetMethodResultsResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getmethodresultsresponse;
      }
    }

    /// <summary>Field number for the "cleanupmethodresponse" field.</summary>
    public const int CleanupmethodresponseFieldNumber = 8;
    /// <summary>
    /// Field 8, tag 66 = (8 &lt;&lt; 3) | 2. Assigning null here clears the payload even if a
    /// different case is active.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MCleanupMethodResponse Cleanupmethodresponse {
      get { return payloadCase_ == PayloadOneofCase.Cleanupmethodresponse ? (global::Evteto.MCleanupMethodResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Cleanupmethodresponse;
      }
    }

    /// <summary>Field number for the "getinstrumentinforesponse" field.</summary>
    public const int GetinstrumentinforesponseFieldNumber = 9;
    /// <summary>
    /// Field 9, tag 74. Like every oneof member, it returns null when unset rather than an empty
    /// default instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetInstrumentInfoResponse Getinstrumentinforesponse {
      get { return payloadCase_ == PayloadOneofCase.Getinstrumentinforesponse ? (global::Evteto.MGetInstrumentInfoResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getinstrumentinforesponse;
      }
    }

    /// <summary>Field number for the "getqueuedmethodsresponse" field.</summary>
    public const int GetqueuedmethodsresponseFieldNumber = 10;
    /// <summary>
    /// Field 10, tag 82 = (10 &lt;&lt; 3) | 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetQueuedMethodsResponse Getqueuedmethodsresponse {
      get { return payloadCase_ == PayloadOneofCase.Getqueuedmethodsresponse ? (global::Evteto.MGetQueuedMethodsResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getqueuedmethodsresponse;
      }
    }

    /// <summary>Field number for the "openfileresponse" field.</summary>
    public const int OpenfileresponseFieldNumber = 11;
    /// <summary>
    /// Field 11, tag 90. It is written, sized, merged and parsed only when PayloadCase is
    /// Openfileresponse.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MOpenFileResponse Openfileresponse {
      get { return payloadCase_ == PayloadOneofCase.Openfileresponse ? (global::Evteto.MOpenFileResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Openfileresponse;
      }
    }

    /// <summary>Field number for the "writefileresponse" field.</summary>
    public const int WritefileresponseFieldNumber = 12;
    /// <summary>
    /// Field 12, tag 98 = (12 &lt;&lt; 3) | 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MWriteFileResponse Writefileresponse {
      get { return payloadCase_ == PayloadOneofCase.Writefileresponse ? (global::Evteto.MWriteFileResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Writefileresponse;
      }
    }

    /// <summary>Field number for the "readfileresponse" field.</summary>
    public const int ReadfileresponseFieldNumber = 13;
    /// <summary>
    /// Field 13, tag 106. It occupies the same slot as every other payload, so setting it discards,
    /// for example, a pending Writefileresponse.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MReadFileResponse Readfileresponse {
      get { return payloadCase_ == PayloadOneofCase.Readfileresponse ? (global::Evteto.MReadFileResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Readfileresponse;
      }
    }

    /// <summary>Field number for the "closefileresponse" field.</summary>
    public const int ClosefileresponseFieldNumber = 14;
    /// <summary>
    /// Field 14, tag 114 = (14 &lt;&lt; 3) | 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MCloseFileResponse Closefileresponse {
      get { return payloadCase_ == PayloadOneofCase.Closefileresponse ? (global::Evteto.MCloseFileResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Closefileresponse;
      }
    }

    /// <summary>Field number for the "wrongtestresponse" field.</summary>
    public const int WrongtestresponseFieldNumber = 15;
    /// <summary>
    /// Field 15, tag 122. This is the highest field here whose tag fits in one byte, because 122 is
    /// below 128.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MWrongTestResponse Wrongtestresponse {
      get { return payloadCase_ == PayloadOneofCase.Wrongtestresponse ? (global::Evteto.MWrongTestResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Wrongtestresponse;
      }
    }

    /// <summary>Field number for the "enterserviceresponse" field.</summary>
    public const int EnterserviceresponseFieldNumber = 16;
    /// <summary>
    /// Field 16, tag value 130 = (16 &lt;&lt; 3) | 2. That is at least 128, so from here on the tag
    /// takes two varint bytes on the wire and two bytes in CalculateSize.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MEnterServiceResponse Enterserviceresponse {
      get { return payloadCase_ == PayloadOneofCase.Enterserviceresponse ? (global::Evteto.MEnterServiceResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Enterserviceresponse;
      }
    }

    /// <summary>Field number for the "leaveserviceresponse" field.</summary>
    public const int LeaveserviceresponseFieldNumber = 17;
    /// <summary>
    /// Field 17, tag value 138, written as the two bytes 138 and 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MLeaveServiceResponse Leaveserviceresponse {
      get { return payloadCase_ == PayloadOneofCase.Leaveserviceresponse ? (global::Evteto.MLeaveServiceResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Leaveserviceresponse;
      }
    }

    /// <summary>Field number for the "getservicestateresponse" field.</summary>
    public const int GetservicestateresponseFieldNumber = 18;
    /// <summary>
    /// Field 18, tag value 146 = (18 &lt;&lt; 3) | 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetServiceStateResponse Getservicestateresponse {
      get { return payloadCase_ == PayloadOneofCase.Getservicestateresponse ? (global::Evteto.MGetServiceStateResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getservicestateresponse;
      }
    }

    /// <summary>Field number for the "cancelmethodresponse" field.</summary>
    public const int CancelmethodresponseFieldNumber = 19;
    /// <summary>
    /// Field 19, tag value 154; as with the other two-byte tags, the second byte is 1 because 154
    /// &gt;&gt; 7 = 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MCancelMethodResponse Cancelmethodresponse {
      get { return payloadCase_ == PayloadOneofCase.Cancelmethodresponse ? (global::Evteto.MCancelMethodResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Cancelmethodresponse;
      }
    }

    /// <summary>Field number for the "setpropertyresponse" field.</summary>
    public const int SetpropertyresponseFieldNumber = 20;
    /// <summary>
    /// Field 20, tag value 162.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MSetPropertyResponse Setpropertyresponse {
      get { return payloadCase_ == PayloadOneofCase.Setpropertyresponse ? (global::Evteto.MSetPropertyResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Setpropertyresponse;
      }
    }

    /// <summary>Field number for the "getpropertyresponse" field.</summary>
    public const int GetpropertyresponseFieldNumber = 21;
    /// <summary>
    /// Field 21, tag value 170 = (21 &lt;&lt; 3) | 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetPropertyResponse Getpropertyresponse {
      get { return payloadCase_ == PayloadOneofCase.Getpropertyresponse ? (global::Evteto.MGetPropertyResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getpropertyresponse;
      }
    }

    /// <summary>Field number for the "getlistofpropertiesrespose" field.</summary>
    public const int GetlistofpropertiesresposeFieldNumber = 22;
    /// <summary>
    /// Field 22, tag value 178. The property and enum names are used exactly as they appear in the
    /// message definition.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetListOfPropertiesRespose Getlistofpropertiesrespose {
      get { return payloadCase_ == PayloadOneofCase.Getlistofpropertiesrespose ? (global::Evteto.MGetListOfPropertiesRespose) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getlistofpropertiesrespose;
      }
    }

    /// <summary>Field number for the "pingresponse" field.</summary>
    public const int PingresponseFieldNumber = 23;
    /// <summary>
    /// Field 23, tag value 186.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MPingResponse Pingresponse {
      get { return payloadCase_ == PayloadOneofCase.Pingresponse ? (global::Evteto.MPingResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Pingresponse;
      }
    }

    /// <summary>Field number for the "getlistoffilesresponse" field.</summary>
    public const int GetlistoffilesresponseFieldNumber = 24;
    /// <summary>
    /// Field 24, tag value 194 = (24 &lt;&lt; 3) | 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetListOfFilesResponse Getlistoffilesresponse {
      get { return payloadCase_ == PayloadOneofCase.Getlistoffilesresponse ? (global::Evteto.MGetListOfFilesResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getlistoffilesresponse;
      }
    }

    /// <summary>Field number for the "deletefileresponse" field.</summary>
    public const int DeletefileresponseFieldNumber = 25;
    /// <summary>
    /// Field 25, tag value 202.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MDeleteFileResponse Deletefileresponse {
      get { return payloadCase_ == PayloadOneofCase.Deletefileresponse ? (global::Evteto.MDeleteFileResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Deletefileresponse;
      }
    }

    /// <summary>Field number for the "getmethoderrorresponse" field.</summary>
    public const int GetmethoderrorresponseFieldNumber = 26;
    /// <summary>
    /// Field 26, tag value 210.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetMethodErrorResponse Getmethoderrorresponse {
      get { return payloadCase_ == PayloadOneofCase.Getmethoderrorresponse ? (global::Evteto.MGetMethodErrorResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Getmethoderrorresponse;
      }
    }

    /// <summary>Field number for the "backupresponse" field.</summary>
    public const int BackupresponseFieldNumber = 27;
    /// <summary>
    /// Field 27, tag value 218 = (27 &lt;&lt; 3) | 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MBackupResponse Backupresponse {
      get { return payloadCase_ == PayloadOneofCase.Backupresponse ? (global::Evteto.MBackupResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Backupresponse;
      }
    }

    /// <summary>Field number for the "restoreresponse" field.</summary>
    public const int RestoreresponseFieldNumber = 28;
    /// <summary>
    /// Field 28, tag value 226.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MRestoreResponse Restoreresponse {
      get { return payloadCase_ == PayloadOneofCase.Restoreresponse ? (global::Evteto.MRestoreResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Restoreresponse;
      }
    }

    /// <summary>Field number for the "startsoftwareupdateresponse" field.</summary>
    public const int StartsoftwareupdateresponseFieldNumber = 30;
    /// <summary>
    /// Field 30, tag value 242 = (30 &lt;&lt; 3) | 2. No member uses field 29, so a field-29 entry
    /// in the input lands in _unknownFields instead of the payload.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MStartSoftwareUpdateResponse Startsoftwareupdateresponse {
      get { return payloadCase_ == PayloadOneofCase.Startsoftwareupdateresponse ? (global::Evteto.MStartSoftwareUpdateResponse) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Startsoftwareupdateresponse;
      }
    }

    /// <summary>
    /// A single storage slot shared by every oneof property, typed as object and cast back by each
    /// getter. The oneof setters and ClearPayload write it, each keeping it in step with
    /// payloadCase_.
    /// </summary>
    private object payload_;
    /// <summary>Enum of possible cases for the "payload" oneof.</summary>
    public enum PayloadOneofCase {
      /// <summary>
      /// Each case value equals the field number of its property, so the value also identifies the
      /// tag that set it. Value 1 is absent because Id, field 1, is outside the oneof, and 29 is
      /// absent because no member uses that number.
      /// </summary>
      None = 0,
      Opensessionresponse = 2,
      Closesessionresponse = 3,
      Executemethodresponse = 4,
      Getmethodstateresponse = 5,
      Getmethodprogressresponse = 6,
      Getmethodresultsresponse = 7,
      Cleanupmethodresponse = 8,
      Getinstrumentinforesponse = 9,
      Getqueuedmethodsresponse = 10,
      Openfileresponse = 11,
      Writefileresponse = 12,
      Readfileresponse = 13,
      Closefileresponse = 14,
      Wrongtestresponse = 15,
      Enterserviceresponse = 16,
      Leaveserviceresponse = 17,
      Getservicestateresponse = 18,
      Cancelmethodresponse = 19,
      Setpropertyresponse = 20,
      Getpropertyresponse = 21,
      Getlistofpropertiesrespose = 22,
      Pingresponse = 23,
      Getlistoffilesresponse = 24,
      Deletefileresponse = 25,
      Getmethoderrorresponse = 26,
      Backupresponse = 27,
      Restoreresponse = 28,
      Startsoftwareupdateresponse = 30,
    }
    /// <summary>
    /// Discriminator for payload_. It starts at None, the state in which every payload getter
    /// returns null.
    /// </summary>
    private PayloadOneofCase payloadCase_ = PayloadOneofCase.None;
    /// <summary>
    /// Read-only view of the discriminator. Callers switch on it to learn which typed property
    /// holds the payload; it changes only through the oneof setters and ClearPayload.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public PayloadOneofCase PayloadCase {
      get { return payloadCase_; }
    }

    /// <summary>
    /// Empties the oneof without touching Id or unknown fields. Afterwards every payload getter
    /// returns null and nothing from the oneof is serialized.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearPayload() {
      payloadCase_ = PayloadOneofCase.None;
      payload_ = null;
    }

    /// <summary>
    /// Casts with 'as', so an argument that is not an MResponse becomes null and the typed overload
    /// returns false.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as MResponse);
    }

    /// <summary>
    /// Value equality: Id, each payload property, the active case and the unknown fields must all
    /// match.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(MResponse other) {
      // A null argument is never equal to an existing instance.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // The same reference is equal to itself, which skips the field-by-field comparison.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      // Inactive getters return null on both sides, and object.Equals(null, null) is true, so each
      // of these lines passes unless that case is active on at least one side. For two messages
      // that each hold a Pingresponse, only the Pingresponse line actually compares, using the
      // sub-messages' own Equals.
      if (!object.Equals(Opensessionresponse, other.Opensessionresponse)) return false;
      if (!object.Equals(Closesessionresponse, other.Closesessionresponse)) return false;
      if (!object.Equals(Executemethodresponse, other.Executemethodresponse)) return false;
      if (!object.Equals(Getmethodstateresponse, other.Getmethodstateresponse)) return false;
      if (!object.Equals(Getmethodprogressresponse, other.Getmethodprogressresponse)) return false;
      if (!object.Equals(Getmethodresultsresponse, other.Getmethodresultsresponse)) return false;
      if (!object.Equals(Cleanupmethodresponse, other.Cleanupmethodresponse)) return false;
      if (!object.Equals(Getinstrumentinforesponse, other.Getinstrumentinforesponse)) return false;
      if (!object.Equals(Getqueuedmethodsresponse, other.Getqueuedmethodsresponse)) return false;
      if (!object.Equals(Openfileresponse, other.Openfileresponse)) return false;
      if (!object.Equals(Writefileresponse, other.Writefileresponse)) return false;
      if (!object.Equals(Readfileresponse, other.Readfileresponse)) return false;
      if (!object.Equals(Closefileresponse, other.Closefileresponse)) return false;
      if (!object.Equals(Wrongtestresponse, other.Wrongtestresponse)) return false;
      if (!object.Equals(Enterserviceresponse, other.Enterserviceresponse)) return false;
      if (!object.Equals(Leaveserviceresponse, other.Leaveserviceresponse)) return false;
      if (!object.Equals(Getservicestateresponse, other.Getservicestateresponse)) return false;
      if (!object.Equals(Cancelmethodresponse, other.Cancelmethodresponse)) return false;
      if (!object.Equals(Setpropertyresponse, other.Setpropertyresponse)) return false;
      if (!object.Equals(Getpropertyresponse, other.Getpropertyresponse)) return false;
      if (!object.Equals(Getlistofpropertiesrespose, other.Getlistofpropertiesrespose)) return false;
      if (!object.Equals(Pingresponse, other.Pingresponse)) return false;
      if (!object.Equals(Getlistoffilesresponse, other.Getlistoffilesresponse)) return false;
      if (!object.Equals(Deletefileresponse, other.Deletefileresponse)) return false;
      if (!object.Equals(Getmethoderrorresponse, other.Getmethoderrorresponse)) return false;
      if (!object.Equals(Backupresponse, other.Backupresponse)) return false;
      if (!object.Equals(Restoreresponse, other.Restoreresponse)) return false;
      if (!object.Equals(Startsoftwareupdateresponse, other.Startsoftwareupdateresponse)) return false;
      if (PayloadCase != other.PayloadCase) return false;
      // Static object.Equals covers a null set on either side: null against null is equal, null
      // against non-null is not, and otherwise the set's own Equals decides.
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in Id when it is nonzero, the active payload's hash, the case number
    /// and the unknown fields. These are the same parts Equals compares.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // A zero Id adds nothing, matching how zero is treated as unset when writing and merging.
      if (Id != 0) hash ^= Id.GetHashCode();
      // At most one of these lines fires, the one for the active case. Its getter is not null
      // there, because a case other than None is set only together with a non-null value.
      if (payloadCase_ == PayloadOneofCase.Opensessionresponse) hash ^= Opensessionresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Closesessionresponse) hash ^= Closesessionresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Executemethodresponse) hash ^= Executemethodresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getmethodstateresponse) hash ^= Getmethodstateresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getmethodprogressresponse) hash ^= Getmethodprogressresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getmethodresultsresponse) hash ^= Getmethodresultsresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Cleanupmethodresponse) hash ^= Cleanupmethodresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getinstrumentinforesponse) hash ^= Getinstrumentinforesponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getqueuedmethodsresponse) hash ^= Getqueuedmethodsresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Openfileresponse) hash ^= Openfileresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Writefileresponse) hash ^= Writefileresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Readfileresponse) hash ^= Readfileresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Closefileresponse) hash ^= Closefileresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Wrongtestresponse) hash ^= Wrongtestresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Enterserviceresponse) hash ^= Enterserviceresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Leaveserviceresponse) hash ^= Leaveserviceresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getservicestateresponse) hash ^= Getservicestateresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Cancelmethodresponse) hash ^= Cancelmethodresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Setpropertyresponse) hash ^= Setpropertyresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getpropertyresponse) hash ^= Getpropertyresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getlistofpropertiesrespose) hash ^= Getlistofpropertiesrespose.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Pingresponse) hash ^= Pingresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getlistoffilesresponse) hash ^= Getlistoffilesresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Deletefileresponse) hash ^= Deletefileresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Getmethoderrorresponse) hash ^= Getmethoderrorresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Backupresponse) hash ^= Backupresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Restoreresponse) hash ^= Restoreresponse.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Startsoftwareupdateresponse) hash ^= Startsoftwareupdateresponse.GetHashCode();
      // The case number is mixed in as well. For example, an empty message (Id 0, case None, no
      // unknown fields) hashes to 1 ^ 0 = 1, while one holding a payload of case 23 also XORs in
      // 23.
      hash ^= (int) payloadCase_;
      // A null set means no unknown fields were read and adds nothing.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <summary>
    /// Renders the message as diagnostic JSON through JsonFormatter.ToDiagnosticString, which reads
    /// field names and types via Descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Public serialization entry. WriteRawMessage passes control to InternalWriteTo below, so the
    /// field order and tag bytes are defined in one place.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    /// <summary>
    /// Writes fields in ascending field number: Id first, then the single active payload, then any
    /// unknown fields. Each message field is its tag followed by WriteMessage, which emits a length
    /// prefix and then the sub-message bytes. CalculateSize must count exactly these bytes for the
    /// output to match the size reported to callers.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Zero is skipped, so a message with Id 0, no payload and no unknown fields writes no bytes
      // at all.
      if (Id != 0) {
        // Tag 8 means field 1 with wire type 0, a varint.
        output.WriteRawTag(8);
        output.WriteInt32(Id);
      }
      if (payloadCase_ == PayloadOneofCase.Opensessionresponse) {
        // 18 = (2 << 3) | 2. Every one-byte tag through field 15 follows the same formula; for
        // example, field 9 gives 74.
        output.WriteRawTag(18);
        output.WriteMessage(Opensessionresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Closesessionresponse) {
        // Only one of these if-blocks can run, because payloadCase_ holds a single value; the rest
        // are skipped.
        output.WriteRawTag(26);
        output.WriteMessage(Closesessionresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Executemethodresponse) {
        output.WriteRawTag(34);
        output.WriteMessage(Executemethodresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getmethodstateresponse) {
        output.WriteRawTag(42);
        output.WriteMessage(Getmethodstateresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getmethodprogressresponse) {
        output.WriteRawTag(50);
        output.WriteMessage(Getmethodprogressresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getmethodresultsresponse) {
        output.WriteRawTag(58);
        output.WriteMessage(Getmethodresultsresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Cleanupmethodresponse) {
        output.WriteRawTag(66);
        output.WriteMessage(Cleanupmethodresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getinstrumentinforesponse) {
        output.WriteRawTag(74);
        output.WriteMessage(Getinstrumentinforesponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getqueuedmethodsresponse) {
        output.WriteRawTag(82);
        output.WriteMessage(Getqueuedmethodsresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Openfileresponse) {
        output.WriteRawTag(90);
        output.WriteMessage(Openfileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Writefileresponse) {
        output.WriteRawTag(98);
        output.WriteMessage(Writefileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Readfileresponse) {
        output.WriteRawTag(106);
        output.WriteMessage(Readfileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Closefileresponse) {
        output.WriteRawTag(114);
        output.WriteMessage(Closefileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Wrongtestresponse) {
        output.WriteRawTag(122);
        output.WriteMessage(Wrongtestresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Enterserviceresponse) {
        // Field 16 needs a two-byte varint tag. (16 << 3) | 2 = 130; its low seven bits (2) go out
        // with the high bit set, which is 130 again, and 130 >> 7 = 1 follows as the second byte.
        output.WriteRawTag(130, 1);
        output.WriteMessage(Enterserviceresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Leaveserviceresponse) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(Leaveserviceresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getservicestateresponse) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(Getservicestateresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Cancelmethodresponse) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(Cancelmethodresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Setpropertyresponse) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(Setpropertyresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getpropertyresponse) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(Getpropertyresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getlistofpropertiesrespose) {
        // Same two-byte scheme: 178 & 0x7F = 50, emitted with the continuation bit as 178, then
        // 178 >> 7 = 1.
        output.WriteRawTag(178, 1);
        output.WriteMessage(Getlistofpropertiesrespose);
      }
      if (payloadCase_ == PayloadOneofCase.Pingresponse) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(Pingresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getlistoffilesresponse) {
        output.WriteRawTag(194, 1);
        output.WriteMessage(Getlistoffilesresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Deletefileresponse) {
        output.WriteRawTag(202, 1);
        output.WriteMessage(Deletefileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getmethoderrorresponse) {
        output.WriteRawTag(210, 1);
        output.WriteMessage(Getmethoderrorresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Backupresponse) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(Backupresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Restoreresponse) {
        output.WriteRawTag(226, 1);
        output.WriteMessage(Restoreresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Startsoftwareupdateresponse) {
        // Field 30: (30 << 3) | 2 = 242. 242 & 0x7F = 114, written with the high bit as 242, then
        // 242 >> 7 = 1.
        output.WriteRawTag(242, 1);
        output.WriteMessage(Startsoftwareupdateresponse);
      }
      if (_unknownFields != null) {
        // Unknown fields go last, so a parsed field whose number was unrecognized is written back
        // after the known fields, not necessarily where it stood in the input.
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Returns the number of bytes InternalWriteTo will produce: for each present field, its tag
    /// length plus its encoded value.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (Id != 0) {
        // One tag byte plus the varint length of Id. For example, Id 300 gives 1 + 2 = 3 bytes,
        // while a negative Id gives 1 + 10, because int32 negatives are sign-extended to 64 bits
        // on the wire.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Id);
      }
      if (payloadCase_ == PayloadOneofCase.Opensessionresponse) {
        // ComputeMessageSize includes the length prefix: a 5-byte sub-message counts 1 + 5 = 6,
        // and adding 1 for tag 18 gives 7.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Opensessionresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Closesessionresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Closesessionresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Executemethodresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Executemethodresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getmethodstateresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Getmethodstateresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getmethodprogressresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Getmethodprogressresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getmethodresultsresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Getmethodresultsresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Cleanupmethodresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Cleanupmethodresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getinstrumentinforesponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Getinstrumentinforesponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getqueuedmethodsresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Getqueuedmethodsresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Openfileresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Openfileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Writefileresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Writefileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Readfileresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Readfileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Closefileresponse) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Closefileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Wrongtestresponse) {
        // Field 15 is the last to add 1, matching the one-byte tag 122 written for it.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Wrongtestresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Enterserviceresponse) {
        // From field 16 on the tag is two bytes, matching the two-byte WriteRawTag calls. Adding 1
        // here would make the reported size one byte short of the real output.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Enterserviceresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Leaveserviceresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Leaveserviceresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getservicestateresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Getservicestateresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Cancelmethodresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Cancelmethodresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Setpropertyresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Setpropertyresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getpropertyresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Getpropertyresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getlistofpropertiesrespose) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Getlistofpropertiesrespose);
      }
      if (payloadCase_ == PayloadOneofCase.Pingresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Pingresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getlistoffilesresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Getlistoffilesresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Deletefileresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Deletefileresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Getmethoderrorresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Getmethoderrorresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Backupresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Backupresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Restoreresponse) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Restoreresponse);
      }
      if (payloadCase_ == PayloadOneofCase.Startsoftwareupdateresponse) {
        // Field 30 also counts 2 tag bytes, since 242 needs two varint bytes.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Startsoftwareupdateresponse);
      }
      if (_unknownFields != null) {
        // Unknown fields add their own encoded size, tags included.
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Folds other into this message: a nonzero Id overwrites, the payload is combined according to
    /// its case, and unknown fields are added.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(MResponse other) {
      // A null source leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Id 0 in other counts as unset, so it cannot clear a nonzero Id here. If this.Id is 7,
      // merging other.Id 0 keeps 7, while other.Id 9 turns it into 9.
      if (other.Id != 0) {
        Id = other.Id;
      }
      // If this message already holds the same case, the existing sub-message is kept and other's
      // contents are merged into it. If it holds a different case, that getter returns null, so a
      // new empty sub-message is set, discarding the old payload, and then filled from other. When
      // other's case is None, nothing in the oneof changes.
      switch (other.PayloadCase) {
        case PayloadOneofCase.Opensessionresponse:
          if (Opensessionresponse == null) {
            Opensessionresponse = new global::Evteto.MOpenSessionResponse();
          }
          // How the sub-message's fields combine is left to the sub-message's own MergeFrom; this
          // line only routes the call.
          Opensessionresponse.MergeFrom(other.Opensessionresponse);
          break;
        case PayloadOneofCase.Closesessionresponse:
          if (Closesessionresponse == null) {
            Closesessionresponse = new global::Evteto.MCloseSessionResponse();
          }
          Closesessionresponse.MergeFrom(other.Closesessionresponse);
          break;
        case PayloadOneofCase.Executemethodresponse:
          if (Executemethodresponse == null) {
            Executemethodresponse = new global::Evteto.MExecuteMethodResponse();
          }
          Executemethodresponse.MergeFrom(other.Executemethodresponse);
          break;
        case PayloadOneofCase.Getmethodstateresponse:
          if (Getmethodstateresponse == null) {
            Getmethodstateresponse = new global::Evteto.MGetMethodStateResponse();
          }
          Getmethodstateresponse.MergeFrom(other.Getmethodstateresponse);
          break;
        case PayloadOneofCase.Getmethodprogressresponse:
          if (Getmethodprogressresponse == null) {
            Getmethodprogressresponse = new global::Evteto.MGetMethodProgressResponse();
          }
          Getmethodprogressresponse.MergeFrom(other.Getmethodprogressresponse);
          break;
        case PayloadOneofCase.Getmethodresultsresponse:
          if (Getmethodresultsresponse == null) {
            Getmethodresultsresponse = new global::Evteto.MGetMethodResultsResponse();
          }
          Getmethodresultsresponse.MergeFrom(other.Getmethodresultsresponse);
          break;
        case PayloadOneofCase.Cleanupmethodresponse:
          if (Cleanupmethodresponse == null) {
            Cleanupmethodresponse = new global::Evteto.MCleanupMethodResponse();
          }
          Cleanupmethodresponse.MergeFrom(other.Cleanupmethodresponse);
          break;
        case PayloadOneofCase.Getinstrumentinforesponse:
          if (Getinstrumentinforesponse == null) {
            Getinstrumentinforesponse = new global::Evteto.MGetInstrumentInfoResponse();
          }
          Getinstrumentinforesponse.MergeFrom(other.Getinstrumentinforesponse);
          break;
        case PayloadOneofCase.Getqueuedmethodsresponse:
          if (Getqueuedmethodsresponse == null) {
            Getqueuedmethodsresponse = new global::Evteto.MGetQueuedMethodsResponse();
          }
          Getqueuedmethodsresponse.MergeFrom(other.Getqueuedmethodsresponse);
          break;
        case PayloadOneofCase.Openfileresponse:
          if (Openfileresponse == null) {
            Openfileresponse = new global::Evteto.MOpenFileResponse();
          }
          Openfileresponse.MergeFrom(other.Openfileresponse);
          break;
        case PayloadOneofCase.Writefileresponse:
          if (Writefileresponse == null) {
            Writefileresponse = new global::Evteto.MWriteFileResponse();
          }
          Writefileresponse.MergeFrom(other.Writefileresponse);
          break;
        case PayloadOneofCase.Readfileresponse:
          if (Readfileresponse == null) {
            Readfileresponse = new global::Evteto.MReadFileResponse();
          }
          Readfileresponse.MergeFrom(other.Readfileresponse);
          break;
        case PayloadOneofCase.Closefileresponse:
          if (Closefileresponse == null) {
            Closefileresponse = new global::Evteto.MCloseFileResponse();
          }
          Closefileresponse.MergeFrom(other.Closefileresponse);
          break;
        case PayloadOneofCase.Wrongtestresponse:
          if (Wrongtestresponse == null) {
            Wrongtestresponse = new global::Evteto.MWrongTestResponse();
          }
          Wrongtestresponse.MergeFrom(other.Wrongtestresponse);
          break;
        case PayloadOneofCase.Enterserviceresponse:
          if (Enterserviceresponse == null) {
            Enterserviceresponse = new global::Evteto.MEnterServiceResponse();
          }
          Enterserviceresponse.MergeFrom(other.Enterserviceresponse);
          break;
        case PayloadOneofCase.Leaveserviceresponse:
          if (Leaveserviceresponse == null) {
            Leaveserviceresponse = new global::Evteto.MLeaveServiceResponse();
          }
          Leaveserviceresponse.MergeFrom(other.Leaveserviceresponse);
          break;
        case PayloadOneofCase.Getservicestateresponse:
          if (Getservicestateresponse == null) {
            Getservicestateresponse = new global::Evteto.MGetServiceStateResponse();
          }
          Getservicestateresponse.MergeFrom(other.Getservicestateresponse);
          break;
        case PayloadOneofCase.Cancelmethodresponse:
          if (Cancelmethodresponse == null) {
            Cancelmethodresponse = new global::Evteto.MCancelMethodResponse();
          }
          Cancelmethodresponse.MergeFrom(other.Cancelmethodresponse);
          break;
        case PayloadOneofCase.Setpropertyresponse:
          if (Setpropertyresponse == null) {
            Setpropertyresponse = new global::Evteto.MSetPropertyResponse();
          }
          Setpropertyresponse.MergeFrom(other.Setpropertyresponse);
          break;
        case PayloadOneofCase.Getpropertyresponse:
          if (Getpropertyresponse == null) {
            Getpropertyresponse = new global::Evteto.MGetPropertyResponse();
          }
          Getpropertyresponse.MergeFrom(other.Getpropertyresponse);
          break;
        case PayloadOneofCase.Getlistofpropertiesrespose:
          if (Getlistofpropertiesrespose == null) {
            Getlistofpropertiesrespose = new global::Evteto.MGetListOfPropertiesRespose();
          }
          Getlistofpropertiesrespose.MergeFrom(other.Getlistofpropertiesrespose);
          break;
        case PayloadOneofCase.Pingresponse:
          if (Pingresponse == null) {
            Pingresponse = new global::Evteto.MPingResponse();
          }
          Pingresponse.MergeFrom(other.Pingresponse);
          break;
        case PayloadOneofCase.Getlistoffilesresponse:
          if (Getlistoffilesresponse == null) {
            Getlistoffilesresponse = new global::Evteto.MGetListOfFilesResponse();
          }
          Getlistoffilesresponse.MergeFrom(other.Getlistoffilesresponse);
          break;
        case PayloadOneofCase.Deletefileresponse:
          if (Deletefileresponse == null) {
            Deletefileresponse = new global::Evteto.MDeleteFileResponse();
          }
          Deletefileresponse.MergeFrom(other.Deletefileresponse);
          break;
        case PayloadOneofCase.Getmethoderrorresponse:
          if (Getmethoderrorresponse == null) {
            Getmethoderrorresponse = new global::Evteto.MGetMethodErrorResponse();
          }
          Getmethoderrorresponse.MergeFrom(other.Getmethoderrorresponse);
          break;
        case PayloadOneofCase.Backupresponse:
          if (Backupresponse == null) {
            Backupresponse = new global::Evteto.MBackupResponse();
          }
          Backupresponse.MergeFrom(other.Backupresponse);
          break;
        case PayloadOneofCase.Restoreresponse:
          if (Restoreresponse == null) {
            Restoreresponse = new global::Evteto.MRestoreResponse();
          }
          Restoreresponse.MergeFrom(other.Restoreresponse);
          break;
        case PayloadOneofCase.Startsoftwareupdateresponse:
          if (Startsoftwareupdateresponse == null) {
            Startsoftwareupdateresponse = new global::Evteto.MStartSoftwareUpdateResponse();
          }
          Startsoftwareupdateresponse.MergeFrom(other.Startsoftwareupdateresponse);
          break;
      }

      // Unknown fields accumulate: other's set is merged into this one's instead of replacing it.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads from a stream into this existing instance via ReadRawMessage, which runs
    /// InternalMergeFrom. Values already present are kept unless the input supplies new ones.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    /// <summary>
    /// Reads tags until ReadTag returns 0, which marks the end of the input or of the current
    /// length-limited message. It dispatches on the whole tag value, field number and wire type
    /// together, so a known field number with an unexpected wire type does not match its case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag without a case goes here and is preserved. For example, tag 10 is field 1
            // with wire type 2, which does not equal case 8, so it is stored as an unknown field
            // and Id stays untouched.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Later occurrences overwrite earlier ones, so the last Id in the input wins.
            Id = input.ReadInt32();
            break;
          }
          case 18: {
            // A fresh sub-message is built. If field 2 is already the active case, the current
            // payload is first merged into it, and then the input bytes are read on top. As a
            // result, two field-2 entries in one input combine, while a field-2 entry after a
            // different case replaces that payload.
            global::Evteto.MOpenSessionResponse subBuilder = new global::Evteto.MOpenSessionResponse();
            if (payloadCase_ == PayloadOneofCase.Opensessionresponse) {
              subBuilder.MergeFrom(Opensessionresponse);
            }
            input.ReadMessage(subBuilder);
            // The setter switches payloadCase_, so the newly built instance becomes the only
            // payload.
            Opensessionresponse = subBuilder;
            break;
          }
          case 26: {
            global::Evteto.MCloseSessionResponse subBuilder = new global::Evteto.MCloseSessionResponse();
            if (payloadCase_ == PayloadOneofCase.Closesessionresponse) {
              subBuilder.MergeFrom(Closesessionresponse);
            }
            input.ReadMessage(subBuilder);
            Closesessionresponse = subBuilder;
            break;
          }
          case 34: {
            // Example: an input holding field 2 and then field 4 ends with PayloadCase
            // Executemethodresponse and a null Opensessionresponse, because this setter replaced
            // the earlier payload.
            global::Evteto.MExecuteMethodResponse subBuilder = new global::Evteto.MExecuteMethodResponse();
            if (payloadCase_ == PayloadOneofCase.Executemethodresponse) {
              subBuilder.MergeFrom(Executemethodresponse);
            }
            input.ReadMessage(subBuilder);
            Executemethodresponse = subBuilder;
            break;
          }
          case 42: {
            global::Evteto.MGetMethodStateResponse subBuilder = new global::Evteto.MGetMethodStateResponse();
            if (payloadCase_ == PayloadOneofCase.Getmethodstateresponse) {
              subBuilder.MergeFrom(Getmethodstateresponse);
            }
            input.ReadMessage(subBuilder);
            Getmethodstateresponse = subBuilder;
            break;
          }
          case 50: {
            global::Evteto.MGetMethodProgressResponse subBuilder = new global::Evteto.MGetMethodProgressResponse();
            if (payloadCase_ == PayloadOneofCase.Getmethodprogressresponse) {
              subBuilder.MergeFrom(Getmethodprogressresponse);
            }
            input.ReadMessage(subBuilder);
            Getmethodprogressresponse = subBuilder;
            break;
          }
          case 58: {
            global::Evteto.MGetMethodResultsResponse subBuilder = new global::Evteto.MGetMethodResultsResponse();
            if (payloadCase_ == PayloadOneofCase.Getmethodresultsresponse) {
              subBuilder.MergeFrom(Getmethodresultsresponse);
            }
            input.ReadMessage(subBuilder);
            Getmethodresultsresponse = subBuilder;
            break;
          }
          case 66: {
            global::Evteto.MCleanupMethodResponse subBuilder = new global::Evteto.MCleanupMethodResponse();
            if (payloadCase_ == PayloadOneofCase.Cleanupmethodresponse) {
              subBuilder.MergeFrom(Cleanupmethodresponse);
            }
            input.ReadMessage(subBuilder);
            Cleanupmethodresponse = subBuilder;
            break;
          }
          case 74: {
            // Across different cases, the oneof field that appears last in the input determines
            // the final payload.
            global::Evteto.MGetInstrumentInfoResponse subBuilder = new global::Evteto.MGetInstrumentInfoResponse();
            if (payloadCase_ == PayloadOneofCase.Getinstrumentinforesponse) {
              subBuilder.MergeFrom(Getinstrumentinforesponse);
            }
            input.ReadMessage(subBuilder);
            Getinstrumentinforesponse = subBuilder;
            break;
          }
          case 82: {
            global::Evteto.MGetQueuedMethodsResponse subBuilder = new global::Evteto.MGetQueuedMethodsResponse();
            if (payloadCase_ == PayloadOneofCase.Getqueuedmethodsresponse) {
              subBuilder.MergeFrom(Getqueuedmethodsresponse);
            }
            input.ReadMessage(subBuilder);
            Getqueuedmethodsresponse = subBuilder;
            break;
          }
          case 90: {
            global::Evteto.MOpenFileResponse subBuilder = new global::Evteto.MOpenFileResponse();
            if (payloadCase_ == PayloadOneofCase.Openfileresponse) {
              subBuilder.MergeFrom(Openfileresponse);
            }
            input.ReadMessage(subBuilder);
            Openfileresponse = subBuilder;
            break;
          }
          case 98: {
            global::Evteto.MWriteFileResponse subBuilder = new global::Evteto.MWriteFileResponse();
            if (payloadCase_ == PayloadOneofCase.Writefileresponse) {
              subBuilder.MergeFrom(Writefileresponse);
            }
            input.ReadMessage(subBuilder);
            Writefileresponse = subBuilder;
            break;
          }
          case 106: {
            global::Evteto.MReadFileResponse subBuilder = new global::Evteto.MReadFileResponse();
            if (payloadCase_ == PayloadOneofCase.Readfileresponse) {
              subBuilder.MergeFrom(Readfileresponse);
            }
            input.ReadMessage(subBuilder);
            Readfileresponse = subBuilder;
            break;
          }
          case 114: {
            global::Evteto.MCloseFileResponse subBuilder = new global::Evteto.MCloseFileResponse();
            if (payloadCase_ == PayloadOneofCase.Closefileresponse) {
              subBuilder.MergeFrom(Closefileresponse);
            }
            input.ReadMessage(subBuilder);
            Closefileresponse = subBuilder;
            break;
          }
          case 122: {
            global::Evteto.MWrongTestResponse subBuilder = new global::Evteto.MWrongTestResponse();
            if (payloadCase_ == PayloadOneofCase.Wrongtestresponse) {
              subBuilder.MergeFrom(Wrongtestresponse);
            }
            input.ReadMessage(subBuilder);
            Wrongtestresponse = subBuilder;
            break;
          }
          // 130 is the decoded tag value of field 16 as ReadTag returns it, not the first wire
          // byte taken alone; the same holds for 138 through 242 below.
          case 130: {
            global::Evteto.MEnterServiceResponse subBuilder = new global::Evteto.MEnterServiceResponse();
            if (payloadCase_ == PayloadOneofCase.Enterserviceresponse) {
              subBuilder.MergeFrom(Enterserviceresponse);
            }
            input.ReadMessage(subBuilder);
            Enterserviceresponse = subBuilder;
            break;
          }
          case 138: {
            global::Evteto.MLeaveServiceResponse subBuilder = new global::Evteto.MLeaveServiceResponse();
            if (payloadCase_ == PayloadOneofCase.Leaveserviceresponse) {
              subBuilder.MergeFrom(Leaveserviceresponse);
            }
            input.ReadMessage(subBuilder);
            Leaveserviceresponse = subBuilder;
            break;
          }
          case 146: {
            global::Evteto.MGetServiceStateResponse subBuilder = new global::Evteto.MGetServiceStateResponse();
            if (payloadCase_ == PayloadOneofCase.Getservicestateresponse) {
              subBuilder.MergeFrom(Getservicestateresponse);
            }
            input.ReadMessage(subBuilder);
            Getservicestateresponse = subBuilder;
            break;
          }
          case 154: {
            global::Evteto.MCancelMethodResponse subBuilder = new global::Evteto.MCancelMethodResponse();
            if (payloadCase_ == PayloadOneofCase.Cancelmethodresponse) {
              subBuilder.MergeFrom(Cancelmethodresponse);
            }
            input.ReadMessage(subBuilder);
            Cancelmethodresponse = subBuilder;
            break;
          }
          case 162: {
            global::Evteto.MSetPropertyResponse subBuilder = new global::Evteto.MSetPropertyResponse();
            if (payloadCase_ == PayloadOneofCase.Setpropertyresponse) {
              subBuilder.MergeFrom(Setpropertyresponse);
            }
            input.ReadMessage(subBuilder);
            Setpropertyresponse = subBuilder;
            break;
          }
          case 170: {
            global::Evteto.MGetPropertyResponse subBuilder = new global::Evteto.MGetPropertyResponse();
            if (payloadCase_ == PayloadOneofCase.Getpropertyresponse) {
              subBuilder.MergeFrom(Getpropertyresponse);
            }
            input.ReadMessage(subBuilder);
            Getpropertyresponse = subBuilder;
            break;
          }
          case 178: {
            // Field 22 follows the same pre-fill-then-read pattern; the pre-fill matters only when
            // this exact case is already active.
            global::Evteto.MGetListOfPropertiesRespose subBuilder = new global::Evteto.MGetListOfPropertiesRespose();
            if (payloadCase_ == PayloadOneofCase.Getlistofpropertiesrespose) {
              subBuilder.MergeFrom(Getlistofpropertiesrespose);
            }
            input.ReadMessage(subBuilder);
            Getlistofpropertiesrespose = subBuilder;
            break;
          }
          case 186: {
            global::Evteto.MPingResponse subBuilder = new global::Evteto.MPingResponse();
            if (payloadCase_ == PayloadOneofCase.Pingresponse) {
              subBuilder.MergeFrom(Pingresponse);
            }
            input.ReadMessage(subBuilder);
            Pingresponse = subBuilder;
            break;
          }
          case 194: {
            global::Evteto.MGetListOfFilesResponse subBuilder = new global::Evteto.MGetListOfFilesResponse();
            if (payloadCase_ == PayloadOneofCase.Getlistoffilesresponse) {
              subBuilder.MergeFrom(Getlistoffilesresponse);
            }
            input.ReadMessage(subBuilder);
            Getlistoffilesresponse = subBuilder;
            break;
          }
          case 202: {
            global::Evteto.MDeleteFileResponse subBuilder = new global::Evteto.MDeleteFileResponse();
            if (payloadCase_ == PayloadOneofCase.Deletefileresponse) {
              subBuilder.MergeFrom(Deletefileresponse);
            }
            input.ReadMessage(subBuilder);
            Deletefileresponse = subBuilder;
            break;
          }
          case 210: {
            global::Evteto.MGetMethodErrorResponse subBuilder = new global::Evteto.MGetMethodErrorResponse();
            if (payloadCase_ == PayloadOneofCase.Getmethoderrorresponse) {
              subBuilder.MergeFrom(Getmethoderrorresponse);
            }
            input.ReadMessage(subBuilder);
            Getmethoderrorresponse = subBuilder;
            break;
          }
          case 218: {
            global::Evteto.MBackupResponse subBuilder = new global::Evteto.MBackupResponse();
            if (payloadCase_ == PayloadOneofCase.Backupresponse) {
              subBuilder.MergeFrom(Backupresponse);
            }
            input.ReadMessage(subBuilder);
            Backupresponse = subBuilder;
            break;
          }
          case 226: {
            global::Evteto.MRestoreResponse subBuilder = new global::Evteto.MRestoreResponse();
            if (payloadCase_ == PayloadOneofCase.Restoreresponse) {
              subBuilder.MergeFrom(Restoreresponse);
            }
            input.ReadMessage(subBuilder);
            Restoreresponse = subBuilder;
            break;
          }
          // Tag 242 is field 30. Field-29 entries have no case and go to the default branch
          // instead.
          case 242: {
            global::Evteto.MStartSoftwareUpdateResponse subBuilder = new global::Evteto.MStartSoftwareUpdateResponse();
            if (payloadCase_ == PayloadOneofCase.Startsoftwareupdateresponse) {
              subBuilder.MergeFrom(Startsoftwareupdateresponse);
            }
            input.ReadMessage(subBuilder);
            Startsoftwareupdateresponse = subBuilder;
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
