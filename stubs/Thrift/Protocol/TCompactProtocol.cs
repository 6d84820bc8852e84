/*
 * Stand-in for the old synchronous Apache Thrift C# library (Thrift.dll <= 0.12): the compact protocol.
 * Message header 0x82, version 1 with the type in the top three bits, varint seqid and name; field
 * headers carry the id as a delta from the previous field when it fits in four bits; i16/i32/i64 are
 * zigzag varints, doubles eight little-endian bytes, and a bool field's value is folded into its header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Transport;

namespace Thrift.Protocol
{
  public class TCompactProtocol : TProtocol
  {
    private const byte PROTOCOL_ID = 0x82;
    private const byte VERSION = 1;
    private const byte VERSION_MASK = 0x1f;
    private const byte TYPE_MASK = 0xE0;
    private const byte TYPE_BITS = 0x07;
    private const int TYPE_SHIFT_AMOUNT = 5;

    private static class Types
    {
      public const byte STOP = 0x00;
      public const byte BOOLEAN_TRUE = 0x01;
      public const byte BOOLEAN_FALSE = 0x02;
      public const byte BYTE = 0x03;
      public const byte I16 = 0x04;
      public const byte I32 = 0x05;
      public const byte I64 = 0x06;
      public const byte DOUBLE = 0x07;
      public const byte BINARY = 0x08;
      public const byte LIST = 0x09;
      public const byte SET = 0x0A;
      public const byte MAP = 0x0B;
      public const byte STRUCT = 0x0C;
    }

    private readonly Stack<short> lastField_ = new Stack<short>(15);
    private short lastFieldId_ = 0;
    private TField? booleanField_;
    private bool? boolValue_;
    private readonly byte[] buffer = new byte[10];

    public TCompactProtocol(TTransport trans) : base(trans) { }

    private static byte GetCompactType(TType ttype)
    {
      switch (ttype)
      {
        case TType.Stop: return Types.STOP;
        case TType.Bool: return Types.BOOLEAN_TRUE;
        case TType.Byte: return Types.BYTE;
        case TType.I16: return Types.I16;
        case TType.I32: return Types.I32;
        case TType.I64: return Types.I64;
        case TType.Double: return Types.DOUBLE;
        case TType.String: return Types.BINARY;
        case TType.List: return Types.LIST;
        case TType.Set: return Types.SET;
        case TType.Map: return Types.MAP;
        case TType.Struct: return Types.STRUCT;
      }
      throw new TProtocolException(TProtocolException.INVALID_DATA, "Don't know how to write type " + ttype);
    }

    private static TType GetTType(byte type)
    {
      switch ((byte)(type & 0x0f))
      {
        case Types.STOP: return TType.Stop;
        case Types.BOOLEAN_FALSE:
        case Types.BOOLEAN_TRUE: return TType.Bool;
        case Types.BYTE: return TType.Byte;
        case Types.I16: return TType.I16;
        case Types.I32: return TType.I32;
        case Types.I64: return TType.I64;
        case Types.DOUBLE: return TType.Double;
        case Types.BINARY: return TType.String;
        case Types.LIST: return TType.List;
        case Types.SET: return TType.Set;
        case Types.MAP: return TType.Map;
        case Types.STRUCT: return TType.Struct;
      }
      throw new TProtocolException(TProtocolException.INVALID_DATA, "Don't know what type: " + (type & 0x0f));
    }

    public override void WriteMessageBegin(TMessage message)
    {
      WriteByteDirect(PROTOCOL_ID);
      WriteByteDirect((byte)((VERSION & VERSION_MASK) | (((uint)message.Type << TYPE_SHIFT_AMOUNT) & TYPE_MASK)));
      WriteVarint32((uint)message.SeqID);
      WriteString(message.Name);
    }

    public override void WriteMessageEnd() { }

    public override void WriteStructBegin(TStruct struc)
    {
      lastField_.Push(lastFieldId_);
      lastFieldId_ = 0;
    }

    public override void WriteStructEnd()
    {
      lastFieldId_ = lastField_.Pop();
    }

    public override void WriteFieldBegin(TField field)
    {
      // A bool field's header waits for WriteBool, which folds the value into the type nibble.
      if (field.Type == TType.Bool)
        booleanField_ = field;
      else
        WriteFieldBeginInternal(field, GetCompactType(field.Type));
    }

    private void WriteFieldBeginInternal(TField field, byte typeToWrite)
    {
      if (field.ID > lastFieldId_ && field.ID - lastFieldId_ <= 15)
      {
        WriteByteDirect((byte)((field.ID - lastFieldId_) << 4 | typeToWrite));
      }
      else
      {
        WriteByteDirect(typeToWrite);
        WriteI16(field.ID);
      }
      lastFieldId_ = field.ID;
    }

    public override void WriteFieldEnd() { }

    public override void WriteFieldStop()
    {
      WriteByteDirect(Types.STOP);
    }

    public override void WriteListBegin(TList list)
    {
      if (list.Count <= 14)
      {
        WriteByteDirect((byte)(list.Count << 4 | GetCompactType(list.ElementType)));
      }
      else
      {
        WriteByteDirect((byte)(0xf0 | GetCompactType(list.ElementType)));
        WriteVarint32((uint)list.Count);
      }
    }

    public override void WriteListEnd() { }

    public override void WriteBool(bool b)
    {
      if (booleanField_ != null)
      {
        WriteFieldBeginInternal(booleanField_.Value, b ? Types.BOOLEAN_TRUE : Types.BOOLEAN_FALSE);
        booleanField_ = null;
      }
      else
      {
        WriteByteDirect(b ? Types.BOOLEAN_TRUE : Types.BOOLEAN_FALSE);
      }
    }

    public override void WriteByte(sbyte b)
    {
      WriteByteDirect((byte)b);
    }

    public override void WriteI16(short i16)
    {
      WriteVarint32(IntToZigZag(i16));
    }

    public override void WriteI32(int i32)
    {
      WriteVarint32(IntToZigZag(i32));
    }

    public override void WriteI64(long i64)
    {
      WriteVarint64(LongToZigzag(i64));
    }

    public override void WriteDouble(double d)
    {
      long bits = BitConverter.DoubleToInt64Bits(d);
      for (int i = 0; i < 8; i++)
        buffer[i] = (byte)((bits >> (8 * i)) & 0xff);
      trans.Write(buffer, 0, 8);
    }

    public override void WriteString(string s)
    {
      byte[] bytes = Encoding.UTF8.GetBytes(s);
      WriteVarint32((uint)bytes.Length);
      trans.Write(bytes, 0, bytes.Length);
    }

    private void WriteByteDirect(byte b)
    {
      buffer[0] = b;
      trans.Write(buffer, 0, 1);
    }

    private void WriteVarint32(uint n)
    {
      int idx = 0;
      while (true)
      {
        if ((n & ~0x7F) == 0)
        {
          buffer[idx++] = (byte)n;
          break;
        }
        buffer[idx++] = (byte)((n & 0x7F) | 0x80);
        n >>= 7;
      }
      trans.Write(buffer, 0, idx);
    }

    private void WriteVarint64(ulong n)
    {
      int idx = 0;
      while (true)
      {
        if ((n & ~(ulong)0x7FL) == 0)
        {
          buffer[idx++] = (byte)n;
          break;
        }
        buffer[idx++] = (byte)((n & 0x7F) | 0x80);
        n >>= 7;
      }
      trans.Write(buffer, 0, idx);
    }

    private static ulong LongToZigzag(long n)
    {
      return (ulong)(n << 1 ^ n >> 63);
    }

    private static uint IntToZigZag(int n)
    {
      return (uint)(n << 1 ^ n >> 31);
    }

    public override TMessage ReadMessageBegin()
    {
      byte protocolId = ReadByteDirect();
      if (protocolId != PROTOCOL_ID)
        throw new TProtocolException(TProtocolException.BAD_VERSION, "Expected protocol id " + PROTOCOL_ID.ToString("X") + " but got " + protocolId.ToString("X"));
      byte versionAndType = ReadByteDirect();
      byte version = (byte)(versionAndType & VERSION_MASK);
      if (version != VERSION)
        throw new TProtocolException(TProtocolException.BAD_VERSION, "Expected version " + VERSION + " but got " + version);
      byte type = (byte)((versionAndType >> TYPE_SHIFT_AMOUNT) & TYPE_BITS);
      int seqid = (int)ReadVarint32();
      string messageName = ReadString();
      return new TMessage(messageName, (TMessageType)type, seqid);
    }

    public override void ReadMessageEnd() { }

    public override TStruct ReadStructBegin()
    {
      lastField_.Push(lastFieldId_);
      lastFieldId_ = 0;
      return new TStruct();
    }

    public override void ReadStructEnd()
    {
      lastFieldId_ = lastField_.Pop();
    }

    public override TField ReadFieldBegin()
    {
      byte type = ReadByteDirect();
      if (type == Types.STOP)
        return new TField("", TType.Stop, 0);

      short fieldId;
      short modifier = (short)((type & 0xf0) >> 4);
      if (modifier == 0)
        fieldId = ReadI16();
      else
        fieldId = (short)(lastFieldId_ + modifier);

      TField field = new TField("", GetTType((byte)(type & 0x0f)), fieldId);
      if (field.Type == TType.Bool)
        boolValue_ = (type & 0x0f) == Types.BOOLEAN_TRUE;
      lastFieldId_ = field.ID;
      return field;
    }

    public override void ReadFieldEnd() { }

    public override TMap ReadMapBegin()
    {
      int size = (int)ReadVarint32();
      byte keyAndValueType = size == 0 ? (byte)0 : ReadByteDirect();
      return new TMap(GetTType((byte)(keyAndValueType >> 4)), GetTType((byte)(keyAndValueType & 0xf)), size);
    }

    public override void ReadMapEnd() { }

    public override TList ReadListBegin()
    {
      byte sizeAndType = ReadByteDirect();
      int size = (sizeAndType >> 4) & 0x0f;
      if (size == 15)
        size = (int)ReadVarint32();
      return new TList(GetTType(sizeAndType), size);
    }

    public override void ReadListEnd() { }

    public override TSet ReadSetBegin()
    {
      TList list = ReadListBegin();
      return new TSet(list.ElementType, list.Count);
    }

    public override void ReadSetEnd() { }

    public override bool ReadBool()
    {
      if (boolValue_ != null)
      {
        bool result = boolValue_.Value;
        boolValue_ = null;
        return result;
      }
      return ReadByteDirect() == Types.BOOLEAN_TRUE;
    }

    public override sbyte ReadByte()
    {
      return (sbyte)ReadByteDirect();
    }

    public override short ReadI16()
    {
      return (short)ZigzagToInt(ReadVarint32());
    }

    public override int ReadI32()
    {
      return ZigzagToInt(ReadVarint32());
    }

    public override long ReadI64()
    {
      return ZigzagToLong(ReadVarint64());
    }

    public override double ReadDouble()
    {
      trans.ReadAll(buffer, 0, 8);
      long bits = 0;
      for (int i = 7; i >= 0; i--)
        bits = (bits << 8) | buffer[i];
      return BitConverter.Int64BitsToDouble(bits);
    }

    public override string ReadString()
    {
      int length = (int)ReadVarint32();
      if (length == 0)
        return "";
      byte[] bytes = new byte[length];
      trans.ReadAll(bytes, 0, length);
      return Encoding.UTF8.GetString(bytes);
    }

    private byte ReadByteDirect()
    {
      trans.ReadAll(buffer, 0, 1);
      return buffer[0];
    }

    private uint ReadVarint32()
    {
      uint result = 0;
      int shift = 0;
      while (true)
      {
        byte b = ReadByteDirect();
        result |= (uint)(b & 0x7f) << shift;
        if ((b & 0x80) != 0x80)
          break;
        shift += 7;
      }
      return result;
    }

    private ulong ReadVarint64()
    {
      int shift = 0;
      ulong result = 0;
      while (true)
      {
        byte b = ReadByteDirect();
        result |= (ulong)(b & 0x7f) << shift;
        if ((b & 0x80) != 0x80)
          break;
        shift += 7;
      }
      return result;
    }

    private static long ZigzagToLong(ulong n)
    {
      return (long)(n >> 1) ^ (-(long)(n & 1));
    }

    private static int ZigzagToInt(uint n)
    {
      return (int)(n >> 1) ^ (-(int)(n & 1));
    }
  }
}
