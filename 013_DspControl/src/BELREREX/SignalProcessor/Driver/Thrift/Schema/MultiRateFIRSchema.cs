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
  /// Groups a list of FIRSchema entries with an Availability value. Both fields are required, so
  /// there is no __isset block, and Read rejects a struct that lacks either one.
  /// </summary>
  [Serializable]
  public class MultiRateFIRSchema : TBase
  {

    public List<FIRSchema> FIRSchemas { get; set; }

    public Availability BlockAvailable { get; set; }

    public MultiRateFIRSchema() {
    }

    /// <summary>
    /// Uses the same field loop as the other schema structs: a matching ID and type assigns the
    /// value, and anything else is skipped. The required checks run only after ReadStructEnd.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_FIRSchemas = false;
      bool isset_BlockAvailable = false;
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
            if (field.Type == TType.List) {
              {
                // Each nested FIRSchema reads its own struct from the same protocol, so the
                // elements are consumed from the stream in list order.
                FIRSchemas = new List<FIRSchema>();
                TList _list1 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list1.Count; ++_i1)
                {
                  FIRSchema _elem1;
                  _elem1 = new FIRSchema();
                  _elem1.Read(iprot);
                  FIRSchemas.Add(_elem1);
                }
                iprot.ReadListEnd();
              }
              isset_FIRSchemas = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // The int is cast to Availability without a range check. A number with no matching
              // enum member is kept as is and written back unchanged by Write.
              BlockAvailable = (Availability)iprot.ReadI32();
              isset_BlockAvailable = true;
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
      if (!isset_FIRSchemas)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_BlockAvailable)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// FIRSchemas must be non-null before writing, since its Count is read for the list header. An
    /// empty list goes out as a list of zero structs.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("MultiRateFIRSchema");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "FIRSchemas";
      field.Type = TType.List;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, FIRSchemas.Count));
        foreach (FIRSchema _iter2 in FIRSchemas)
        {
          _iter2.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "BlockAvailable";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)BlockAvailable);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
