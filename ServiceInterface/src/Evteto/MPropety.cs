/*
 * Defines two protobuf message types that read and write the protobuf binary wire format and keep
 * any fields they do not recognise. MGetServiceStateResponse holds a state enum and a success
 * flag, and omits either one from the output while it has its zero default. MProperty holds
 * exactly one of nine typed values in a single oneof slot: one object field plus a case marker,
 * which every accessor, writer and reader checks. For both types, CalculateSize and
 * InternalWriteTo test the same conditions, so the computed size matches the bytes written, and
 * parsing goes through InternalMergeFrom, which dispatches on the raw wire tag.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Evteto {

  #region Messages

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGenerated()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public sealed partial class MGetServiceStateResponse : pb::IMessage<MGetServiceStateResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory hands the shared parser a fresh, empty instance for every parse, so parsed
    /// messages never share state with one another.
    /// </summary>
    private static readonly pb::MessageParser<MGetServiceStateResponse> _parser = new pb::MessageParser<MGetServiceStateResponse>(() => new MGetServiceStateResponse());
    /// <summary>
    /// Holds fields whose tag matches no known case, so a later write sends them back out
    /// unchanged; it stays null until the first unrecognised field is read or merged.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Entry point for parsing bytes or streams into new instances through the parser declared
    /// above.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<MGetServiceStateResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message by its position in the file descriptor's message list, so the index
      // must match where the message sits in that descriptor.
      get { return global::Evteto.Lars3MessageReflection.Descriptor.MessageTypes[43]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MGetServiceStateResponse() {
      
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MGetServiceStateResponse(MGetServiceStateResponse other) : this() {
      // Both fields are value types and are copied directly; the unknown-field set is cloned, so
      // later merges into the copy do not show up in the source.
      servicestate_ = other.servicestate_;
      success_ = other.success_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MGetServiceStateResponse Clone() {
      // Delegates to the copy constructor, so the clone is independent of this instance, including
      // its unknown fields.
      return new MGetServiceStateResponse(this);
    }

    /// <summary>Field number for the "servicestate" field.</summary>
    public const int ServicestateFieldNumber = 1;
    /// <summary>
    /// Starts at KNull (0), which is also the value that InternalWriteTo and CalculateSize leave
    /// out of the output.
    /// </summary>
    private global::Evteto.MGetServiceStateResponse.Types.EServiceState servicestate_ = global::Evteto.MGetServiceStateResponse.Types.EServiceState.KNull;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Evteto.MGetServiceStateResponse.Types.EServiceState Servicestate {
      get { return servicestate_; }
      set {
        // Accepts any value without a range check, including numbers cast from ints that match no
        // named member.
        servicestate_ = value;
      }
    }

    /// <summary>Field number for the "success" field.</summary>
    public const int SuccessFieldNumber = 2;
    private bool success_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Success {
      get { return success_; }
      set {
        success_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as MGetServiceStateResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(MGetServiceStateResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares both fields and then the unknown-field sets; two instances that both have no
      // unknown fields (both null) count as equal.
      if (Servicestate != other.Servicestate) return false;
      if (Success != other.Success) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only non-default fields change the hash, starting from 1 and combined by XOR, so a fresh
      // instance hashes to 1 and equal instances hash alike.
      if (Servicestate != global::Evteto.MGetServiceStateResponse.Types.EServiceState.KNull) hash ^= Servicestate.GetHashCode();
      if (Success != false) hash ^= Success.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders the message as diagnostic JSON for logs and debugging.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo below, so all encoding logic lives there.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields left at default are skipped. Tag 8 is field number 1 shifted left three bits with
      // varint wire type 0.
      if (Servicestate != global::Evteto.MGetServiceStateResponse.Types.EServiceState.KNull) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Servicestate);
      }
      if (Success != false) {
        // Tag 16 is field 2 with varint wire type 0; only true is written, as the single byte 1.
        output.WriteRawTag(16);
        output.WriteBool(Success);
      }
      // Unknown fields go after the known ones, in the order they were kept.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Each branch must mirror a branch in InternalWriteTo, because the buffer is sized from this
      // result; both tags fit in one byte, hence the leading 1.
      int size = 0;
      if (Servicestate != global::Evteto.MGetServiceStateResponse.Types.EServiceState.KNull) {
        // For example, KMethodCotext (4) costs one tag byte plus one varint byte, 2 bytes in all.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Servicestate);
      }
      if (Success != false) {
        // One tag byte plus one byte for the value true.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(MGetServiceStateResponse other) {
      // Merging null does nothing.
      if (other == null) {
        return;
      }
      // Only non-default values are copied, so merging in a message whose state is KNull or whose
      // Success is false never resets this instance's current values.
      if (other.Servicestate != global::Evteto.MGetServiceStateResponse.Types.EServiceState.KNull) {
        Servicestate = other.Servicestate;
      }
      if (other.Success != false) {
        Success = other.Success;
      }
      // Combines the unknown fields of both messages; the result stays null only if both were
      // null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage drives InternalMergeFrom below, which adds parsed values on top of the
      // current ones.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // Any unrecognised tag is stored rather than dropped. This includes a known field number
          // sent with a different wire type, such as field 1 arriving length-delimited as tag 10.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The number read is cast without a check, so a value like 7 is kept as an unnamed
            // EServiceState and written back unchanged.
            Servicestate = (global::Evteto.MGetServiceStateResponse.Types.EServiceState) input.ReadEnum();
            break;
          }
          case 16: {
            // If the field appears more than once, each read overwrites the last, so the final
            // occurrence wins.
            Success = input.ReadBool();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the MGetServiceStateResponse message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static partial class Types {
      /// <summary>
      /// The five states are numbered 0 to 4; KNull (0) is the default and is never put on the
      /// wire.
      /// </summary>
      public enum EServiceState {
        [pbr::OriginalName("kNull")] KNull = 0,
        [pbr::OriginalName("kEnabled")] KEnabled = 1,
        [pbr::OriginalName("kSessionContext")] KSessionContext = 2,
        [pbr::OriginalName("kServiceContext")] KServiceContext = 3,
        [pbr::OriginalName("kMethodCotext")] KMethodCotext = 4,
      }

    }
    #endregion

  }

  /// <summary>
  /// 属性定义
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGenerated()]
  [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
  public sealed partial class MProperty : pb::IMessage<MProperty>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory gives each parse a fresh instance whose case starts as None.
    /// </summary>
    private static readonly pb::MessageParser<MProperty> _parser = new pb::MessageParser<MProperty>(() => new MProperty());
    /// <summary>
    /// Holds unrecognised fields so they are written back out; it stays null until one is read or
    /// merged.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<MProperty> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Position 44 in the file descriptor's message list; it must match where this message sits
      // in that descriptor.
      get { return global::Evteto.Lars3MessageReflection.Descriptor.MessageTypes[44]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MProperty() {
      
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MProperty(MProperty other) : this() {
      // Only the active member is copied; if other's case is None, the copy also stays None.
      switch (other.ValueTypeCase) {
        case ValueTypeOneofCase.ValueInt32:
          ValueInt32 = other.ValueInt32;
          break;
        case ValueTypeOneofCase.ValueInt64:
          ValueInt64 = other.ValueInt64;
          break;
        case ValueTypeOneofCase.ValueFloat:
          ValueFloat = other.ValueFloat;
          break;
        case ValueTypeOneofCase.ValueDouble:
          ValueDouble = other.ValueDouble;
          break;
        case ValueTypeOneofCase.ValueString:
          ValueString = other.ValueString;
          break;
        case ValueTypeOneofCase.ValueBytes:
          ValueBytes = other.ValueBytes;
          break;
        case ValueTypeOneofCase.ValueDecimal:
          ValueDecimal = other.ValueDecimal;
          break;
        case ValueTypeOneofCase.ValueDatetime:
          // Timestamp is a mutable message, so it is cloned here; the other members hold immutable
          // or value-type data and are assigned directly.
          ValueDatetime = other.ValueDatetime.Clone();
          break;
        case ValueTypeOneofCase.ValueBoolean:
          ValueBoolean = other.ValueBoolean;
          break;
      }

      // Cloned, so that later merges into the copy's unknown fields leave the source untouched.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MProperty Clone() {
      return new MProperty(this);
    }

    /// <summary>Field number for the "value_int32" field.</summary>
    public const int ValueInt32FieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int ValueInt32 {
      // Returns the stored value only while this member is the active case and 0 otherwise; for
      // example, after ValueString = "x" this getter reads 0.
      get { return valueTypeCase_ == ValueTypeOneofCase.ValueInt32 ? (int) valueType_ : 0; }
      set {
        // Every setter in the oneof replaces the shared slot and switches the case, so the earlier
        // member's value is discarded.
        valueType_ = value;
        valueTypeCase_ = ValueTypeOneofCase.ValueInt32;
      }
    }

    /// <summary>Field number for the "value_int64" field.</summary>
    public const int ValueInt64FieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public long ValueInt64 {
      // Same pattern as ValueInt32: the stored long while active, otherwise 0L.
      get { return valueTypeCase_ == ValueTypeOneofCase.ValueInt64 ? (long) valueType_ : 0L; }
      set {
        valueType_ = value;
        valueTypeCase_ = ValueTypeOneofCase.ValueInt64;
      }
    }

    /// <summary>Field number for the "value_float" field.</summary>
    public const int ValueFloatFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public float ValueFloat {
      // Reads 0F whenever another member, or none, is active.
      get { return valueTypeCase_ == ValueTypeOneofCase.ValueFloat ? (float) valueType_ : 0F; }
      set {
        valueType_ = value;
        valueTypeCase_ = ValueTypeOneofCase.ValueFloat;
      }
    }

    /// <summary>Field number for the "value_double" field.</summary>
    public const int ValueDoubleFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double ValueDouble {
      // Reads 0D whenever another member, or none, is active.
      get { return valueTypeCase_ == ValueTypeOneofCase.ValueDouble ? (double) valueType_ : 0D; }
      set {
        valueType_ = value;
        valueTypeCase_ = ValueTypeOneofCase.ValueDouble;
      }
    }

    /// <summary>Field number for the "value_string" field.</summary>
    public const int ValueStringFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ValueString {
      // Reads the empty string when another member is active, so an empty result does not prove
      // this member is set; check ValueTypeCase for that.
      get { return valueTypeCase_ == ValueTypeOneofCase.ValueString ? (string) valueType_ : ""; }
      set {
        // CheckNotNull throws on null, so assigning null here cannot clear the oneof;
        // ClearValueType does that.
        valueType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        valueTypeCase_ = ValueTypeOneofCase.ValueString;
      }
    }

    /// <summary>Field number for the "value_bytes" field.</summary>
    public const int ValueBytesFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pb::ByteString ValueBytes {
      // Reads ByteString.Empty when inactive; as with the string, check ValueTypeCase to tell
      // unset from empty.
      get { return valueTypeCase_ == ValueTypeOneofCase.ValueBytes ? (pb::ByteString) valueType_ : pb::ByteString.Empty; }
      set {
        // Null is rejected here just as in the string setter.
        valueType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        valueTypeCase_ = ValueTypeOneofCase.ValueBytes;
      }
    }

    /// <summary>Field number for the "value_decimal" field.</summary>
    public const int ValueDecimalFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ValueDecimal {
      // Kept as text in the same shared slot as the other members; there is no numeric parsing
      // anywhere in this class.
      get { return valueTypeCase_ == ValueTypeOneofCase.ValueDecimal ? (string) valueType_ : ""; }
      set {
        // Null is rejected in the same way as ValueString.
        valueType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        valueTypeCase_ = ValueTypeOneofCase.ValueDecimal;
      }
    }

    /// <summary>Field number for the "value_datetime" field.</summary>
    public const int ValueDatetimeFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Timestamp ValueDatetime {
      // Reads null when inactive, unlike the other members, which return a non-null default.
      get { return valueTypeCase_ == ValueTypeOneofCase.ValueDatetime ? (global::Google.Protobuf.WellKnownTypes.Timestamp) valueType_ : null; }
      set {
        // Stores the caller's reference as is, so later changes to that Timestamp object also
        // change this message.
        valueType_ = value;
        // Assigning null switches the case to None, so here, unlike the string and bytes setters,
        // null clears the whole oneof.
        valueTypeCase_ = value == null ? ValueTypeOneofCase.None : ValueTypeOneofCase.ValueDatetime;
      }
    }

    /// <summary>Field number for the "value_boolean" field.</summary>
    public const int ValueBooleanFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ValueBoolean {
      // Reads false when another member, or none, is active.
      get { return valueTypeCase_ == ValueTypeOneofCase.ValueBoolean ? (bool) valueType_ : false; }
      set {
        valueType_ = value;
        valueTypeCase_ = ValueTypeOneofCase.ValueBoolean;
      }
    }

    /// <summary>
    /// Single shared slot for all nine members. Value types are boxed into it, and the object's
    /// type always matches the member named by valueTypeCase_.
    /// </summary>
    private object valueType_;
    /// <summary>Enum of possible cases for the "ValueType" oneof.</summary>
    public enum ValueTypeOneofCase {
      /// <summary>
      /// Each case number equals the field number of its member, so case 5 is field 5
      /// (value_string).
      /// </summary>
      None = 0,
      ValueInt32 = 1,
      ValueInt64 = 2,
      ValueFloat = 3,
      ValueDouble = 4,
      ValueString = 5,
      ValueBytes = 6,
      ValueDecimal = 7,
      ValueDatetime = 8,
      ValueBoolean = 9,
    }
    /// <summary>
    /// Through the setters and ClearValueType, the case is None exactly when valueType_ is null,
    /// because every other setter stores a non-null object.
    /// </summary>
    private ValueTypeOneofCase valueTypeCase_ = ValueTypeOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ValueTypeOneofCase ValueTypeCase {
      // Read-only: the case can change only through a member setter, ClearValueType or a merge.
      get { return valueTypeCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearValueType() {
      // Resets both halves of the oneof together, keeping the None-means-null rule.
      valueTypeCase_ = ValueTypeOneofCase.None;
      valueType_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as MProperty);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(MProperty other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each accessor returns a default when its member is inactive, so these checks compare only
      // the active value; the case is also compared below.
      if (ValueInt32 != other.ValueInt32) return false;
      if (ValueInt64 != other.ValueInt64) return false;
      // The bitwise comparers compare raw bit patterns, so two NaNs with the same bits are equal
      // while 0.0 and -0.0 are not.
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(ValueFloat, other.ValueFloat)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(ValueDouble, other.ValueDouble)) return false;
      if (ValueString != other.ValueString) return false;
      if (ValueBytes != other.ValueBytes) return false;
      if (ValueDecimal != other.ValueDecimal) return false;
      // object.Equals treats two nulls as equal, which covers the case where neither message holds
      // a timestamp.
      if (!object.Equals(ValueDatetime, other.ValueDatetime)) return false;
      if (ValueBoolean != other.ValueBoolean) return false;
      // Needed because the accessor checks alone cannot tell a set zero from nothing set: for
      // example, ValueInt32 = 0 and None both read 0 everywhere, and only the case differs.
      if (ValueTypeCase != other.ValueTypeCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only the active member adds to the hash; the float and double hashes use the same bitwise
      // comparers as Equals, so the two agree.
      if (valueTypeCase_ == ValueTypeOneofCase.ValueInt32) hash ^= ValueInt32.GetHashCode();
      if (valueTypeCase_ == ValueTypeOneofCase.ValueInt64) hash ^= ValueInt64.GetHashCode();
      if (valueTypeCase_ == ValueTypeOneofCase.ValueFloat) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(ValueFloat);
      if (valueTypeCase_ == ValueTypeOneofCase.ValueDouble) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(ValueDouble);
      if (valueTypeCase_ == ValueTypeOneofCase.ValueString) hash ^= ValueString.GetHashCode();
      if (valueTypeCase_ == ValueTypeOneofCase.ValueBytes) hash ^= ValueBytes.GetHashCode();
      if (valueTypeCase_ == ValueTypeOneofCase.ValueDecimal) hash ^= ValueDecimal.GetHashCode();
      if (valueTypeCase_ == ValueTypeOneofCase.ValueDatetime) hash ^= ValueDatetime.GetHashCode();
      if (valueTypeCase_ == ValueTypeOneofCase.ValueBoolean) hash ^= ValueBoolean.GetHashCode();
      // Mixing in the case number separates a set zero from an empty oneof: ValueInt32 = 0 hashes
      // to 1 ^ 0 ^ 1 = 0, while None hashes to 1.
      hash ^= (int) valueTypeCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // The active member is written even when it holds its default, so ValueInt32 = 0 still
      // produces the two bytes 8 and 0; this is how the case survives a round trip.
      if (valueTypeCase_ == ValueTypeOneofCase.ValueInt32) {
        output.WriteRawTag(8);
        output.WriteInt32(ValueInt32);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueInt64) {
        output.WriteRawTag(16);
        output.WriteInt64(ValueInt64);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueFloat) {
        // Tag 29 is field 3 shifted left three bits with wire type 5 (fixed 32-bit); tag 33 below
        // is field 4 with wire type 1 (fixed 64-bit).
        output.WriteRawTag(29);
        output.WriteFloat(ValueFloat);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueDouble) {
        output.WriteRawTag(33);
        output.WriteDouble(ValueDouble);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueString) {
        // Tags 42, 50, 58 and 66 are fields 5 through 8 with wire type 2, each followed by a
        // length prefix and then the payload.
        output.WriteRawTag(42);
        output.WriteString(ValueString);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueBytes) {
        output.WriteRawTag(50);
        output.WriteBytes(ValueBytes);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueDecimal) {
        output.WriteRawTag(58);
        output.WriteString(ValueDecimal);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueDatetime) {
        output.WriteRawTag(66);
        output.WriteMessage(ValueDatetime);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueBoolean) {
        // Tag 72 is field 9 with varint wire type 0.
        output.WriteRawTag(72);
        output.WriteBool(ValueBoolean);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must test the same conditions as InternalWriteTo; each tag here fits in one byte, hence
      // the 1 added in every branch.
      int size = 0;
      if (valueTypeCase_ == ValueTypeOneofCase.ValueInt32) {
        // For example, ValueInt32 = 300 takes a two-byte varint, 3 bytes with the tag. Negative
        // int32 values are sign-extended, so they always take 10 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ValueInt32);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueInt64) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(ValueInt64);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueFloat) {
        // Floats and doubles are fixed width: 4 and 8 bytes after the tag.
        size += 1 + 4;
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueDouble) {
        size += 1 + 8;
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueString) {
        // Includes the length prefix and the UTF-8 bytes, so "abc" costs 1 + 1 + 3 = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ValueString);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueBytes) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(ValueBytes);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueDecimal) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ValueDecimal);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueDatetime) {
        // ComputeMessageSize counts the nested Timestamp's length prefix as well as its body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ValueDatetime);
      }
      if (valueTypeCase_ == ValueTypeOneofCase.ValueBoolean) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(MProperty other) {
      // Merging null does nothing.
      if (other == null) {
        return;
      }
      // A set member in other replaces this message's member, even a zero value; if other's case
      // is None, this message's oneof is left as it was.
      switch (other.ValueTypeCase) {
        case ValueTypeOneofCase.ValueInt32:
          ValueInt32 = other.ValueInt32;
          break;
        case ValueTypeOneofCase.ValueInt64:
          ValueInt64 = other.ValueInt64;
          break;
        case ValueTypeOneofCase.ValueFloat:
          ValueFloat = other.ValueFloat;
          break;
        case ValueTypeOneofCase.ValueDouble:
          ValueDouble = other.ValueDouble;
          break;
        case ValueTypeOneofCase.ValueString:
          ValueString = other.ValueString;
          break;
        case ValueTypeOneofCase.ValueBytes:
          ValueBytes = other.ValueBytes;
          break;
        case ValueTypeOneofCase.ValueDecimal:
          ValueDecimal = other.ValueDecimal;
          break;
        case ValueTypeOneofCase.ValueDatetime:
          // If this message currently holds another member, the getter returns null, so a new
          // Timestamp is created first, and assigning it switches the case.
          if (ValueDatetime == null) {
            ValueDatetime = new global::Google.Protobuf.WellKnownTypes.Timestamp();
          }
          // If this message already held a timestamp, other's fields are merged into that same
          // object, which also changes any Timestamp reference the caller assigned earlier.
          ValueDatetime.MergeFrom(other.ValueDatetime);
          break;
        case ValueTypeOneofCase.ValueBoolean:
          ValueBoolean = other.ValueBoolean;
          break;
      }

      // Combines both sets of unknown fields.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Parsed values go through InternalMergeFrom below, on top of the current state.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // Unrecognised tags, including a known field number with an unexpected wire type, are
          // kept in the unknown-field set.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Each case assigns through the setter, so when several members appear in one stream
            // the last one read decides the case; tag 8 followed by tag 42 ends as ValueString.
            ValueInt32 = input.ReadInt32();
            break;
          }
          case 16: {
            ValueInt64 = input.ReadInt64();
            break;
          }
          case 29: {
            ValueFloat = input.ReadFloat();
            break;
          }
          case 33: {
            ValueDouble = input.ReadDouble();
            break;
          }
          case 42: {
            ValueString = input.ReadString();
            break;
          }
          case 50: {
            ValueBytes = input.ReadBytes();
            break;
          }
          case 58: {
            ValueDecimal = input.ReadString();
            break;
          }
          case 66: {
            // Merges into a fresh Timestamp, seeded with the current one if a timestamp is already
            // active, so repeated occurrences of field 8 are combined instead of replaced and the
            // existing object is not changed.
            global::Google.Protobuf.WellKnownTypes.Timestamp subBuilder = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            if (valueTypeCase_ == ValueTypeOneofCase.ValueDatetime) {
              subBuilder.MergeFrom(ValueDatetime);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the setter switches the case to ValueDatetime, replacing whatever
            // member was active before.
            ValueDatetime = subBuilder;
            break;
          }
          case 72: {
            // Any nonzero varint counts as true, and a later occurrence overwrites this one.
            ValueBoolean = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
