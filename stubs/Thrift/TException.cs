/*
 * Stand-in for the old synchronous Apache Thrift C# library (lib/csharp, Thrift.dll <= 0.12), which no
 * registry serves: the base of every Thrift exception, and TApplicationException, the error a server
 * sends back in place of a reply (read and written as the Thrift struct {1: string message, 2: i32 type}).
 */
using System;
using Thrift.Protocol;

namespace Thrift
{
  public class TException : Exception
  {
    public TException() { }

    public TException(string message) : base(message) { }

    public TException(string message, Exception inner) : base(message, inner) { }
  }

  public class TApplicationException : TException
  {
    public enum ExceptionType
    {
      Unknown,
      UnknownMethod,
      InvalidMessageType,
      WrongMethodName,
      BadSequenceID,
      MissingResult,
      InternalError,
      ProtocolError,
      InvalidTransform,
      InvalidProtocol,
      UnsupportedClientType
    }

    protected ExceptionType type;

    public TApplicationException() { }

    public TApplicationException(ExceptionType type, string message) : base(message)
    {
      this.type = type;
    }

    public ExceptionType Type { get { return type; } }

    public static TApplicationException Read(TProtocol iprot)
    {
      string message = null;
      ExceptionType type = ExceptionType.Unknown;
      iprot.ReadStructBegin();
      while (true)
      {
        TField field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop)
          break;
        if (field.ID == 1 && field.Type == TType.String)
          message = iprot.ReadString();
        else if (field.ID == 2 && field.Type == TType.I32)
          type = (ExceptionType)iprot.ReadI32();
        else
          TProtocolUtil.Skip(iprot, field.Type);
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      return new TApplicationException(type, message);
    }

    public void Write(TProtocol oprot)
    {
      oprot.WriteStructBegin(new TStruct("TApplicationException"));
      if (!string.IsNullOrEmpty(Message))
      {
        oprot.WriteFieldBegin(new TField("message", TType.String, 1));
        oprot.WriteString(Message);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldBegin(new TField("type", TType.I32, 2));
      oprot.WriteI32((int)type);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
  }
}

namespace Thrift.Collections
{
  // Named by the generated files' using lines; none of its collections is used by this service.
}
