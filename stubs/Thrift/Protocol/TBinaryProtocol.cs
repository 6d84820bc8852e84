/*
 * Stand-in for the old synchronous Apache Thrift C# library (Thrift.dll <= 0.12): the binary protocol.
 * Big-endian fixed-width numbers, length-prefixed UTF-8 strings, field = type byte + i16 id, and the
 * strict message header (0x80010000 | type, name, seqid); a non-strict header is accepted when read.
 */
using System;
using System.Text;
using Thrift.Transport;

namespace Thrift.Protocol
{
  public class TBinaryProtocol : TProtocol
  {
    protected const uint VERSION_MASK = 0xffff0000;
    protected const uint VERSION_1 = 0x80010000;

    protected bool strictRead_ = false;
    protected bool strictWrite_ = true;

    private readonly byte[] buffer = new byte[8];

    public TBinaryProtocol(TTransport trans) : this(trans, false, true) { }

    public TBinaryProtocol(TTransport trans, bool strictRead, bool strictWrite) : base(trans)
    {
      strictRead_ = strictRead;
      strictWrite_ = strictWrite;
    }

    public override void WriteMessageBegin(TMessage message)
    {
      if (strictWrite_)
      {
        WriteI32((int)(VERSION_1 | (uint)message.Type));
        WriteString(message.Name);
        WriteI32(message.SeqID);
      }
      else
      {
        WriteString(message.Name);
        WriteByte((sbyte)message.Type);
        WriteI32(message.SeqID);
      }
    }

    public override void WriteMessageEnd() { }

    public override void WriteStructBegin(TStruct struc) { }

    public override void WriteStructEnd() { }

    public override void WriteFieldBegin(TField field)
    {
      WriteByte((sbyte)field.Type);
      WriteI16(field.ID);
    }

    public override void WriteFieldEnd() { }

    public override void WriteFieldStop()
    {
      WriteByte((sbyte)TType.Stop);
    }

    public override void WriteListBegin(TList list)
    {
      WriteByte((sbyte)list.ElementType);
      WriteI32(list.Count);
    }

    public override void WriteListEnd() { }

    public override void WriteBool(bool b)
    {
      WriteByte(b ? (sbyte)1 : (sbyte)0);
    }

    public override void WriteByte(sbyte b)
    {
      buffer[0] = (byte)b;
      trans.Write(buffer, 0, 1);
    }

    public override void WriteI16(short i16)
    {
      buffer[0] = (byte)(0xff & (i16 >> 8));
      buffer[1] = (byte)(0xff & i16);
      trans.Write(buffer, 0, 2);
    }

    public override void WriteI32(int i32)
    {
      for (int i = 0; i < 4; i++)
        buffer[i] = (byte)(0xff & (i32 >> (24 - 8 * i)));
      trans.Write(buffer, 0, 4);
    }

    public override void WriteI64(long i64)
    {
      for (int i = 0; i < 8; i++)
        buffer[i] = (byte)(0xff & (i64 >> (56 - 8 * i)));
      trans.Write(buffer, 0, 8);
    }

    public override void WriteDouble(double d)
    {
      WriteI64(BitConverter.DoubleToInt64Bits(d));
    }

    public override void WriteString(string s)
    {
      byte[] bytes = Encoding.UTF8.GetBytes(s);
      WriteI32(bytes.Length);
      trans.Write(bytes, 0, bytes.Length);
    }

    public override TMessage ReadMessageBegin()
    {
      TMessage message = new TMessage();
      int size = ReadI32();
      if (size < 0)
      {
        uint version = (uint)size & VERSION_MASK;
        if (version != VERSION_1)
          throw new TProtocolException(TProtocolException.BAD_VERSION, "Bad version in ReadMessageBegin: " + version);
        message.Type = (TMessageType)(size & 0x000000ff);
        message.Name = ReadString();
        message.SeqID = ReadI32();
      }
      else
      {
        if (strictRead_)
          throw new TProtocolException(TProtocolException.BAD_VERSION, "Missing version in ReadMessageBegin, old client?");
        message.Name = ReadStringBody(size);
        message.Type = (TMessageType)ReadByte();
        message.SeqID = ReadI32();
      }
      return message;
    }

    public override void ReadMessageEnd() { }

    public override TStruct ReadStructBegin()
    {
      return new TStruct();
    }

    public override void ReadStructEnd() { }

    public override TField ReadFieldBegin()
    {
      TField field = new TField();
      field.Type = (TType)ReadByte();
      if (field.Type != TType.Stop)
        field.ID = ReadI16();
      return field;
    }

    public override void ReadFieldEnd() { }

    public override TMap ReadMapBegin()
    {
      TType keyType = (TType)ReadByte();
      TType valueType = (TType)ReadByte();
      return new TMap(keyType, valueType, ReadSize());
    }

    public override void ReadMapEnd() { }

    public override TList ReadListBegin()
    {
      TType elementType = (TType)ReadByte();
      return new TList(elementType, ReadSize());
    }

    public override void ReadListEnd() { }

    public override TSet ReadSetBegin()
    {
      TType elementType = (TType)ReadByte();
      return new TSet(elementType, ReadSize());
    }

    public override void ReadSetEnd() { }

    public override bool ReadBool()
    {
      return ReadByte() == 1;
    }

    public override sbyte ReadByte()
    {
      trans.ReadAll(buffer, 0, 1);
      return (sbyte)buffer[0];
    }

    public override short ReadI16()
    {
      trans.ReadAll(buffer, 0, 2);
      return (short)(((buffer[0] & 0xff) << 8) | (buffer[1] & 0xff));
    }

    public override int ReadI32()
    {
      trans.ReadAll(buffer, 0, 4);
      return (buffer[0] & 0xff) << 24 | (buffer[1] & 0xff) << 16 | (buffer[2] & 0xff) << 8 | (buffer[3] & 0xff);
    }

    public override long ReadI64()
    {
      trans.ReadAll(buffer, 0, 8);
      long value = 0;
      for (int i = 0; i < 8; i++)
        value = (value << 8) | buffer[i];
      return value;
    }

    public override double ReadDouble()
    {
      return BitConverter.Int64BitsToDouble(ReadI64());
    }

    public override string ReadString()
    {
      return ReadStringBody(ReadSize());
    }

    private int ReadSize()
    {
      int size = ReadI32();
      if (size < 0)
        throw new TProtocolException(TProtocolException.NEGATIVE_SIZE, "Negative length: " + size);
      return size;
    }

    private string ReadStringBody(int size)
    {
      byte[] bytes = new byte[size];
      trans.ReadAll(bytes, 0, size);
      return Encoding.UTF8.GetString(bytes, 0, size);
    }
  }
}
