/*
 * Stand-in for the old synchronous Apache Thrift C# library (Thrift.dll <= 0.12): the protocol
 * contract that generated code reads and writes through. Maps and sets are only read (to skip them).
 */
using System;
using Thrift.Transport;

namespace Thrift.Protocol
{
  /// <summary>
  /// Abstract reader and writer of Thrift values over the transport it holds, and disposing it
  /// disposes that transport. Unlike the library's class, it has no binary, map or set writes and
  /// no binary reads.
  /// </summary>
  public abstract class TProtocol : IDisposable
  {
    protected TTransport trans;

    protected TProtocol(TTransport trans)
    {
      this.trans = trans;
    }

    public TTransport Transport { get { return trans; } }

    public void Dispose()
    {
      trans.Dispose();
    }

    public abstract void WriteMessageBegin(TMessage message);
    public abstract void WriteMessageEnd();
    public abstract void WriteStructBegin(TStruct struc);
    public abstract void WriteStructEnd();
    public abstract void WriteFieldBegin(TField field);
    public abstract void WriteFieldEnd();
    public abstract void WriteFieldStop();
    public abstract void WriteListBegin(TList list);
    public abstract void WriteListEnd();
    public abstract void WriteBool(bool b);
    public abstract void WriteByte(sbyte b);
    public abstract void WriteI16(short i16);
    public abstract void WriteI32(int i32);
    public abstract void WriteI64(long i64);
    public abstract void WriteDouble(double d);
    public abstract void WriteString(string s);

    public abstract TMessage ReadMessageBegin();
    public abstract void ReadMessageEnd();
    public abstract TStruct ReadStructBegin();
    public abstract void ReadStructEnd();
    public abstract TField ReadFieldBegin();
    public abstract void ReadFieldEnd();
    public abstract TMap ReadMapBegin();
    public abstract void ReadMapEnd();
    public abstract TList ReadListBegin();
    public abstract void ReadListEnd();
    public abstract TSet ReadSetBegin();
    public abstract void ReadSetEnd();
    public abstract bool ReadBool();
    public abstract sbyte ReadByte();
    public abstract short ReadI16();
    public abstract int ReadI32();
    public abstract long ReadI64();
    public abstract double ReadDouble();
    public abstract string ReadString();
  }
}
