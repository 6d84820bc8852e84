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
  /// Holds an output channel: a required schema ID and device list, plus two optional nested
  /// blocks, FIRBlock and MultiRateFIRBlock. The presence of each block is tracked in __isset.
  /// </summary>
  [Serializable]
  public class OutputChannel : TBase
  {

    public int OutputChannelSchemaId { get; set; }

    /// <summary>
    /// Backing fields for the optional blocks. Access them through the properties so the presence
    /// flags get set.
    /// </summary>
    private FIR _FIRBlock;

    private MultiRateFIR _MultiRateFIRBlock;

    /// <summary>
    /// Required list of Device structs. Device.Read enforces its own required fields for each
    /// element.
    /// </summary>
    public List<Device> ConnectedDevices { get; set; }

    public FIR FIRBlock
    {
      get
      {
        return _FIRBlock;
      }
      set
      {
        // Assigning null still sets the flag. It is the null check in Write that keeps a null
        // block from being emitted.
        __isset.FIRBlock = true;
        this._FIRBlock = value;
      }
    }

    public MultiRateFIR MultiRateFIRBlock
    {
      get
      {
        return _MultiRateFIRBlock;
      }
      set
      {
        __isset.MultiRateFIRBlock = true;
        this._MultiRateFIRBlock = value;
      }
    }

    /// <summary>
    /// Flags for the optional blocks only. Both can be true at once, and Write will then emit both
    /// field 2 and field 3.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool FIRBlock;
      public bool MultiRateFIRBlock;
    }

    /// <summary>
    /// Leaves ConnectedDevices null and both optional flags false.
    /// </summary>
    public OutputChannel() {
    }

    public void Read (TProtocol iprot)
    {
      bool isset_OutputChannelSchemaId = false;
      bool isset_ConnectedDevices = false;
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
              OutputChannelSchemaId = iprot.ReadI32();
              isset_OutputChannelSchemaId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Struct) {
              // The new FIR is first assigned through the property, which sets the flag, and is
              // then filled. If its Read throws, this object keeps a partly read block with the
              // flag set.
              FIRBlock = new FIR();
              FIRBlock.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              // Follows the same pattern as field 2: assign through the property, then let
              // MultiRateFIR read its own fields, including its FIR list.
              MultiRateFIRBlock = new MultiRateFIR();
              MultiRateFIRBlock.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.List) {
              {
                // Each Device may carry its own ParentDeviceId, which Device.Read marks as present
                // only when field 4 appears.
                ConnectedDevices = new List<Device>();
                TList _list1 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list1.Count; ++_i1)
                {
                  Device _elem1;
                  _elem1 = new Device();
                  _elem1.Read(iprot);
                  ConnectedDevices.Add(_elem1);
                }
                iprot.ReadListEnd();
              }
              isset_ConnectedDevices = true;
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
      // The optional blocks are not checked, so a channel with neither block is accepted. Only
      // fields 1 and 4 are required.
      if (!isset_OutputChannelSchemaId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_ConnectedDevices)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("OutputChannel");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "OutputChannelSchemaId";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(OutputChannelSchemaId);
      oprot.WriteFieldEnd();
      // The flag alone is not enough. A block assigned null through the property has its flag set
      // but nothing to write, so it is left out.
      if (FIRBlock != null && __isset.FIRBlock) {
        field.Name = "FIRBlock";
        field.Type = TType.Struct;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        FIRBlock.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (MultiRateFIRBlock != null && __isset.MultiRateFIRBlock) {
        field.Name = "MultiRateFIRBlock";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        MultiRateFIRBlock.Write(oprot);
        oprot.WriteFieldEnd();
      }
      // Written unconditionally after the optional blocks, so IDs go out in the order 1, 2, 3, 4,
      // with 2 and 3 possibly absent.
      field.Name = "ConnectedDevices";
      field.Type = TType.List;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, ConnectedDevices.Count));
        foreach (Device _iter2 in ConnectedDevices)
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
