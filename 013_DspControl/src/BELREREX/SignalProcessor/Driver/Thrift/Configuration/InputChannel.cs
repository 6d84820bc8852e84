/*
 * Written in the style of the generated classes beside it, from the service definition in Configuration.thrift.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace BELREREX.SignalProcessor.Driver.Thrift.Configuration
{
  /// <summary>
  /// Pairs an input channel schema ID with its list of OutputChannel entries. Both fields are
  /// required when reading.
  /// </summary>
  [Serializable]
  public class InputChannel : TBase
  {

    public int InputChannelSchemaId { get; set; }

    /// <summary>
    /// Each OutputChannel reads and writes itself. An InputChannel read or write therefore recurses
    /// through channels, their blocks and their devices.
    /// </summary>
    public List<OutputChannel> OutputChannels { get; set; }

    /// <summary>
    /// No constructor sets OutputChannels, so it stays null until it is assigned or filled by Read.
    /// </summary>
    public InputChannel() {
    }

    public void Read (TProtocol iprot)
    {
      bool isset_InputChannelSchemaId = false;
      bool isset_OutputChannels = false;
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
              InputChannelSchemaId = iprot.ReadI32();
              isset_InputChannelSchemaId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                // A fresh list replaces any previous one, so reading into a reused object does not
                // append to old contents.
                OutputChannels = new List<OutputChannel>();
                TList _list1 = iprot.ReadListBegin();
                // The element count comes from the list header. Each element is a nested struct
                // whose own Read consumes its bytes and may throw if its own required fields are
                // missing.
                for( int _i1 = 0; _i1 < _list1.Count; ++_i1)
                {
                  OutputChannel _elem1;
                  _elem1 = new OutputChannel();
                  _elem1.Read(iprot);
                  OutputChannels.Add(_elem1);
                }
                iprot.ReadListEnd();
              }
              // An empty list, with count 0, still counts as present.
              isset_OutputChannels = true;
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
      if (!isset_InputChannelSchemaId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_OutputChannels)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("InputChannel");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "InputChannelSchemaId";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(InputChannelSchemaId);
      oprot.WriteFieldEnd();
      field.Name = "OutputChannels";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // The header declares the element type Struct and the count before the elements, so the
        // list must not change while it is being written.
        oprot.WriteListBegin(new TList(TType.Struct, OutputChannels.Count));
        foreach (OutputChannel _iter2 in OutputChannels)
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
