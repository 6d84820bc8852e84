/*
 * Stand-in for the old synchronous Apache Thrift C# library (Thrift.dll <= 0.12): what generated
 * structs implement, and the small value types that describe what comes next on the wire.
 */
namespace Thrift.Protocol
{
  public interface TAbstractBase
  {
    void Write(TProtocol tProtocol);
  }

  public interface TBase : TAbstractBase
  {
    void Read(TProtocol tProtocol);
  }

  public enum TType : byte
  {
    Stop = 0,
    Void = 1,
    Bool = 2,
    Byte = 3,
    Double = 4,
    I16 = 6,
    I32 = 8,
    I64 = 10,
    String = 11,
    Struct = 12,
    Map = 13,
    Set = 14,
    List = 15
  }

  public enum TMessageType
  {
    Call = 1,
    Reply = 2,
    Exception = 3,
    Oneway = 4
  }

  public struct TField
  {
    public TField(string name, TType type, short id) : this()
    {
      Name = name;
      Type = type;
      ID = id;
    }

    public string Name { get; set; }
    public TType Type { get; set; }
    public short ID { get; set; }
  }

  public struct TStruct
  {
    public TStruct(string name) : this()
    {
      Name = name;
    }

    public string Name { get; set; }
  }

  public struct TList
  {
    public TList(TType elementType, int count) : this()
    {
      ElementType = elementType;
      Count = count;
    }

    public TType ElementType { get; set; }
    public int Count { get; set; }
  }

  public struct TSet
  {
    public TSet(TType elementType, int count) : this()
    {
      ElementType = elementType;
      Count = count;
    }

    public TType ElementType { get; set; }
    public int Count { get; set; }
  }

  public struct TMap
  {
    public TMap(TType keyType, TType valueType, int count) : this()
    {
      KeyType = keyType;
      ValueType = valueType;
      Count = count;
    }

    public TType KeyType { get; set; }
    public TType ValueType { get; set; }
    public int Count { get; set; }
  }

  public struct TMessage
  {
    public TMessage(string name, TMessageType type, int seqid) : this()
    {
      Name = name;
      Type = type;
      SeqID = seqid;
    }

    public string Name { get; set; }
    public TMessageType Type { get; set; }
    public int SeqID { get; set; }
  }

  public class TProtocolException : TException
  {
    public const int UNKNOWN = 0;
    public const int INVALID_DATA = 1;
    public const int NEGATIVE_SIZE = 2;
    public const int SIZE_LIMIT = 3;
    public const int BAD_VERSION = 4;
    public const int NOT_IMPLEMENTED = 5;
    public const int DEPTH_LIMIT = 6;

    protected int type_ = UNKNOWN;

    public TProtocolException(int type) : base("Thrift protocol error " + type)
    {
      type_ = type;
    }

    public TProtocolException(int type, string message) : base(message)
    {
      type_ = type;
    }

    public int getType()
    {
      return type_;
    }
  }

  public static class TProtocolUtil
  {
    /// <summary>
    /// Reads past one value of the given type, so unknown or mistyped fields can be passed over.
    /// </summary>
    public static void Skip(TProtocol prot, TType type)
    {
      // Nesting depth is not tracked here, unlike Thrift, whose Skip raises the protocol's
      // recursion depth on each call and throws a DEPTH_LIMIT protocol error once the limit is
      // passed, so a deeply nested value recurses here without bound.
      switch (type)
      {
        case TType.Bool: prot.ReadBool(); break;
        case TType.Byte: prot.ReadByte(); break;
        case TType.I16: prot.ReadI16(); break;
        case TType.I32: prot.ReadI32(); break;
        case TType.I64: prot.ReadI64(); break;
        case TType.Double: prot.ReadDouble(); break;
        // A skipped string is read and decoded as UTF-8 here, whereas Thrift skips it with
        // ReadBinary and leaves the bytes undecoded.
        case TType.String: prot.ReadString(); break;
        case TType.Struct:
          prot.ReadStructBegin();
          while (true)
          {
            TField field = prot.ReadFieldBegin();
            if (field.Type == TType.Stop)
              break;
            Skip(prot, field.Type);
            prot.ReadFieldEnd();
          }
          prot.ReadStructEnd();
          break;
        case TType.Map:
          TMap map = prot.ReadMapBegin();
          for (int i = 0; i < map.Count; i++)
          {
            Skip(prot, map.KeyType);
            Skip(prot, map.ValueType);
          }
          prot.ReadMapEnd();
          break;
        case TType.Set:
          TSet set = prot.ReadSetBegin();
          for (int i = 0; i < set.Count; i++)
            Skip(prot, set.ElementType);
          prot.ReadSetEnd();
          break;
        case TType.List:
          TList list = prot.ReadListBegin();
          for (int i = 0; i < list.Count; i++)
            Skip(prot, list.ElementType);
          prot.ReadListEnd();
          break;
        default:
          throw new TProtocolException(TProtocolException.INVALID_DATA, "Unknown data type " + (int)type);
      }
    }
  }
}
