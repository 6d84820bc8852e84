/*
 * Written in the style of the generated classes beside it, from the service definition in Schema.thrift.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace BELREREX.SignalProcessor.Driver.Thrift.Schema
{
  /// <summary>
  /// Shaped like InputChannelSchema without the OutputChannels list, and only Id is required. FIR
  /// and MultiRateFIR sit at field IDs 2 and 3 here rather than 3 and 4, so the two types are not
  /// interchangeable on the wire.
  /// </summary>
  [Serializable]
  public class OutputChannelSchema : TBase
  {

    public int Id { get; set; }

    private FIRSchema _FIR;

    private MultiRateFIRSchema _MultiRateFIR;

    public FIRSchema FIR
    {
      get
      {
        return _FIR;
      }
      set
      {
        __isset.FIR = true;
        this._FIR = value;
      }
    }

    public MultiRateFIRSchema MultiRateFIR
    {
      get
      {
        return _MultiRateFIR;
      }
      // Setting the property, null included, marks it present, but Write still skips it while it
      // is null.
      set
      {
        __isset.MultiRateFIR = true;
        this._MultiRateFIR = value;
      }
    }

    /// <summary>
    /// Both flags default to false. A caller can clear a flag to keep a non-null optional value out
    /// of Write.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool FIR;
      public bool MultiRateFIR;
    }

    public OutputChannelSchema() {
    }

    /// <summary>
    /// Only Id is enforced once the struct ends. An absent or mistyped FIR or MultiRateFIR leaves
    /// that property null and its flag unchanged, which is false on a new instance.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_Id = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32) {
              Id = iprot.ReadI32();
              isset_Id = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Struct) {
              FIR = new FIRSchema();
              FIR.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              MultiRateFIR = new MultiRateFIRSchema();
              MultiRateFIR.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      if (!isset_Id)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes Id, then each optional field whose value is non-null and flagged, then the stop
    /// marker. An instance with neither filter set produces just field 1.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("OutputChannelSchema");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "Id";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Id);
      oprot.WriteFieldEnd();
      if (FIR != null && __isset.FIR) {
        field.Name = "FIR";
        field.Type = TType.Struct;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        FIR.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (MultiRateFIR != null && __isset.MultiRateFIR) {
        field.Name = "MultiRateFIR";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        MultiRateFIR.Write(oprot);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
