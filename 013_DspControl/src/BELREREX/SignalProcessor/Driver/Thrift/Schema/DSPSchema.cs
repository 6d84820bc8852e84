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
  /// Top-level schema struct: an ID plus a list of InputChannelSchema entries, each of which reads
  /// and writes its own nested content.
  /// </summary>
  [Serializable]
  public class DSPSchema : TBase
  {

    public int Id { get; set; }

    /// <summary>
    /// Required when reading. On a new object it stays null until it is assigned or read.
    /// </summary>
    public List<InputChannelSchema> InputChannels { get; set; }

    public DSPSchema() {
    }

    public void Read (TProtocol iprot)
    {
      bool isset_Id = false;
      bool isset_InputChannels = false;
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
            if (field.Type == TType.List) {
              {
                // A new list is created on every read of field 2, so earlier contents are dropped
                // rather than merged.
                InputChannels = new List<InputChannelSchema>();
                TList _list1 = iprot.ReadListBegin();
                // Elements are read in order and added in the same order, so list positions match
                // the sender's.
                for( int _i1 = 0; _i1 < _list1.Count; ++_i1)
                {
                  InputChannelSchema _elem1;
                  _elem1 = new InputChannelSchema();
                  _elem1.Read(iprot);
                  InputChannels.Add(_elem1);
                }
                iprot.ReadListEnd();
              }
              // An empty list still satisfies the required check below.
              isset_InputChannels = true;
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
      // Example: if field 2 arrives as a Map instead of a List, it is skipped, isset_InputChannels
      // stays false, and this check throws INVALID_DATA.
      if (!isset_InputChannels)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("DSPSchema");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "Id";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Id);
      oprot.WriteFieldEnd();
      field.Name = "InputChannels";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // Writes the element type Struct and the current count before the elements, so Read knows
        // how many nested structs to expect.
        oprot.WriteListBegin(new TList(TType.Struct, InputChannels.Count));
        foreach (InputChannelSchema _iter2 in InputChannels)
        {
          _iter2.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
